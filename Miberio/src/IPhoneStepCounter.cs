namespace Miberio
{
    /// <summary>
    /// This represents the state of the step counter. It has a number of states and subclasses, but if this was in C you wouldn't bother going into the right
    /// state for the use case because your access methods would still allow you to do that. With a subclassed architecture however, invalid methods don't exist
    /// so to avoid fiddling with casting back to exact subclasses, we provide a lowest common denominator API here and assume that you dont put yourself in the
    /// wrong state to begin with.
    /// </summary>
    public interface IPhoneStepCounter
    {
        /// <summary>
        /// If our background service didn't start, usually because of security reasons, we can have this true and then when your interested and its the right time we
        /// can prompt the user to change. Dunno if we need it. Or if its set to false if the start subsequently succeeds.
        /// </summary>
        /// <returns></returns>
        bool IsStepCounterFailed();
        /// <summary>
        /// False when the phone has no step sensor. The other step queries only mean something when
        /// this is true.
        /// </summary>
        bool IsStepCounterSupported();

        /// <summary>
        /// The delegate passthroughs both indicate that in the main state machine and the step counter states that we are monitoring for steps
        /// </summary>
        /// <returns></returns>
        bool IsStepCounterRunning();

        /// <summary>
        /// This is true if the OS part is alive and running
        /// </summary>
        /// <returns></returns>
        bool IsStepServiceArmed();
        /// <summary>
        /// Turns the background step service on or off, and IsStepServiceArmed shows the result.
        /// </summary>
        void enableStepService(bool enabled);
        /// <summary>
        /// Call when the user switches so that unsaved steps are not credited to the wrong user.
        /// </summary>
        void OnUserChange();

        /// <summary>
        /// The startup state of your db store.
        /// </summary>
        PhoneStepCounterUnsavedSteps GetUnsavedSteps();

    }

    /// <summary>
    /// Notified when any of the step counter status queries may have changed. Subscribers should
    /// ask again rather than assume which one changed.
    /// </summary>
    public interface IPhoneStepCounterSubscriber
    {
        /// <summary>
        /// Has no arguments, so read the current state back from IPhoneStepCounter.
        /// </summary>
        void PhoneStepCounterStatusChanged();
    }

    public interface IUnsavedStepsSubscriber
    {
        /// <summary>
        /// So the side menu can flag a snyc needed.
        /// </summary>
        void UnsavedStepsChanged();
    }
}
