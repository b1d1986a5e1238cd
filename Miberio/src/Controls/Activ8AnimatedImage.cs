/*
 * Cycles an image through a list of comma-separated frame sources while IsAnimating is true,
 * setting RawSource to one frame per timer tick. IsAnimating is a bindable property, and its
 * change handler starts a Device timer whose callback advances the frame and keeps running only
 * while animation is on. A Framerate change sets a flag that the running timer reads on its next
 * tick, and the timer then replaces itself with one at the new interval. timer_started stops a
 * second timer from starting while one is still pending.
 */
using System;
using Xamarin.Forms;

namespace Miberio.Controls
{
	public class Activ8AnimatedImage : Activ8Image
	{
		string[] _frameArray;
		string _frames;

		int _currentFrame = 0;
		int _framerate;

		/// <summary>
		/// The last IsAnimating value the change handler saw; the timer reads this field, not the
		/// bindable property.
		/// </summary>
		bool _isAnimating = false;
		bool framerate_changed = false;
		bool timer_started = false;



		public Activ8AnimatedImage ()
		{
	
		}

		private void InitTimer ()
		{
			framerate_changed = false;
			// This is integer division. For example, a Framerate of 12 gives an 83 ms tick. With a
			// Framerate of 0 no timer starts until a Framerate is set.
			if (Framerate == 0) {
				timer_started = false;
				return;
			}
			timer_started = true;
			Device.StartTimer (TimeSpan.FromMilliseconds (1000 / Framerate), UpdateTimer);
		}

		public bool UpdateTimer ()
		{
			// Returning false ends this timer, and clearing timer_started lets the next start
			// create a new one.
			if (!_isAnimating) {
				timer_started = false;
				return false;
			}
			if (framerate_changed) {
				// Starts a timer at the new interval and ends this one, so only one timer keeps
				// ticking.
				InitTimer ();
				return false;
			}
			Animate ();
			return true;
		}

		public void Animate ()
		{
			if (_frameArray != null) {
				_currentFrame++;
				// Wraps to the first frame, so with three frames the index runs 1, 2, 0, 1.
				if (_currentFrame == _frameArray.Length) {
					_currentFrame = 0;
				}
				Redraw ();
			}
		}

		public void Redraw ()
		{
			if (_frameArray != null) {
				RawSource = _frameArray [_currentFrame];
			}
		}

		public int Framerate {
			get { return _framerate; }
			set {
				_framerate = value;
				framerate_changed = true;
				if (_isAnimating && !timer_started) {
					InitTimer ();
				}
			}
		}

		public string Frames {
			get { return _frames; }
			set {
				_frames = value;
				_frameArray = _frames.Split(new char[]{','});
				_currentFrame = 0;
				Redraw ();
			}
		}

		public bool IsAnimating {
			get { return (bool)GetValue (IsAnimatingProperty); }
			set { SetValue (IsAnimatingProperty, value); }
		}

		protected override void OnPropertyChanged (string propertyName)
		{
			base.OnPropertyChanged (propertyName);
			switch (propertyName) {
			case ("IsAnimating"):
				UpdateIsAnimating ();
				break;
			}
		}

		void UpdateIsAnimating ()
		{

			bool newIsAnimating = IsAnimating;

			if (!_isAnimating && newIsAnimating) {
				// If animation is stopped and restarted before the old timer's next tick, that
				// timer is still pending and keeps running, so no second timer starts.
				if (!timer_started) {
					InitTimer ();
				}
			} else {
				if (!newIsAnimating) {
					_currentFrame = 0;
					Redraw ();
				}
			}
			_isAnimating = newIsAnimating;
		}

		public static readonly BindableProperty IsAnimatingProperty =
			BindableProperty.Create<Activ8AnimatedImage, bool> (p => p.IsAnimating, default(bool), BindingMode.TwoWay);
	}
}
