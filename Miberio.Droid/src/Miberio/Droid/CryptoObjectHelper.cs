//
// See https://github.com/xamarin/monodroid-samples/blob/master/security/Fingerprint/Fingerprint/Fingerprint/CryptoObjectHelper.cs
//
using System;
using Java.Security;
using Javax.Crypto;

using Android.Security.Keystore;
using AndroidX.Core.Hardware.Fingerprint;

namespace Miberio.Droid
{
	/// <summary>
	/// Wraps an AES/CBC/PKCS7 cipher backed by an Android Keystore key for
	/// FingerprintManagerCompat. The key is created on first use and requires user authentication
	/// before it can be used.
	/// </summary>
	public class CryptoObjectHelper
	{
		//
		static readonly string KEY_NAME = "Miberio.Asthma+me.sample_fingerprint_key";
		static readonly string KEYSTORE_NAME = "AndroidKeyStore";
		//
		static readonly string KEY_ALGORITHM = "AES";
		static readonly string BLOCK_MODE = "CBC";
		static readonly string ENCRYPTION_PADDING = "PKCS7Padding";
		static readonly string TRANSFORMATION = KEY_ALGORITHM + "/" +
												   BLOCK_MODE + "/" +
												   ENCRYPTION_PADDING;

		readonly Java.Security.KeyStore _keystore;

		public CryptoObjectHelper()
		{
			_keystore = Java.Security.KeyStore.GetInstance(KEYSTORE_NAME);
			// Load(null) initialises the Android Keystore, which takes no stream or password.
			_keystore.Load(null);
		}

		public FingerprintManagerCompat.CryptoObject BuildCryptoObject()
		{
			var cipher = CreateCipher();
			return new FingerprintManagerCompat.CryptoObject(cipher);
		}

		private Javax.Crypto.Cipher CreateCipher(bool retry = true)
		{
			IKey key = GetKey();
			Javax.Crypto.Cipher cipher = Cipher.GetInstance(TRANSFORMATION);
			try
			{
				// Init throws KeyPermanentlyInvalidatedException when the key can no longer be
				// used, for example after enrolled fingerprints change. The entry is deleted so
				// that GetKey generates a fresh key.
				cipher.Init(CipherMode.EncryptMode, key);
			}
			catch (Android.Security.Keystore.KeyPermanentlyInvalidatedException e)
			{
				_keystore.DeleteEntry(KEY_NAME);
				//
				if (retry)
				{
					// There is only one retry: a second invalidation on the new key surfaces as an
					// exception wrapping the original.
					return CreateCipher(false);
				}
				else
				{
					throw new Exception("Could not create the cipher for fingerprint authentication.", e);
				}
			}
			return cipher;
		}

		private IKey GetKey()
		{
			// The key is generated lazily, the first time it is looked up.
			if (!_keystore.IsKeyEntry(KEY_NAME))
			{
				CreateKey();
			}
			//
			IKey key = _keystore.GetKey(KEY_NAME, null);
			return key;
		}


		private void CreateKey()
		{
			KeyGenerator keyGenerator = KeyGenerator.GetInstance(KeyProperties.KeyAlgorithmAes, KEYSTORE_NAME);
			//
			//
			KeyGenParameterSpec keyGenParameterSpec;
			KeyGenParameterSpec.Builder builder = new KeyGenParameterSpec.Builder(KEY_NAME, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt);
			builder.SetBlockModes(BLOCK_MODE);
			builder.SetEncryptionPaddings(ENCRYPTION_PADDING);
			// With authentication required, the key is meant to be used through an authenticated
			// CryptoObject, which is why the cipher is handed to the fingerprint API.
			builder.SetUserAuthenticationRequired(true);
			keyGenParameterSpec = builder.Build();
			//
			//
			keyGenerator.Init(keyGenParameterSpec);
			keyGenerator.GenerateKey();
		}

	}
}
