/*
 * Turns fingerprint authentication callbacks into updates on an Activ8FingerprintView and
 * "FingerprintUpdate" messages. Success hides the scanner and sends "authenticated", and the
 * cancel error code sends "cancelled"; errors, failures and help hints show status text.
 */
using System;

using AndroidX.Core.Hardware.Fingerprint;
using Javax.Crypto;
using Java.Lang;

using Android.Security.Keystore;

using Xamarin.Forms;
using System.Collections.Generic;

namespace Miberio.Droid
{
	internal class SimpleAuthCallbacks
		: FingerprintManagerCompat.AuthenticationCallback
	{
		/// <summary>
		/// Error code compared in OnAuthenticationError to decide whether to broadcast a
		/// cancellation.
		/// </summary>
		private const int ErrorUserCanceled = 10;

		Activ8FingerprintView _scanner;
		//
		public SimpleAuthCallbacks(Activ8FingerprintView scanner)
		{
			_scanner = scanner;
		}

		//
		///
		///  interface override
		/// 
		public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
		{
			// When a cipher is present, nine random bytes are run through it to prove the
			// authenticated key works. A padding or block-size failure shows an error and sends no
			// message.
			if(result.CryptoObject.Cipher != null)
			{
				try
				{
					//
					//
					var random = new System.Random();
					var secretBytes = new byte[9];
					random.NextBytes(secretBytes);
					//
					byte[] doFinalResult = result.CryptoObject.Cipher.DoFinal(secretBytes);
					//
					_scanner.IsVisible = false;
					//
					//
					MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "authenticated" });
				}
				catch (BadPaddingException)
				{
					_scanner.UpdateStatus($"Scanner error: Data decrypt failed (bpe)");
				}
				catch (IllegalBlockSizeException)
				{
					_scanner.UpdateStatus($"Scanner error: Data decrypt failed (isbe)");
				}
			}
			else
			{
				// When there is no cipher, success is accepted directly.
				_scanner.IsVisible = false;
				//
				//
				MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "authenticated" });
			}
		}

		public override void OnAuthenticationError(int errMsgId, ICharSequence errString)
		{
			// Error text is shown only if the user did not cancel the scanner, but the cancel code
			// still sends "cancelled" either way.
			if(!_scanner.UserCancelled())
			{
				_scanner.UpdateStatus(errString.ToString());
			}

			//
			if (errMsgId == ErrorUserCanceled)
			{
				MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "cancelled" });
			}
		}

		public override void OnAuthenticationFailed()
		{
			// Auth failed
			_scanner.UpdateStatus("Authentication Failed. Please retry");
		}

		public override void OnAuthenticationHelp(int helpMsgId, ICharSequence helpString)
		{
			_scanner.UpdateStatus(helpString.ToString());
		}
	}
}
