using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Java.Util.Concurrent.Locks;

namespace SelviTro.Droid
{
    /// <summary>
    /// This class serves to act as a queue for command sequences. <br />
    /// XamarinAndroid passes all BLE events on the same thread and any BLE operation must be done on a different thread (Task.Run).
    /// Therefore multistep operations will need to be passed through a command queue to ensure that they complete appropriately.<br />
    /// <br />
    /// See see xamarin bluetooth samples for source:<br />
    /// https://github.com/xamarin/monodroid-samples/blob/master/bluetooth/BluetoothLeEventsToCommandQueue/LightBluetoothWeb.cs
    /// </summary>
    public class CommandQueue
    {
        /// <summary>
        /// Entries run strictly in order; the head entry is the one currently running and stays in
        /// the list until its label is serviced.
        /// </summary>
        private List<QueueEntry> _queue = new List<QueueEntry>();

        private class QueueEntry
        {
            public QueueEntry(Action a, string l)
            {
                action = a;
                label = l;
            }

            public Action action { get; private set; }
            public string label { get; private set; }
        }

        /// <summary>
        /// Runs the action at once on a worker task only when the queue was empty; otherwise it
        /// waits until the entries before it are serviced.
        /// </summary>
        public void Schedule(string label, Action action)
        {
            QueueEntry entry = new QueueEntry(action, label);
            lock (this)
            {
                _queue.Add(entry);
                // Only the entry that made the count 1 starts here, so at most one scheduled
                // action is started per completion.
                if (_queue.Count > 1)
                {
                    return;
                }
            }
            Task.Run(() =>
            {
                entry.action();
            }).ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    Service(entry.label);
                }
            });
        }

        /// <summary>
        /// Call with the label of the step that just finished; a label that doesn't match the head
        /// is ignored, so stray or duplicate completions can't advance the queue.
        /// </summary>
        public void Service(string label)
        {

            QueueEntry action;

            lock (this)
            {
                if (_queue.Count == 0)
                {
                    return;
                }
                action = _queue.First();
                if (!action.label.Equals(label))
                {
                    return;
                }
                _queue.RemoveAt(0);
                if (_queue.Count == 0)
                {
                    return;
                }
                // The next entry stays at the head so that its own completion can later remove it.
                action = _queue.First();
            }
            Task.Run(() =>
            {
                action.action();
            }).ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    Service(action.label);
                }
            });
        }
        /// <summary>
        /// Drops pending and running entries; a completion arriving later finds an empty queue and
        /// does nothing.
        /// </summary>
        public void Flush()
        {
            lock (this)
            {
                _queue.Clear();
            }
        }

    }
}
