/*
 * Declares Android-side contracts: a step counter with pause, resume, arming and silencing of its
 * service, callbacks for permission results and activity results, and a static slot holding
 * unsaved step data.
 */
using Android.App;
using Android.Content;


namespace Miberio.Droid
{
	public interface IDroidPhoneStepCounter : IPhoneStepCounter
	{
		void OnPause();
		void OnResume();

        void armService(bool armed);
        void silenceStepService(bool silenced);
    }

	public interface IPermissionReceiver
	{
		void PermissionReceived(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults);
	}
	public interface IIntentReceiver
	{
		void IntentReceived(Result code, Intent intent);
	}

    public static class UnsavedSingleton
    {
        public static PhoneStepCounterUnsavedSteps saved_steps;
    }
}
