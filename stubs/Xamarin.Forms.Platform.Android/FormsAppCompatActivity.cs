// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: loads the Forms Application and passes the activity's lifecycle on to it (start, sleep, resume, back).
using System;
using System.ComponentModel;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
	{
		// The status bar height (pixels) the platform pads the page by; no status bar is drawn here.
		int statusBarHeight = -1;

		Application application_;
		Page page_;
		bool started_;
		bool paused_;

		public static int TabLayoutResource { get; set; }
		public static int ToolbarResource { get; set; }

		protected FormsAppCompatActivity()
		{
		}

		protected void LoadApplication(Application application)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));
			if (application_ != null)
				application_.PropertyChanged -= OnApplicationPropertyChanged;
			application_ = application;
			Application.Current = application;
			application.PropertyChanged += OnApplicationPropertyChanged;
			SetPage(application.MainPage);
		}

		void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Application.MainPage))
				SetPage(application_.MainPage);
		}

		/// <summary>
		/// Shows the page as the platform would: every element of it counts as having a native view
		/// (so it measures and lays out) and gets its exported renderer, if any, the page fills the
		/// screen, and it gets Appearing. An element that leaves the page loses its renderer.
		/// </summary>
		void SetPage(Page page)
		{
			if (page == page_)
				return;
			if (page_ != null)
			{
				page_.DescendantAdded -= OnDescendantAdded;
				page_.DescendantRemoved -= OnDescendantRemoved;
				page_.SendDisappearing();
				DisablePlatform(page_);
			}
			page_ = page;
			if (page_ == null)
				return;
			EnablePlatform(page_);
			page_.DescendantAdded += OnDescendantAdded;
			page_.DescendantRemoved += OnDescendantRemoved;
			Size screen = Device.Info.ScaledScreenSize;
			var bounds = new Rectangle(0, 0, screen.Width, screen.Height);
#pragma warning disable CS0618
			// The platform gives a master-detail page its parts' bounds: the page fills the screen and
			// the menu drawer opens over it.
			if (page_ is IMasterDetailPageController md)
				md.MasterBounds = md.DetailBounds = bounds;
#pragma warning restore CS0618
			page_.Layout(bounds);
			page_.SendAppearing();
		}

		void OnDescendantAdded(object sender, ElementEventArgs e)
		{
			EnablePlatform(e.Element);
		}

		void OnDescendantRemoved(object sender, ElementEventArgs e)
		{
			DisablePlatform(e.Element);
		}

		void EnablePlatform(Element element)
		{
			if (element is VisualElement ve)
			{
				ve.IsPlatformEnabled = true;
				Platform.Attach(ve, this);
			}
			foreach (Element child in ((IElementController)element).LogicalChildren)
				EnablePlatform(child);
		}

		static void DisablePlatform(Element element)
		{
			if (element is VisualElement ve)
				Platform.Detach(ve);
			foreach (Element child in ((IElementController)element).LogicalChildren)
				DisablePlatform(child);
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (!started_ && application_ != null)
			{
				started_ = true;
				application_.SendStart();
			}
		}

		protected override void OnPause()
		{
			if (application_ != null)
			{
				paused_ = true;
				application_.SendSleep();
			}
			base.OnPause();
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (paused_ && application_ != null)
			{
				paused_ = false;
				application_.SendResume();
			}
		}

		protected override void OnDestroy()
		{
			if (application_ != null)
				application_.PropertyChanged -= OnApplicationPropertyChanged;
			SetPage(null);
			base.OnDestroy();
		}

		/// <summary>The page gets Back first (a NavigationPage pops); only when it declines does the activity handle it.</summary>
		public override void OnBackPressed()
		{
			if (page_ != null && page_.SendBackButtonPressed())
				return;
			base.OnBackPressed();
		}
	}
}
