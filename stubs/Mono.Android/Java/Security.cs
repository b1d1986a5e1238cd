// Stands in for Java.Security (KeyStore, KeyFactory, Signature), Javax.Crypto (Cipher, KeyGenerator) and Android.Security.Keystore over .NET's own cryptography.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Android.Security.Keystore;
using Java.Security.Spec;
using Javax.Crypto;

namespace Java.Security
{
	/// <summary>
	/// Imitates Java key, signature and cipher classes and the Android key store over .NET
	/// cryptography: KeyGenerator makes AES keys and files them by alias in KeyStore, Cipher
	/// encrypts with them in CBC mode, and Signature checks RSA signatures against KeyFactory's
	/// X.509 keys.
	/// </summary>
	public interface IKey : Android.Runtime.IJavaObject
	{
	}

	public interface IPublicKey : IKey
	{
	}

	public class GeneralSecurityException : Java.Lang.Exception
	{
		public GeneralSecurityException(string message) : base(message) { }
	}

	public class InvalidKeyException : GeneralSecurityException
	{
		public InvalidKeyException(string message) : base(message) { }
	}

	public class NoSuchAlgorithmException : GeneralSecurityException
	{
		public NoSuchAlgorithmException(string message) : base(message) { }
	}

	public class SignatureException : GeneralSecurityException
	{
		public SignatureException(string message) : base(message) { }
	}

	sealed class RsaPublicKey : Java.Lang.Object, IPublicKey
	{
		internal readonly byte[] SubjectPublicKeyInfo;

		internal RsaPublicKey(byte[] spki)
		{
			SubjectPublicKeyInfo = spki;
		}
	}

	public sealed class KeyFactory : Java.Lang.Object
	{
		KeyFactory()
		{
		}

		public static KeyFactory GetInstance(string algorithm)
		{
			if (algorithm != "RSA")
				throw new NoSuchAlgorithmException(algorithm + " KeyFactory not available");
			return new KeyFactory();
		}

		/// <summary>Reads an X.509 SubjectPublicKeyInfo; a malformed one is refused as on Android.</summary>
		public IPublicKey GeneratePublic(IKeySpec keySpec)
		{
			var x509 = keySpec as X509EncodedKeySpec;
			if (x509 == null)
				throw new InvalidKeySpecException("Only X509EncodedKeySpec is supported");
			try
			{
				using (var rsa = RSA.Create())
				{
					int read;
					rsa.ImportSubjectPublicKeyInfo(x509.Encoded, out read);
				}
			}
			catch (CryptographicException e)
			{
				throw new InvalidKeySpecException(e.Message);
			}
			return new RsaPublicKey(x509.Encoded);
		}
	}

	public sealed class Signature : Java.Lang.Object
	{
		readonly HashAlgorithmName hash_;
		RsaPublicKey key_;
		readonly System.IO.MemoryStream data_ = new System.IO.MemoryStream();

		Signature(HashAlgorithmName hash)
		{
			hash_ = hash;
		}

		public static Signature GetInstance(string algorithm)
		{
			switch (algorithm)
			{
				case "SHA1withRSA": return new Signature(HashAlgorithmName.SHA1);
				case "SHA256withRSA": return new Signature(HashAlgorithmName.SHA256);
				default: throw new NoSuchAlgorithmException(algorithm + " Signature not available");
			}
		}

		public void InitVerify(IPublicKey publicKey)
		{
			key_ = publicKey as RsaPublicKey;
			if (key_ == null)
				throw new InvalidKeyException("not an RSA public key");
			data_.SetLength(0);
		}

		public void Update(byte[] data)
		{
			if (key_ == null)
				throw new SignatureException("object not initialized for verification");
			data_.Write(data, 0, data.Length);
		}

		public bool Verify(byte[] signature)
		{
			if (key_ == null)
				throw new SignatureException("object not initialized for verification");
			using (var rsa = RSA.Create())
			{
				int read;
				rsa.ImportSubjectPublicKeyInfo(key_.SubjectPublicKeyInfo, out read);
				bool ok = rsa.VerifyData(data_.ToArray(), signature, hash_, RSASignaturePadding.Pkcs1);
				data_.SetLength(0);
				return ok;
			}
		}
	}

	/// <summary>The "AndroidKeyStore" of this process: secret keys by alias, kept in memory.</summary>
	public sealed class KeyStore : Java.Lang.Object
	{
		/// <summary>
		/// Static and in memory, so keys last only as long as the process, whereas Android's key
		/// store keeps them on the device across restarts.
		/// </summary>
		static readonly Dictionary<string, ISecretKey> android_keys_ = new Dictionary<string, ISecretKey>();

		bool loaded_;

		KeyStore()
		{
		}

		public interface ILoadStoreParameter : Android.Runtime.IJavaObject
		{
		}

		public static KeyStore GetInstance(string type)
		{
			if (type != "AndroidKeyStore")
				throw new KeyStoreException(type + " not found");
			return new KeyStore();
		}

		internal static void Store(string alias, ISecretKey key)
		{
			lock (android_keys_)
				android_keys_[alias] = key;
		}

		public void Load(ILoadStoreParameter param)
		{
			loaded_ = true;
		}

		void CheckLoaded()
		{
			if (!loaded_)
				throw new KeyStoreException("Uninitialized keystore");
		}

		public bool IsKeyEntry(string alias)
		{
			CheckLoaded();
			lock (android_keys_)
				return android_keys_.ContainsKey(alias);
		}

		public IKey GetKey(string alias, char[] password)
		{
			CheckLoaded();
			lock (android_keys_)
			{
				ISecretKey k;
				return android_keys_.TryGetValue(alias, out k) ? k : null;
			}
		}

		public void DeleteEntry(string alias)
		{
			CheckLoaded();
			lock (android_keys_)
				android_keys_.Remove(alias);
		}
	}

	public class KeyStoreException : GeneralSecurityException
	{
		public KeyStoreException(string message) : base(message) { }
	}
}

namespace Java.Security.Spec
{
	public interface IKeySpec : Android.Runtime.IJavaObject
	{
	}

	public interface IAlgorithmParameterSpec : Android.Runtime.IJavaObject
	{
	}

	public class X509EncodedKeySpec : Java.Lang.Object, IKeySpec
	{
		public X509EncodedKeySpec(byte[] encodedKey)
		{
			Encoded = (byte[])encodedKey.Clone();
		}

		public byte[] Encoded { get; }
	}

	public class InvalidKeySpecException : Java.Security.GeneralSecurityException
	{
		public InvalidKeySpecException(string message) : base(message) { }
	}
}

namespace Javax.Crypto
{
	public interface ISecretKey : Java.Security.IKey
	{
	}

	public enum CipherMode
	{
		EncryptMode = 1,
	}

	public class BadPaddingException : Java.Security.GeneralSecurityException
	{
		public BadPaddingException(string message) : base(message) { }
	}

	public class IllegalBlockSizeException : Java.Security.GeneralSecurityException
	{
		public IllegalBlockSizeException(string message) : base(message) { }
	}

	sealed class AesKey : Java.Lang.Object, ISecretKey
	{
		internal readonly byte[] Bytes;
		internal readonly KeyGenParameterSpec Spec;

		internal AesKey(byte[] bytes, KeyGenParameterSpec spec)
		{
			Bytes = bytes;
			Spec = spec;
		}
	}

	public sealed class KeyGenerator : Java.Lang.Object
	{
		KeyGenParameterSpec spec_;

		KeyGenerator()
		{
		}

		public static KeyGenerator GetInstance(string algorithm, string provider)
		{
			// The provider argument is ignored; the real call throws for a provider name it does
			// not know.
			if (algorithm != KeyProperties.KeyAlgorithmAes)
				throw new Java.Security.NoSuchAlgorithmException(algorithm);
			return new KeyGenerator();
		}

		public void Init(Java.Security.Spec.IAlgorithmParameterSpec @params)
		{
			// A spec of any other type becomes null here, and GenerateKey then makes a key it
			// never stores; the Android key store provider refuses such a spec and refuses to
			// generate before init.
			spec_ = @params as KeyGenParameterSpec;
		}

		/// <summary>A new 256-bit key, stored in the Android key store under the spec's alias.</summary>
		public ISecretKey GenerateKey()
		{
			var key = new AesKey(RandomNumberGenerator.GetBytes(32), spec_);
			if (spec_ != null)
				Java.Security.KeyStore.Store(spec_.KeystoreAlias, key);
			return key;
		}
	}

	public sealed class Cipher : Java.Lang.Object
	{
		readonly string transformation_;
		Aes aes_;
		CipherMode mode_;

		Cipher(string transformation)
		{
			transformation_ = transformation;
		}

		public static Cipher GetInstance(string transformation)
		{
			if (transformation != "AES/CBC/PKCS7Padding")
				throw new Java.Security.NoSuchAlgorithmException("Cannot find any provider supporting " + transformation);
			return new Cipher(transformation);
		}

		/// <summary>
		/// Only the key's bytes are used: the spec's purposes, block modes, paddings and
		/// user-authentication flag are not enforced, unlike the Android key store, which enforces
		/// them.
		/// </summary>
		public void Init(CipherMode opmode, Java.Security.IKey key)
		{
			var k = key as AesKey;
			if (k == null)
				throw new Java.Security.InvalidKeyException("no AES key");
			aes_ = Aes.Create();
			aes_.Key = k.Bytes;
			aes_.Mode = System.Security.Cryptography.CipherMode.CBC;
			aes_.Padding = PaddingMode.PKCS7;
			aes_.GenerateIV();
			mode_ = opmode;
		}

		public byte[] DoFinal(byte[] input)
		{
			if (aes_ == null)
				throw new Java.Lang.IllegalStateException("Cipher not initialized");
			try
			{
				// Always encrypts, with the IV made at Init, whatever opmode was given; a real
				// Cipher decrypts in decrypt mode.
				return aes_.EncryptCbc(input, aes_.IV);
			}
			catch (CryptographicException e)
			{
				throw new BadPaddingException(e.Message);
			}
		}
	}
}

namespace Android.Security.Keystore
{
	[Flags]
	public enum KeyStorePurpose
	{
		Encrypt = 1,
		Decrypt = 2,
	}

	public static class KeyProperties
	{
		public const string KeyAlgorithmAes = "AES";
	}

	public class KeyPermanentlyInvalidatedException : Java.Security.InvalidKeyException
	{
		public KeyPermanentlyInvalidatedException(string message) : base(message) { }
	}

	public sealed class KeyGenParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
	{
		KeyGenParameterSpec()
		{
		}

		public string KeystoreAlias { get; private set; }
		public KeyStorePurpose Purposes { get; private set; }
		public string[] BlockModes { get; private set; }
		public string[] EncryptionPaddings { get; private set; }
		public bool IsUserAuthenticationRequired { get; private set; }

		public sealed class Builder : Java.Lang.Object
		{
			readonly KeyGenParameterSpec spec_ = new KeyGenParameterSpec();

			public Builder(string keystoreAlias, KeyStorePurpose purposes)
			{
				spec_.KeystoreAlias = keystoreAlias;
				spec_.Purposes = purposes;
			}

			public Builder SetBlockModes(params string[] blockModes) { spec_.BlockModes = blockModes; return this; }
			public Builder SetEncryptionPaddings(params string[] paddings) { spec_.EncryptionPaddings = paddings; return this; }
			public Builder SetUserAuthenticationRequired(bool required) { spec_.IsUserAuthenticationRequired = required; return this; }

			public KeyGenParameterSpec Build()
			{
				return (KeyGenParameterSpec)spec_.MemberwiseClone();
			}
		}
	}
}

namespace Javax.Net.Ssl
{
	public abstract class SSLSocketFactory : Java.Lang.Object
	{
	}

	public static class HttpsURLConnection
	{
		public static SSLSocketFactory DefaultSSLSocketFactory { get; } = new PlatformSocketFactory();

		sealed class PlatformSocketFactory : SSLSocketFactory
		{
		}
	}
}
