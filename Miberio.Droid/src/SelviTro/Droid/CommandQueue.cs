/*
 * Runs labeled actions one at a time, in order, on thread-pool tasks. Schedule starts an action
 * only when the queue was empty; otherwise it waits behind the head entry. The head stays queued
 * while it runs, until Service is called with its label, which removes it and starts the next. A
 * throwing action advances the queue through its continuation, but one that completes normally
 * must call Service itself or the queue stalls. Flush empties the queue without stopping an action
 * already running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelviTro.Droid
{
    public class CommandQueue
    {
        private class QueueEntry
        {
            public QueueEntry(Action a, string l)
            {
                this.action = a;
                this.label = l;
            }
            public Action action { get; private set; }
            public string label { get; private set; }
        }
        private List<QueueEntry> _queue = new List<QueueEntry>();

        public void Schedule(string label, Action action)
        {
            var entry = new QueueEntry(action, label);
            lock (this)
            {
                _queue.Add(entry);
                if (_queue.Count > 1)
                {
                    return;
                }
            }

            Task.Run(() => 
            {
                entry.action();
            }).ContinueWith((t)=> 
            {
                if (t.IsFaulted)
                {
                    Service(entry.label);
                }
            });
        }
        public void Service(string label)
        {
            QueueEntry e;
            lock (this)
            {
                if (_queue.Count == 0)
                {
                    return;
                }
                e = _queue.First();
                // A label that does not match the head is ignored, so a late or repeated Service
                // call cannot remove the wrong entry.
                if (!e.label.Equals(label))
                {
                    return;
                }
                _queue.RemoveAt(0);

                if (_queue.Count == 0)
                {
                    return;
                }
                e = _queue.First();
            }
            Task.Run(() =>
            {
                e.action();
            }).ContinueWith((t)=> {
                if (t.IsFaulted)
                {
                    Service(e.label);
                }
            });
        }
        public void Flush()
        {
            lock (this)
            {
                _queue.Clear();
            }
        }
    }
}
