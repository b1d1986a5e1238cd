// Stands in for Mono.Android's Java.Lang: the peer base class Java.Lang.Object, Class/reflection, the Throwable family, ICharSequence, JavaSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// Base of every Java peer. A peer made from managed code gets a handle of its own, so code that
	/// checks Handle != IntPtr.Zero sees a live object until it is disposed.
	/// </summary>
	public class Object : IJavaObject, IDisposable
	{
		static readonly Dictionary<IntPtr, WeakReference<Object>> peers_ = new Dictionary<IntPtr, WeakReference<Object>>();

		IntPtr handle_;

		public Object()
		{
			SetHandle(JNIEnv.NewHandle(), JniHandleOwnership.TransferLocalRef);
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			SetHandle(handle, transfer);
		}

		public IntPtr Handle
		{
			get { return handle_; }
		}

		protected virtual IntPtr ThresholdClass
		{
			get { return IntPtr.Zero; }
		}

		protected virtual Type ThresholdType
		{
			get { return typeof(Object); }
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			lock (peers_)
			{
				if (handle_ != IntPtr.Zero)
					peers_.Remove(handle_);
				handle_ = value;
				if (value != IntPtr.Zero)
					peers_[value] = new WeakReference<Object>(this);
			}
		}

		internal static Object PeekObject(IntPtr handle)
		{
			lock (peers_)
			{
				WeakReference<Object> w;
				Object o;
				if (handle != IntPtr.Zero && peers_.TryGetValue(handle, out w) && w.TryGetTarget(out o))
					return o;
			}
			return null;
		}

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			// The result is null unless the handle belongs to a live peer made here, and transfer
			// is ignored; Mono.Android instead makes a new peer for a handle it does not yet know.
			return PeekObject(handle) as T;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return PeekObject(handle) as T;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			SetHandle(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
		}

	}

	public interface ICharSequence : IJavaObject
	{
		string ToString();
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value_;

		public String(string value) { value_ = value ?? ""; }

		public override string ToString() { return value_; }
	}

	public static class JavaSystem
	{
		public static long CurrentTimeMillis()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}

	/// <summary>
	/// A Java class. Only managed types that carry a [Register] name are known by Java name here, so
	/// ForName of any other class fails as it does on a device that lacks it.
	/// </summary>
	public sealed class Class : Object
	{
		internal Class(Type type) { Type = type; }

		internal Type Type { get; }

		public string Name
		{
			get
			{
				var r = Type.GetCustomAttribute<RegisterAttribute>(false);
				return r != null ? r.Name.Replace('/', '.') : Type.FullName;
			}
		}

		public static Class ForName(string className)
		{
			string jni = className.Replace('.', '/');
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					var r = t.GetCustomAttribute<RegisterAttribute>(false);
					if (r != null && r.Name == jni)
						return new Class(t);
				}
			}
			throw new ClassNotFoundException(className);
		}

		public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
		{
			Type[] pts = (parameterTypes ?? new Class[0]).Select(c => c.Type).ToArray();
			foreach (MethodInfo m in Type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
			{
				// Names match ignoring case and parameters match by assignability, where Java
				// needs the exact name and exact parameter types.
				if (!string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
					continue;
				var ps = m.GetParameters();
				if (ps.Length == pts.Length && ps.Select(p => p.ParameterType).Zip(pts, (a, b) => a.IsAssignableFrom(b)).All(x => x))
					return new Reflect.Method(m);
			}
			throw new NoSuchMethodException(name);
		}

		public override string ToString() { return "class " + Name; }
	}

	public class Throwable : System.Exception, IJavaObject
	{
		readonly IntPtr handle_ = JNIEnv.NewHandle();

		public Throwable() { }
		public Throwable(string message) : base(message) { }

		public IntPtr Handle { get { return handle_; } }
		public void Dispose() { }
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
	}

	public class ReflectiveOperationException : Exception
	{
		public ReflectiveOperationException(string message) : base(message) { }
	}

	public class ClassNotFoundException : ReflectiveOperationException
	{
		public ClassNotFoundException(string message) : base(message) { }
	}

	public class NoSuchMethodException : ReflectiveOperationException
	{
		public NoSuchMethodException(string message) : base(message) { }
	}

	public class Error : Throwable
	{
		public Error(string message) : base(message) { }
	}

	public class NoSuchMethodError : Error
	{
		public NoSuchMethodError(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}
}

namespace Java.Lang.Reflect
{
	public sealed class Method : Java.Lang.Object
	{
		readonly MethodInfo method_;

		internal Method(MethodInfo method) { method_ = method; }

		public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
		{
			try
			{
				// A result that is not a Java.Lang.Object, such as a managed int, comes back as
				// null; Java returns primitive results boxed.
				return method_.Invoke(receiver, args) as Java.Lang.Object;
			}
			catch (TargetInvocationException e)
			{
				throw new InvocationTargetException(e.InnerException);
			}
		}
	}

	public class InvocationTargetException : Java.Lang.ReflectiveOperationException
	{
		/// <summary>
		/// Only the cause's message is kept; Java's exception holds the cause itself as its target
		/// exception.
		/// </summary>
		public InvocationTargetException(System.Exception cause) : base(cause == null ? null : cause.Message) { }
	}
}
