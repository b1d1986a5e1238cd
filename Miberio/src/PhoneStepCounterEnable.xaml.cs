/*
 * Shows one of three panels for the phone's step counter (running, stopped or failed) and lets the
 * user turn it on or off or open a help page. Each button handler calls the parent page's step
 * counter and then recomputes which panel is visible. The same recompute runs when a
 * message-center notification reports a status change. The parent page reference is the shared
 * state; when its step counter is null, the stopped panel shows.
 */
using System;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
  {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneStepCounterEnable : StackLayout, IPhoneStepCounterSubscriber
    {
      PhoneStepCounterPage main_page;

      public PhoneStepCounterEnable(PhoneStepCounterPage main_page_)
        {
        // Registers this control so that status-change notifications reach
        // PhoneStepCounterStatusChanged.
        MessageCenterUtils.SubscribeToPhoneStepCounter(this);
        Resources = Theme.GetResourceDictionary();
        InitializeComponent();
        main_page = main_page_;
        _on.Clicked += _on_Clicked;
        _off.Clicked += _off_Clicked;
        _error.Clicked += _error_Clicked;

        step_counter_gif.LabelList = new string[] { "See your step count update in real time on the dashboard."
        };

        // Sets the panels from the current state, before any notification has arrived.
        UpdateStatus();
        }
      void _error_Clicked(object sender, EventArgs e)
        {
        string url = "help/#/active/pedometer_fix";
        WebPage dest = WebFactory.MakeWebPage(
          url, Vernacular.Catalog.GetString("Activity Tracking Help"));
        CommonApp.CurrentCommonApp.PushDirect(dest, Direction.RightToLeft);
        }

      void _off_Clicked(object sender, EventArgs e)
        {
        main_page.step_counter_.enableStepService(false);
        UpdateStatus();
        }

      void _on_Clicked(object sender, EventArgs e)
        {
        main_page.step_counter_.enableStepService(true);
        // Only enabling informs the parent page; disabling just refreshes the panels.
        main_page.TrackingEnabled();
        UpdateStatus();
        }

      private void UpdateStatus()
        {
        if (main_page.step_counter_ != null)
          {
          // Failure is checked before running, so a counter that reports both shows the error
          // panel.
          if (main_page.step_counter_.IsStepCounterFailed())
            {
            _on_container.IsVisible = false;
            _off_container.IsVisible = false;
            _error_container.IsVisible = true;
            return;
            }
          else if (main_page.step_counter_.IsStepCounterRunning())
            {
            _on_container.IsVisible = true;
            _off_container.IsVisible = false;
            _error_container.IsVisible = false;
            return;
            }
          }
        // Reached when there is no counter, or when it is neither failed nor running.
        _on_container.IsVisible = false;
        _off_container.IsVisible = true;
        _error_container.IsVisible = false;
        }

      public string Title
        {
        get
          {
          return  "Activity Tracking";
          }
        }

      public Action EditAction
        {
        get
          {
          // Each read builds a new delegate that opens the parent page's settings slide.
          return () => {
            // do stuff when we tap the edit thing
            main_page.SettingsSlide();
            };
          }
        }

      public void PhoneStepCounterStatusChanged()
        {
        UpdateStatus();
        }
      }
  }
