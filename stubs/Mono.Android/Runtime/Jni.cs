// Stands in for Mono.Android's JNI layer (Android.Runtime: JNIEnv, JValue, JniHandleOwnership, RegisterAttribute, TypeManager...); this host has no Java VM.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
	/// <summary>
	/// Imitates the Mono.Android JNI layer for a host with no Java VM: uncached class lookups,
	/// method lookups and method calls throw, while object creation only hands out fresh numeric
	/// handles from a shared counter.
	/// </summary>
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
	}

	public struct JValue
	{
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }

		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	/// <summary>
	/// The JNI entry points the generated bindings call. No Java class exists in this host, so a class
	/// lookup fails the way Android fails for a class missing from the package; managed peers
	/// (implementors of Java interfaces) still get a handle of their own.
	/// </summary>
	public static class JNIEnv
	{
		static long next_handle_ = 0x10000;

		internal static IntPtr NewHandle()
		{
			return new IntPtr(Interlocked.Increment(ref next_handle_));
		}

		static Exception NoClass(string name)
		{
			return new Java.Lang.ClassNotFoundException("Didn't find class \"" + name + "\": no Java classes are loaded in this host");
		}

		public static IntPtr FindClass(string classname)
		{
			throw NoClass(classname);
		}

		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle != IntPtr.Zero)
				return cachedJniClassHandle;
			throw NoClass(classname);
		}

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			throw new Java.Lang.NoSuchMethodError(name + signature);
		}

		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			// No Java object is made; the handle is only the next counter value, and the
			// FinishCreateInstance overloads do nothing.
			return NewHandle();
		}

		public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return NewHandle();
		}

		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			if (jclass == IntPtr.Zero)
				throw NoClass("(null)");
			return NewHandle();
		}

		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
		}

		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
		}

		static Exception NoMethod(IntPtr method)
		{
			return new Java.Lang.NoSuchMethodError("method " + method + " is not loaded in this host");
		}

		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static long CallLongMethod(IntPtr jobject, IntPtr jmethod) { throw NoMethod(jmethod); }
		public static long CallNonvirtualLongMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { throw NoMethod(jmethod); }

		/// <summary>A null reference gives null; there are no Java strings or arrays behind any other handle.</summary>
		public static string GetString(IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return null;
			throw new InvalidCastException("handle " + value + " is not a Java string in this host");
		}

		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			throw new InvalidCastException("handle " + array_ptr + " is not a Java array in this host");
		}

		public static void CopyArray(byte[] src, IntPtr dest)
		{
			if (dest != IntPtr.Zero)
				throw new InvalidCastException("handle " + dest + " is not a Java array in this host");
		}

		public static IntPtr GetObjectClass(IntPtr jobject)
		{
			Java.Lang.Object o = Java.Lang.Object.PeekObject(jobject);
			if (o == null)
				throw new ArgumentException("no object for handle " + jobject);
			// Gives a new handle on every call, not one shared class reference.
			return NewHandle();
		}

		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
		{
			// Always false, as no Java class exists here.
			return false;
		}

		public static string GetClassNameFromInstance(IntPtr jobject)
		{
			Java.Lang.Object o = Java.Lang.Object.PeekObject(jobject);
			return o == null ? null : o.GetType().FullName;
		}

		/// <summary>
		/// Returns the same handle instead of a new global reference, and the deletes do nothing.
		/// </summary>
		public static IntPtr NewGlobalRef(IntPtr jobject) { return jobject; }
		public static void DeleteGlobalRef(IntPtr jobject) { }
		public static void DeleteLocalRef(IntPtr jobject) { }
	}

	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate(Delegate dlg)
		{
			// Returns the delegate unwrapped; Mono.Android wraps it so that an exception thrown
			// inside goes to the unhandled-exception handlers.
			return dlg;
		}
	}

	/// <summary>Keeps the Java package to managed type mappings that binding assemblies register.</summary>
	public static class TypeManager
	{
		static readonly List<KeyValuePair<string, Converter<string, Type>>> packages_ = new List<KeyValuePair<string, Converter<string, Type>>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (packages_)
			{
				for (int i = 0; i < packages.Length; i++)
					packages_.Add(new KeyValuePair<string, Converter<string, Type>>(packages[i], lookups[i]));
			}
		}

		/// <summary>Each mapping reads "java/class/Name:Managed.Type.Name".</summary>
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			foreach (string m in mappings)
			{
				int i = m.IndexOf(':');
				if (i > 0 && string.CompareOrdinal(m, 0, javaType, 0, i) == 0 && javaType.Length == i)
					return m.Substring(i + 1);
			}
			return null;
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception e) { Exception = e; }

		public Exception Exception { get; }
		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		/// <summary>Offers an exception that escaped a callback of the host to the handlers; false when none handled it.</summary>
		internal static bool Raise(Exception e)
		{
			var h = UnhandledExceptionRaiser;
			if (h == null)
				return false;
			var args = new RaiseThrowableEventArgs(e);
			h(null, args);
			return args.Handled;
		}
	}
}
