/*
 * Shows the system biometric prompt titled with the app name; this instance is the prompt's own
 * callback, so it receives the outcome and sends a single word with the message: "authenticated"
 * on success, "cancelled" on an error or when the Cancel button is pressed.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Hardware.Biometrics;
using Android.OS;
using Java.Lang;
using Vernacular;

namespace Miberio.Droid
{
	/// <summary>
	/// Fingerprint authentication through the system's biometric prompt (Android 9 and later).
	/// The outcome is sent as a "FingerprintUpdate" message, as SimpleAuthCallbacks does below
	/// Android 9.
	/// </summary>
	public class AndroidBiometric : BiometricPrompt.AuthenticationCallback
	{
		Context context_;

		public AndroidBiometric(Context context)
		{
			context_ = context;
		}

		public void showFingerprintScanner(Context context, string appName)
		{
			var prompt = new BiometricPrompt.Builder(context)
				.SetTitle(appName)
				.SetNegativeButton(Catalog.GetString("Cancel"), context.MainExecutor, new CancelListener())
				.Build();
			// Callbacks run on the context's main executor, so subscribers are messaged on the
			// main thread.
			prompt.Authenticate(new CancellationSignal(), context.MainExecutor, this);
		}

		public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result)
		{
			MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "authenticated" });
		}

		/// <summary>
		/// Every error code maps to "cancelled"; errString and the code itself are not passed on.
		/// </summary>
		public override void OnAuthenticationError(BiometricErrorCode errorCode, ICharSequence errString)
		{
			MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "cancelled" });
		}

		class CancelListener : Java.Lang.Object, IDialogInterfaceOnClickListener
		{
			public void OnClick(IDialogInterface dialog, int which)
			{
				MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "cancelled" });
			}
		}
	}
}
