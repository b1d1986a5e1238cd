/*
 * DeviceState is one node of a state machine. It has lifecycle hooks, property-change
 * notification, and a countdown that fires OnTimer once. StateMachine holds the current state, and
 * assigning State runs a fixed sequence of hooks on the old and new states, then tells a weakly
 * held delegate. The machine's own Timer calls OnTimer, which is moved to the foreground and ticks
 * only the current state's countdown. Subclasses decide how foreground actions are scheduled.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SelviTro
{
    public abstract class DeviceState : INotifyPropertyChanged
    {
        /// <summary>
        /// Remaining ticks before OnTimer fires; 0 means no countdown is running.
        /// </summary>
        private int timer_;

        public event PropertyChangedEventHandler PropertyChanged;

        public StateMachine BaseStateMachine { get; private set; }
        public string StateName { get; private set; }
        
        public DeviceState(StateMachine machine, string name = null)
        {
            // Without an explicit name, the runtime type name is used in log lines.
            StateName = name != null ? name : GetType().Name;
            BaseStateMachine = machine;
        }

        public void CallStateWillStart()
        {
            // Cleared so a countdown left from an earlier activation of this same object cannot
            // fire.
            timer_ = 0;
            Log("Will Start");
            StateWillStart();
        }
        public void CallStateWillEnd()
        {
            Log("Will End");
            StateWillEnd();
        }
        public void CallStateStarted()
        {
            Log("Started");
            StateStarted();
        }

        public void CallStateEnded()
        {
            Log("Ended");
            // Cleared before the StateEnded hook, so a countdown on a state that is no longer
            // current is dropped.
            timer_ = 0;
            StateEnded();
        }

        public virtual void StateWillStart() { }
        public virtual void StateWillEnd() { }
        public virtual void StateStarted() { }
        public virtual void StateEnded() { }

        public virtual void OnTimer() { }

        /// <summary>
        /// Handle the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected void OnPropertyChanged( [CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called once per machine tick. For example, StartTimer(3) fires OnTimer on the third
        /// call, while 0 or a negative value never fires. timer_ is already 0 when OnTimer runs, so
        /// OnTimer may call StartTimer to repeat.
        /// </summary>
        public void CheckTimer()
        {
            if( timer_ > 0)
            {
                timer_--;
                if (timer_ == 0)
                {
                    Log("Timer Fired");
                    OnTimer();
                }
            }
        }
        public void StartTimer(int seconds)
        {
            Log("Starting timer for {0}s",seconds);
            // Replaces any remaining count instead of adding to it.
            timer_ = seconds;
        }

        public void StopTimer()
        {
            Log("Stopping timer");
            timer_ = 0;
        }

        public void Log(string format, params object[] args)
        {
            BaseStateMachine.Log(StateName, format, args);
        }
        /// <summary>
        /// Assigning here performs a full machine transition synchronously, including the hooks of
        /// this very state.
        /// </summary>
        public DeviceState State { get { return BaseStateMachine.State; } set { BaseStateMachine.State = value; } }

        public void Done()
        {
            BaseStateMachine.Done();
        }
    }

    public abstract class DeviceState<M> : DeviceState where M : StateMachine
    {
        public DeviceState(M machine, string name = null) : base(machine, name)
        {
        }

        public M StateMachine { get { return BaseStateMachine as M; } }
    }

    



    public abstract class StateMachine : Timer.Delegate
    {
        DeviceState state_;
        /// <summary>
        /// Held weakly, so the machine does not keep its delegate alive; notifications are skipped
        /// once the delegate has been collected.
        /// </summary>
        WeakReference<IStateMachineDelegate> delegate_;
        Timer timer_;
        string name_;

        ILogger logger_;
        IThread thread_;

        public string Name { get { return name_; } }

        protected IStateMachineDelegate GetDelegate()
        {
            IStateMachineDelegate d;
            if (delegate_.TryGetTarget(out d) == false)
                return null;

            return d;
        }

        public DeviceState State
        {
            get { return state_; }
            set
            {
                // state_ is updated before any hook runs, so the old state's StateWillEnd already
                // sees the new state as current. The order is: old will-end, new will-start, old
                // ended, new started. Assigning the same state runs end and start hooks on one
                // object.
                DeviceState s = state_;
                state_ = value;
                StateWillEnd(s);
                StateWillStart(state_);
                StateEnded(s);
                StateStarted(state_);
            }
        }

        public StateMachine(IThread thread, ILogger logger, string name, IStateMachineDelegate d)
        {
            name_ = name;
            delegate_ = new WeakReference<IStateMachineDelegate>(d);
            logger_ = logger;
            thread_ = thread;

            // The machine itself is the timer's delegate, so each tick arrives at OnTimer.
            timer_ = new Timer(thread, logger, name, 1, this);
        }

        ~StateMachine()
        {
            logger_.Log("State Machine {0} Destructor", Name);
        }

        public ILogger Logger { get { return logger_; } }
        public IThread Thread { get { return thread_; } }

        public void Log(string state_name, string format, params object[] args)
        {
            // For example, machine "PuffClicker 0" and state "Scan" give the prefix "PuffClicker
            // 0:Scan " before the format.
            string header = String.Format("{0}:{1} ", Name, state_name);
            logger_.Log(header + format, args);
        }

        public virtual void Shutdown()
        {
            timer_.Cancel();

            // The state is dropped directly, with none of the will-end or ended hooks.
            state_ = null;
        }

        public void OnTimer()
        {
            RunInForeground(() =>
            {
                OnTimerForeground();
            });
        }

        /// <summary>
        /// Only the current state is ticked; other states' countdowns do not advance.
        /// </summary>
        protected virtual void OnTimerForeground()
        {
            if (state_ != null)
                state_.CheckTimer();
        }

        /// <summary>
        /// Re-sends StateEntered for the current state without any transition.
        /// </summary>
        public void UpdateSlide()
        {
            IStateMachineDelegate d = GetDelegate();
            if (d != null)
                d.StateEntered(state_);
        }

        protected virtual void StateWillStart(DeviceState state)
        {
            state.CallStateWillStart();
        }

        protected virtual void StateWillEnd(DeviceState state)
        {
            if (state != null)
                state.CallStateWillEnd();
        }

        /// <summary>
        /// The delegate receives state_ rather than the argument. If the started hook itself
        /// changed State, the delegate sees the newer state.
        /// </summary>
        protected virtual void StateStarted(DeviceState state)
        {
            state.CallStateStarted();
            IStateMachineDelegate d = GetDelegate();
            if (d != null)
                d.StateEntered(state_);
        }

        protected virtual void StateEnded(DeviceState state)
        {
            if (state != null)
                state.CallStateEnded();
        }

        /// <summary>
        /// Subclasses decide how actions reach the foreground context; every timer and Bluetooth
        /// callback passes through here.
        /// </summary>
        public abstract void RunInForeground(Action a);

        public virtual void Done()
        {
            IStateMachineDelegate d = GetDelegate();
            if (d != null)
                d.Done();
        }
    }
}
