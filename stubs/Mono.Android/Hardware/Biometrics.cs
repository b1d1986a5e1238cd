// Stands in for Android.Hardware.Biometrics.BiometricPrompt (with IExecutor, IRunnable, IDialogInterfaceOnClickListener and Android.OS.CancellationSignal): this device has no biometric reader.
using System;
using Android.Content;
using Android.OS;
using Java.Lang;
using Java.Util.Concurrent;

namespace Android.Hardware.Biometrics
{
	public enum BiometricErrorCode
	{
		HwNotPresent = 12,
	}

	public class BiometricPrompt : Java.Lang.Object
	{
		BiometricPrompt()
		{
		}

		/// <summary>Without a reader the request ends at once with the hardware-not-present error.</summary>
		public void Authenticate(CancellationSignal cancel, IExecutor executor, AuthenticationCallback callback)
		{
			executor.Execute(new Runnable(() =>
				callback.OnAuthenticationError(BiometricErrorCode.HwNotPresent, new Java.Lang.String("No biometric hardware."))));
		}

		public class Builder : Java.Lang.Object
		{
			public Builder(Context context)
			{
			}

			public Builder SetTitle(string title)
			{
				return this;
			}

			public Builder SetNegativeButton(string text, IExecutor executor, IDialogInterfaceOnClickListener listener)
			{
				return this;
			}

			public BiometricPrompt Build()
			{
				// Nothing set on the builder is checked or kept; Android's Build throws
				// IllegalArgumentException when no title, or no negative button, was set.
				return new BiometricPrompt();
			}
		}

		public class AuthenticationResult : Java.Lang.Object
		{
		}

		public abstract class AuthenticationCallback : Java.Lang.Object
		{
			public virtual void OnAuthenticationError(BiometricErrorCode errorCode, ICharSequence errString) { }
			public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
		}
	}
}

namespace Android.OS
{
	public sealed class CancellationSignal : Java.Lang.Object
	{
		public bool IsCanceled { get; private set; }

		public void Cancel()
		{
			IsCanceled = true;
		}
	}
}

namespace Android.Content
{
	public interface IDialogInterface : Android.Runtime.IJavaObject
	{
	}

	public interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
	{
		void OnClick(IDialogInterface dialog, int which);
	}
}

namespace Java.Util.Concurrent
{
	public interface IExecutor : Android.Runtime.IJavaObject
	{
		void Execute(IRunnable command);
	}
}

namespace Java.Lang
{
	public interface IRunnable : Android.Runtime.IJavaObject
	{
		void Run();
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action action_;

		public Runnable(Action action)
		{
			action_ = action;
		}

		public void Run()
		{
			action_();
		}
	}
}
