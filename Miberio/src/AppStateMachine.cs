/*
 * Drives the app's lifecycle as a state machine whose states are methods: startup, login,
 * verification, terms acceptance, subscription checks and running. Public methods turn outside
 * events into string signals. SendSignal hands each signal to the current state method, and passes
 * any non-null result to SetState, which keeps moving for as long as newly entered states return
 * further states. Substate_ methods are not states: they run checks and side effects through
 * IAppStateDelegate while a signal is being handled, then return the state to land in. The fields
 * route_, nagged_ and minimised_ carry information between signals and decide which delegate calls
 * are made.
 */
namespace Miberio
{
    using System.Reflection;
    using SelviTro;

    public class AppStateMachine : IAppStateMachine
    {
        // signal names begining Signal_ are external events that are signalled from user actions
        protected const string Signal_Startup = "Startup";
        protected const string Signal_Maximised = "Maximised";
        protected const string Signal_Minimised = "Minimised";
        protected const string Signal_Verified = "Verified";
        protected const string Signal_Authenticated = "Authenticated";
        protected const string Signal_AuthenticationFailed = "AuthFailed";
        protected const string Signal_AuthenticationCancelled = "AuthCancelled";
        protected const string Signal_Registered = "Registered";
        protected const string Signal_Subscribed = "Subscribed";
        protected const string Signal_TNCAccepted = "TNCAccepted";
        protected const string Signal_Logout = "Logout";
        protected const string Signal_LoadFinished = "LoadFinished";

        // sugbal names beginning Signal_ are internal signal that are only sent inside this module
        protected const string Signal_STATE_REENTERED = "STATE_REENTERED";
        protected const string Signal_STATE_ENTERED = "STATE_ENTERED";
        protected const string Signal_STATE_LEFT = "STATE_LEFT";
        protected const string Signal_Route = "Route";

        /// <summary>
        /// Each state is a method that takes a signal name and returns the state to move to, or
        /// null to stay; the delegate type refers to itself so that states can return other states.
        /// </summary>
        protected delegate AppState AppState(string s);

        /// <summary>
        /// Compared with == elsewhere; delegates made from the same instance method on this object
        /// compare equal, which is how IsRunning and SetState recognise states.
        /// </summary>
        private AppState current_state_;
        private IAppStateDelegate delegate_;
        private ILogger logger_;
        private bool minimised_;
        /// <summary>
        /// Set once AppState_NagAuth has been called, so repeated AuthFailed signals in
        /// State_Running nag only once; cleared by Authenticated, by entering State_Running, by
        /// Minimised and by ClearNag.
        /// </summary>
        private bool nagged_;
        /// <summary>
        /// Pending route; Substate_Pre_Run passes it to AppState_Run and clears it, while the
        /// verification and TNC states pass the delegate whether one is set.
        /// </summary>
        private string route_;

        public AppStateMachine(ILogger logger, IAppStateDelegate del)
        {
            this.logger_ = logger;
            // The machine starts in State_Startup without a STATE_ENTERED call, so nothing reaches
            // the delegate until Startup sends its signal.
            this.current_state_ = State_Startup;
            this.delegate_ = del;
            this.minimised_ = false;
        }

        public bool IsRunning()
        {
            if (this.current_state_ == State_Running)
            {
                return true;
            }

            return false;
        }

        public void ClearNag()
        {
            this.nagged_ = false;
        }

        /// <summary>
        /// Applies a transition and then applies whatever the new state returns on entry, so a
        /// state can pass control on at once; the loop ends when a state returns null. The value
        /// the old state returns for STATE_LEFT is discarded, so leaving a state cannot redirect
        /// the transition.
        /// </summary>
        protected void SetState(AppState new_state)
        {
            while (new_state != null)
            {
                AppState old_state = this.current_state_;
                this.current_state_ = new_state;

                // tell the states we have changed state - they should took at the old state and new state to detemine what happened
                // if the old state and new state are the same then that means the state function transitioned to itself with no changes
                // and will get a SIGNAL_STATE_REEMTERED instead.
                if (old_state == new_state)
                {
                    // A state that returns itself gets REENTERED rather than LEFT and ENTERED, so
                    // a state that ignores REENTERED skips its entry actions. Example: Maximised
                    // in State_Running with no route returns State_Running, so nagged_ is not
                    // reset.
                    new_state = this.current_state_(AppStateMachine.Signal_STATE_REENTERED);
                }
                else
                {
                    // current_state_ already points at the new state here, so the old state is
                    // told it is being left after the switch.
                    old_state(AppStateMachine.Signal_STATE_LEFT);
                    new_state = this.current_state_(AppStateMachine.Signal_STATE_ENTERED);
                }
            }
        }

        protected void SendSignal(string signal)
        {
            AppState start_state = this.current_state_;
            this.logger_.Log("Signal {0} in state {1}", signal, start_state.GetMethodInfo().Name);

            // The current state handles the signal first; a null result reaches SetState, whose
            // loop then does nothing and leaves the state unchanged.
            this.SetState(this.current_state_(signal));

            // Logs only when the state actually changed; a reentered state counts as unchanged.
            if (start_state != this.current_state_)
            {
                this.logger_.Log("State now {0} after {1}", this.current_state_.GetMethodInfo().Name, signal);
            }
        }

        /// <summary>
        /// Starts the chain of verification, terms, subscription and run; each step either stops in
        /// a waiting state or calls the next step directly.
        /// </summary>
        protected AppState Substate_VerifyRequired_1()
        {
            if (this.delegate_.AppState_IsVerificationRequired())
            {
                return State_Verify_1;
            }
            else
            {
                return Substate_Check_TNC_1();
            }
        }
        protected AppState Substate_Check_TNC_1()
        {
            if (this.delegate_.AppState_IsTNCAccepted(false))
            {
                return Substate_Check_Sub();
            }
            else
            {
                this.delegate_.AppState_Pause();
                return State_Bad_TNC_1;
            }
        }
        /// <summary>
        /// Used when the user is known but data has not loaded yet: accepted terms go straight to
        /// State_LoggingIn, otherwise to State_Bad_TNC_2. It passes true to AppState_IsTNCAccepted
        /// where Check_TNC_1 passes false.
        /// </summary>
        protected AppState Substate_Check_TNC_2()
        {
            if (this.delegate_.AppState_IsTNCAccepted(true))
            {
                return State_LoggingIn;
            }
            else
            {
                return State_Bad_TNC_2;
            }
        }

        /// <summary>
        /// Used on resume from State_Running and after the second verification. If terms and
        /// subscription both pass and no route is pending, it wakes the app and returns
        /// State_Running, which counts as a reentry when called from that state; a pending route
        /// goes through Pre_Run instead.
        /// </summary>
        protected AppState Substate_Check_TNC_Sub()
        {
            if (this.delegate_.AppState_IsTNCAccepted(false) && this.delegate_.AppState_IsSubOK())
            {
                if (string.IsNullOrEmpty(this.route_))
                {
                    this.delegate_.AppState_Wakeup();
                    return this.State_Running;
                }
                else
                {
                    return Substate_Pre_Run();
                }
            }
            else
            {
                // On failure it pauses and reruns the ordinary chain from Check_TNC_1, which
                // rechecks terms and then the subscription, and may pause again before
                // State_NoSub.
                this.delegate_.AppState_Pause();
                return Substate_Check_TNC_1();
            }
        }

        /// <summary>
        /// Most Logout paths end here: State_LoggingIn goes straight to State_LoggedOut instead,
        /// and State_Startup and State_LoggedOut ignore Logout. The app is paused and the sequencer
        /// stopped before the model is cleared; State_LoggedOut then asks the delegate to show
        /// login.
        /// </summary>
        protected AppState Substate_Clear_Data()
        {
            this.delegate_.AppState_Pause();
            this.delegate_.AppState_DisableSequencer();
            this.delegate_.AppState_ClearModel();
            this.delegate_.AppState_LoggedOut();
            return this.State_LoggedOut;
        }

        protected AppState Substate_Pre_Run()
        {
            // route_ is copied and cleared before the delegate is called, so the route reaches
            // AppState_Run once and later checks see no pending route.
            string startup_route = this.route_;
            this.route_ = null;
            this.delegate_.AppState_EnableSequencer();
            this.delegate_.AppState_Wakeup();
            this.delegate_.AppState_Run(startup_route);
            return State_Running;
        }


        /// <summary>
        /// Resumes and runs when the subscription is OK; otherwise pauses and waits in State_NoSub
        /// for Subscribed.
        /// </summary>
        protected AppState Substate_Check_Sub()
        {
            if (this.delegate_.AppState_IsSubOK())
            {
                this.delegate_.AppState_Resume();
                return Substate_Pre_Run();
            }
            else
            {
                this.delegate_.AppState_Pause();
                return State_NoSub;
            }
        }
        // Start state on run
        protected AppState State_Startup(string s)
        {
            // Only the Startup signal is handled; every other signal, including STATE_LEFT,
            // returns null. Example: a logged-in user with loaded data, no verification needed,
            // accepted terms and an OK subscription gets LoggedIn, Resume, EnableSequencer, Wakeup
            // and Run(route), and lands in State_Running.
            if (s == AppStateMachine.Signal_Startup)
            {
                // note we have been maxmised (which triggers startup) as this is called at the start of each pass
                // after being minimised
                this.minimised_ = false;

                // have we logged in before and have data to work with
                if (this.delegate_.AppState_IsLoggedIn())
                {
                    if (this.delegate_.AppState_IsDataLoaded())
                    {
                        this.delegate_.AppState_LoggedIn();
                        return Substate_VerifyRequired_1();
                    }
                    else
                    {
                        // A logged-in user without loaded data skips verification and
                        // AppState_LoggedIn and goes to the terms check that leads to
                        // State_LoggingIn.
                        return Substate_Check_TNC_2();
                    }
                }
                else
                {
                    return this.State_LoggedOut;
                }
            }

            return null;
        }

        // The Substate_ functions are used to determine what to do after completing an operaiton

        // start of login process if needed to confirm PIN for this device
        protected AppState State_Verify_1(string s)
        {
            // Entry and reentry both ask the delegate to verify; the second argument is true only
            // when a route is pending.
            if (s == AppStateMachine.Signal_STATE_ENTERED || s == AppStateMachine.Signal_STATE_REENTERED)
            {
                if(string.IsNullOrEmpty(this.route_))
                {
                    this.delegate_.AppState_Verify(false, false);
                } else
                {
                    this.delegate_.AppState_Verify(false, true);
                }
                // transient state
                return null;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                // escape from loop
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_Verified)
            {
                return Substate_Check_TNC_1();
            }

            return null;
        }

        // We thought we had OK data - we have been minimised and are now being restarted but want to check that
        // auth data is still OK
        protected AppState State_Reauth(string s)
        {
            // Entry stops the sequencer and asks the delegate to log in again; Maximised reruns
            // the whole check chain from verification instead of waiting for authentication.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                this.delegate_.AppState_DisableSequencer();
                this.delegate_.AppState_Relogin();
                return null;
            }
            else if (s == AppStateMachine.Signal_Maximised)
            {
                return Substate_VerifyRequired_1();
            }
            else if (s == AppStateMachine.Signal_Authenticated)
            {
                this.nagged_ = false;
                return this.Substate_Check_TNC_1();
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                // escape from loop
                return Substate_Clear_Data();
            }

            return null;
        }

        // We are running OK right now with full network connection and state machine running
        protected AppState State_Running(string s)
        {
            // Minimised puts the app to sleep but leaves the state unchanged.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                this.nagged_ = false;
                return null;
            }
            else if (s == AppStateMachine.Signal_Route)
            {
                // Pre_Run returns State_Running, so this is a reentry rather than an entry and
                // nagged_ is kept.
                return Substate_Pre_Run();
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_Minimised)
            {
                // signal application to go to sleep but do not transition state
                this.delegate_.AppState_Sleep();
            }
            else if (s == AppStateMachine.Signal_Maximised)
            {
                if (this.delegate_.AppState_IsVerificationRequired())
                {
                    return State_Verify_2;
                }
                else
                {
                    return Substate_Check_TNC_Sub();
                }
            }
            else if (s == AppStateMachine.Signal_Authenticated)
            {
                this.nagged_ = false;
            }
            else if (s == AppStateMachine.Signal_AuthenticationFailed)
            {
                // Only the first failure since the nag flag was last cleared calls
                // AppState_NagAuth.
                if (!nagged_)
                {
                    this.nagged_ = true;
                    this.delegate_.AppState_NagAuth();
                }
            }

            return null;
        }

        // second verification
        protected AppState State_Verify_2(string s)
        {
            // Like State_Verify_1 but passes true as the first argument, and on Verified checks
            // terms and subscription together through Check_TNC_Sub.
            if (s == AppStateMachine.Signal_STATE_ENTERED || s == AppStateMachine.Signal_STATE_REENTERED)
            {
                if (string.IsNullOrEmpty(this.route_))
                {
                    this.delegate_.AppState_Verify(true, false);
                } else
                {
                    this.delegate_.AppState_Verify(true, true);
                }
                // transient state
                return null;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                // escape from loop
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_Verified)
            {
                return this.Substate_Check_TNC_Sub();
            }

            return null;
        }

        // We had OK data and auth but our subscription is out of date
        protected AppState State_NoSub(string s)
        {
            // Entry asks the delegate for the subscription flow. Maximised reruns the chain; if
            // that lands here again it counts as a reentry, which this state ignores, so the
            // subscription flow is not started twice.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                this.delegate_.AppState_Subscription();
                return null;
            }
            else if (s == AppStateMachine.Signal_Subscribed)
            {
                this.delegate_.AppState_Resume();
                return Substate_Pre_Run();
            }
            else if (s == AppStateMachine.Signal_AuthenticationFailed)
            {
                return this.State_Reauth;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_Maximised)
            {
                return Substate_VerifyRequired_1();
            }

            return null;
        }

        // User has to accept updated TNC because we have marked the previous accept as out of date
        protected AppState State_Bad_TNC_1(string s)
        {
            // The first argument to AppState_TNC is true only when a route is pending. Unlike
            // State_Bad_TNC_2, reentry is ignored and an auth failure moves to State_Reauth.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                if (string.IsNullOrEmpty(this.route_))
                {
                    this.delegate_.AppState_TNC(false, false);
                }
                else
                {
                    this.delegate_.AppState_TNC(true, false);
                }
                return null;
            }
            else if (s == AppStateMachine.Signal_AuthenticationFailed)
            {
                return this.State_Reauth;
            }
            else if (s == AppStateMachine.Signal_TNCAccepted)
            {
                return Substate_Check_Sub();
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_Maximised)
            {
                return Substate_VerifyRequired_1();
            }

            return null;
        }

        // Logining in but only able to login in stub data - probably case that our login token got lost
        protected AppState State_LoggingInNoAuth(string s)
        {
            // Entry asks for a new login; once Authenticated, the entry of State_LoggingIn starts
            // the logging-in step again.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                this.delegate_.AppState_Relogin();
                return null;
            }
            else if (s == AppStateMachine.Signal_Authenticated)
            {
                this.nagged_ = false;
                return this.State_LoggingIn;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return Substate_Clear_Data();
            }

            return null;
        }

        // We dont have a TNC even though thought we did between runs
        protected AppState State_Bad_TNC_2(string s)
        {
            // Always calls AppState_TNC(true, true), on reentry as well; an auth failure here
            // clears all data rather than reauthenticating.
            if (s == AppStateMachine.Signal_STATE_ENTERED || s == AppStateMachine.Signal_STATE_REENTERED)
            {
                this.delegate_.AppState_TNC(true, true);
                return null;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return Substate_Clear_Data();
            }
            else if (s == AppStateMachine.Signal_TNCAccepted)
            {
                return State_LoggingIn;
            }
            else if (s == AppStateMachine.Signal_AuthenticationFailed)
            {
                return Substate_Clear_Data();
            }

            return null;
        }

        // we are not logged in - maybe never logged in or there was an error
        protected AppState State_LoggedOut(string s)
        {
            // Entry or reentry asks the delegate to show login; Authenticated goes to the terms
            // check for a user whose data still has to load, and Registered skips that check.
            if (s == AppStateMachine.Signal_STATE_ENTERED || s == AppStateMachine.Signal_STATE_REENTERED)
            {
                this.delegate_.AppState_Login();
                return null;
            }
            else if (s == AppStateMachine.Signal_Authenticated)
            {
                this.nagged_ = false;
                return this.Substate_Check_TNC_2();
            }
            else if (s == AppStateMachine.Signal_Registered)
            {
                return State_LoggingIn;
            }

            return null;
        }

        // we are in the process of logging in.
        protected AppState State_LoggingIn(string s)
        {
            // LoadFinished reports the login and goes on with the terms and subscription chain;
            // Logout here moves straight to State_LoggedOut without Substate_Clear_Data.
            if (s == AppStateMachine.Signal_STATE_ENTERED)
            {
                this.delegate_.AppState_LoggingIn();
                return null;
            }
            else if (s == AppStateMachine.Signal_LoadFinished)
            {
                this.delegate_.AppState_LoggedIn();
                return Substate_Check_TNC_1();
            }
            else if (s == AppStateMachine.Signal_AuthenticationFailed)
            {
                return State_LoggingInNoAuth;
            }
            else if (s == AppStateMachine.Signal_Logout)
            {
                return this.State_LoggedOut;
            }

            return null;
        }


        public void Authenticated()
        {
            this.SendSignal(AppStateMachine.Signal_Authenticated);
        }

        public void AuthenticationFailed()
        {
            this.SendSignal(AppStateMachine.Signal_AuthenticationFailed);
        }

        public void Logout()
        {
            this.SendSignal(AppStateMachine.Signal_Logout);
        }

        /// <summary>
        /// Ignored unless Minimised was seen first, so repeated maximise events send one signal;
        /// State_Startup also clears minimised_ when it handles Startup.
        /// </summary>
        public void Maximised()
        {
            if (this.minimised_)
            {
                this.SendSignal(AppStateMachine.Signal_Maximised);
                this.minimised_ = false;
            }
        }

        /// <summary>
        /// Signals before setting the flag and resets nagged_, so after the app comes back the next
        /// auth failure nags again.
        /// </summary>
        public void Minimised()
        {
            if (!this.minimised_)
            {
                this.SendSignal(AppStateMachine.Signal_Minimised);
                this.minimised_ = true;
                this.nagged_ = false;
            }
        }

        /// <summary>
        /// route_ is set even though only State_Startup handles Startup, so in any other state the
        /// route just stays pending for later checks.
        /// </summary>
        public void Startup(string route)
        {
            this.route_ = route;
            this.SendSignal(AppStateMachine.Signal_Startup);
        }

        /// <summary>
        /// With force false, an existing pending route is kept. The Route signal is always sent,
        /// but only State_Running acts on it; in other states the route waits for Pre_Run.
        /// </summary>
        public void SetRoute(string route, bool force=true)
        {
            if(force || string.IsNullOrEmpty(this.route_))
            {
                this.route_ = route;
            }

            this.SendSignal(AppStateMachine.Signal_Route);
        }

        public void Subscribed()
        {
            this.SendSignal(AppStateMachine.Signal_Subscribed);
        }

        public void TNCAccepted()
        {
            this.SendSignal(AppStateMachine.Signal_TNCAccepted);
        }

        public void Verified()
        {
            this.SendSignal(AppStateMachine.Signal_Verified);
        }

        public void Registered()
        {
            this.SendSignal(AppStateMachine.Signal_Registered);
        }

        public void LoadFinished()
        {
            this.SendSignal(AppStateMachine.Signal_LoadFinished);
        }
    }
}
