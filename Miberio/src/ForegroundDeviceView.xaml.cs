/*
 * Shows a device's current state as one or two slide views and animates between them whenever the
 * view model's CurrentState changes. OnBindingContextChanged subscribes to the view model and
 * shows its first state. HandlePropertyChanged and SetState then pass every change to
 * SetStateAsync on the main thread. The _isBusy flag lets one transition run at a time; states
 * requested meanwhile are parked in _nextState, and only the latest one is shown afterwards.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using Miberio.Core.ViewModels;

using Autofac;
using System.Collections.Generic;
using Miberio.Core;
using System.ComponentModel;
using Miberio.Controls;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class ForegroundDeviceView : Activ8ContentPage
	{
		ForegroundDeviceViewModel _binding;
		BaseDeviceState _state;
		StackLayout _slide, _slideEnd;
		StackLayout _content;
		IComponentContext _container;
		/// <summary>
		/// _newState is the state the running transition shows; _nextState keeps only the most
		/// recent state requested while busy.
		/// </summary>
		BaseDeviceState _newState, _nextState;
		bool _isBusy;

		public ForegroundDeviceView (IComponentContext container) 
		{
			InitializeComponent ();
			this._state = null;
			this._slide = null;
			this._slideEnd = null;
			this._container = container;
			this._content = this.Content.FindByName<StackLayout>("ContentPlaceHolder");
			MessagingCenter.Subscribe<App>(this, Messages.AppDidEnterBackground, (sender) =>
			{
				this.DidEnterBackground();
			});
		}

		private async void DidEnterBackground()
		{
			// With no state shown the page always unwinds; otherwise the current state decides
			// whether it survives backgrounding.
			if (this._state != null && !this._state.StateShouldQuitInBackground())
			{
				return;
			}
			var nav = this.Navigation;
			if (Device.OS == TargetPlatform.Android)
			{
				if (nav.ModalStack.Count < 1)
				{
					return;
				}
				// SingleOrDefault expects at most one modal whose type name contains the text;
				// more than one makes it throw.
				var modal = nav.ModalStack.SingleOrDefault (x => x.GetType().ToString().Contains("HelpView"));
				if (modal != null)
				{
					//pop modal 
					await nav.PopModalAsync(false);
				}
				await nav.PopToRootAsync();
				if (nav.NavigationStack.Contains(this)) nav.RemovePage(this);
				// The page has left the stack, so it stops listening for later background
				// messages.
				MessagingCenter.Unsubscribe<App>(this, Messages.AppDidEnterBackground);
			}
			else
			{
				while (nav.ModalStack.Count != 0)
				{
					await nav.PopModalAsync(false);
				}
				if (nav.NavigationStack.Count > 0)
				{
					await nav.PopToRootAsync(false);
				}
			}
		}

		protected override void OnBindingContextChanged()
		{
			this._binding = this.BindingContext as ForegroundDeviceViewModel;
			if (this._binding == null) {
				base.OnBindingContextChanged ();
				return;
			}
			this._binding.PropertyChanged += HandlePropertyChanged;
			base.OnBindingContextChanged ();
			// For example, a DeviceName of "My Band" gives "UploadDevicesDetail_My_BandTestID".
			this.StyleId = "UploadDevicesDetail_"+this._binding.DeviceName.Replace(" ", "_") + "TestID";
			this.SetState (this._binding.CurrentState);
		}

		protected override void OnParentSet ()
		{
			base.OnParentSet ();
			// A null Parent means the page was detached, so the view model is cleaned up once it
			// leaves.
			if (this._binding != null && this.Parent == null) 
			{
				this._binding.Cleanup ();
			}
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
		}

		void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "CurrentState") 
			{
				return;
			}
			this.SetState (this._binding.CurrentState);
		}

		void SetState(BaseDeviceState new_state)
		{
			if (new_state == null)
			{
				return;
			}
			// Requests arriving mid-animation overwrite each other, so intermediate states are
			// skipped.
			if (this._isBusy)
			{
				this._nextState = new_state;
				return;
			}
			this._newState = new_state;
			this._isBusy = true;
			Device.BeginInvokeOnMainThread (() =>
			{
				this.SetStateAsync();
			});
		}

		private async void SetStateAsync()
		{
			// Clearing the old slides' binding contexts detaches them from the previous state
			// before new slides are resolved.
			if (this._slide != null)
			{
				this._slide.BindingContext = null;
				this._slide = null;
			}
			if (this._slideEnd != null)
			{
				this._slideEnd.BindingContext = null;
				this._slideEnd = null;
			}
			if (this._newState == null)
			{
				return;
			}
			this._state = _newState;

			// The cast relies on this method adding only StackLayouts to the placeholder.
			var oldLayout = this._content.Children.Count > 0 ? ((StackLayout)this._content.Children.FirstOrDefault ()) : null;

			StackLayout newLayout = new StackLayout();
			newLayout.Spacing = 0;
			newLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			newLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

			// Slide and SlideEnd name types resolved from the container; with SetNoBinding the
			// slide keeps its own binding context.
			this._slide = (StackLayout)_container.Resolve(this._newState.Slide);
			if (this._slide != null)
			{
				if (!this._newState.SetNoBinding)
				{
					this._slide.BindingContext = this._newState;
				}
				newLayout.Children.Add(this._slide);
			}
			if (this._newState.SlideEnd != null)
			{
				this._slideEnd = (StackLayout)_container.Resolve(this._newState.SlideEnd);
				this._slideEnd.VerticalOptions = LayoutOptions.FillAndExpand;
				if (this._slideEnd != null)
				{
					if (!this._newState.SetNoEndBinding)
					{
						this._slideEnd.BindingContext = this._newState;
					}
					newLayout.Children.Add(this._slideEnd);
				}
			}

			var w = this._content.Width;
			var h = this._content.Height;

			// slide currently displayed layout from right to left
			if (oldLayout != null)
			{
				// Moves the old layout one full width to the left, e.g. a width of 360 ends at x =
				// -360, over 300 ms.
				await oldLayout.LayoutTo(new Rectangle(-w, 0, w, h), 300, Easing.CubicIn);
				// slide new layout in prepared at left position
				// to replace currently displayed
				this._content.Children.Remove(oldLayout);
				newLayout.Opacity = 0;
			}
			this._content.Children.Add(newLayout);
			if (this._content.Children.Count > 1)
			{
				// Prepare a little delay to give a chance to complete the
				// currently displayed value(s), and to init a new one!
				await Task.Delay(50);
			}
			if (oldLayout != null)
			{
				// place it at the right side
				w = this._content.Width;
				h = this._content.Height;
				// A zero-length layout jumps the hidden layout to x = w, just off the right edge,
				// so it can then slide to x = 0.
				await newLayout.LayoutTo(new Rectangle(w, 0, w, h), 0, Easing.CubicIn);
				// give a chance to the UI to adjust & apply new value(s)
				await Task.Delay (100);
				// Let it appear
				newLayout.Opacity = 1;
				// slide new label into left position
				await newLayout.LayoutTo(new Rectangle(0, 0, w, h), 300, Easing.CubicOut);
			}
			this._isBusy = false;

			// The parked state goes back through SetState, which starts a fresh transition now
			// that _isBusy is false.
			if (this._nextState != null)
			{
				var localState = this._nextState;
				this._nextState = null;
				this.SetState(localState);
			}
		}
	}
}
