// Stands in for Android.Views (View, ViewGroup, Window, MotionEvent, ViewConfiguration, flags) and Android.Views.InputMethods; views keep their state and draw nothing on screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		Center = 17,
	}

	[Flags]
	public enum SoftInput
	{
		AdjustResize = 16,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		Secure = 8192,
	}

	[Flags]
	public enum StatusBarVisibility
	{
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float x_;
		readonly float y_;

		internal MotionEvent(MotionEventActions action, float x, float y)
		{
			Action = action;
			x_ = x;
			y_ = y;
		}

		public MotionEventActions Action { get; }

		public float GetX() { return x_; }
		public float GetY() { return y_; }
	}

	public class View : Java.Lang.Object
	{
		readonly Context context_;
		readonly IBinder window_token_ = new Binder();

		public View(Context context)
		{
			context_ = context;
		}

		public Context Context
		{
			get { return context_; }
		}

		public string ContentDescription { get; set; }
		public bool Focusable { get; set; }
		public Drawable Background { get; set; }
		public StatusBarVisibility SystemUiVisibility { get; set; }
		/// <summary>The size its parent gave it with Layout; 0 until then.</summary>
		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>Number of times the view was asked to redraw.</summary>
		internal int InvalidateCount { get; private set; }

		/// <summary>What the view drew the last time it was drawn; null until it had a size and was drawn.</summary>
		internal Bitmap Drawn { get; private set; }
		Canvas canvas_;
		bool draw_pending_;

		public IBinder WindowToken
		{
			get { return window_token_; }
		}

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		/// <summary>As on a device, a view that has a size is drawn on the main thread soon after it asks, into a bitmap of its size.</summary>
		public void Invalidate()
		{
			InvalidateCount++;
			if (draw_pending_ || Width <= 0 || Height <= 0)
				return;
			draw_pending_ = true;
			Looper.MainLooper.Post(DrawNow, 0, this);
		}

		void DrawNow()
		{
			draw_pending_ = false;
			if (Handle == IntPtr.Zero || Width <= 0 || Height <= 0)
				return;
			if (Drawn == null || Drawn.Width != Width || Drawn.Height != Height)
			{
				Drawn = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
				canvas_ = new Canvas(Drawn);
			}
			Drawn.Pixels.Erase(SkiaSharp.SKColors.Transparent);
			int saved = canvas_.Save();
			Draw(canvas_);
			canvas_.Surface.RestoreToCount(saved);
		}

		/// <summary>Places the view in its parent, in pixels; a new size redraws it.</summary>
		public void Layout(int l, int t, int r, int b)
		{
			bool changed = r - l != Width || b - t != Height;
			Width = r - l;
			Height = b - t;
			OnLayout(changed, l, t, r, b);
			if (changed)
				Invalidate();
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		public virtual void Draw(Canvas canvas)
		{
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

	}

	public class ViewGroup : View
	{
		readonly List<View> children_ = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public void AddView(View child)
		{
			children_.Add(child);
		}

		public void RemoveView(View view)
		{
			children_.Remove(view);
		}
	}

	public sealed class Window : Java.Lang.Object
	{
		internal Window(Context context)
		{
			DecorView = new ViewGroup(context);
		}

		public View DecorView { get; }
		public SoftInput SoftInputMode { get; private set; }
		public WindowManagerFlags Flags { get; private set; }
		public Color StatusBarColor { get; private set; }

		public void SetSoftInputMode(SoftInput mode)
		{
			SoftInputMode = mode;
		}

		public void SetStatusBarColor(Color color)
		{
			StatusBarColor = color;
		}

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
			Flags = (Flags & ~mask) | (flags & mask);
		}

		public void ClearFlags(WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}
	}

	public sealed class ViewConfiguration : Java.Lang.Object
	{
		ViewConfiguration()
		{
		}

		public static ViewConfiguration Get(Context context)
		{
			return new ViewConfiguration();
		}

		/// <summary>Touch slop of a density-1 screen.</summary>
		public int ScaledTouchSlop
		{
			get { return 8; }
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
	}

	/// <summary>Tracks whether the soft keyboard would be showing; no keyboard is drawn.</summary>
	public sealed class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager()
		{
		}

		internal bool KeyboardShown { get; private set; }

		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
		{
			bool was = KeyboardShown;
			KeyboardShown = false;
			return was;
		}

		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
		{
			KeyboardShown = !KeyboardShown;
		}
	}
}
