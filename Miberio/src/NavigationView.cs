/*
 * Builds a screen frame from a toolbar, a thin coloured bar and a SlidingView that holds a stack
 * of views. The SlidingView reports stack changes through the delegate methods TopViewChanged,
 * ViewRemoved and ViewDisappearing. Each of these attaches or detaches UpdateButtons, which reads
 * the top view's title, actions and badge flag from the SlidingView to set the toolbar. Toolbar
 * taps run actions looked up by name on the SlidingView, toggle the app-wide menu, or pop the
 * stack. The toolbar also shows an upload status box driven by the app's data model and
 * synchroniser, refreshed through UpdateUploadIndicator, and both classes recolour themselves on
 * theme-change messages.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
  /**
   * A navigation view combines a toolbar, a dividing bar and a sliding stack
   * of views below them.
   */
  public class NavigationView : StackLayout, SlidingView.Delegate, IThemeChangedSubscriber
  {
    /**
     * The toolbar button layout.
     */
    public class ToolBar : AbsoluteLayout, IThemeChangedSubscriber
    {
      /// <summary>
      /// Cached state so the BackVisible setter only re-lays out children when the value really
      /// changes.
      /// </summary>
      private bool backvisible_;
      /// <summary>
      /// Cached badge state, false by default to match notification_ starting hidden.
      /// </summary>
      private bool notificationvisible_;

      /// <summary>
      /// Public so NavigationView can attach click handlers and change text, visibility and image
      /// source directly.
      /// </summary>
      public Activ8ClickableLabel menu_;
      public Activ8ClickableImage notification_;
      public Activ8ClickableImage edit_;
      public Activ8ClickableLabel back_;
      public Activ8ClickableImage help_;
      public Label title_;

      public Activ8ClickableFrame busybox_;
      public Label busybox_lbl_;

      public ToolBar()
      {
        // Theme is read once for the children's colours. The background set just below is replaced
        // later in this constructor by TopMenuBGColor.
        var theme = Theme.GetTheme ();

        BackgroundColor = Theme.GetTheme().ToolbarBGColor;

        // The badge starts hidden. Its layout bounds are assigned only by the BackVisible setter,
        // which places it just after the menu label.
        notification_ = new Activ8ClickableImage {
          Source = "alert_icon",
          WidthRequest = 10,
          HeightRequest = 10,
          IsVisible = false
        };

        // menu
        menu_ = new Activ8ClickableLabel {
          Text = Vernacular.Catalog.GetString ("Menu"),
          VerticalTextAlignment = TextAlignment.Center,
          HorizontalTextAlignment = TextAlignment.Center,
          TextColor = theme.TopMenuTextColor,
          FontSize = 18
        };

        // back
        back_ = new Activ8ClickableLabel {
          Text = "<",
          HorizontalTextAlignment = TextAlignment.Center,
          VerticalTextAlignment = TextAlignment.Center,
          TextColor = theme.TopMenuTextColor,
          FontSize = 22
        };
        // Screen readers get a spoken name, since the visible text is only a "<" glyph.
        AccessibilityEffect.SetAccessibilityLabel (back_, "Back");

        // edit
        edit_ = new Activ8ClickableImage {
          Source = theme.CogAsset,
          WidthRequest = 25,
          HeightRequest = 25
        };
        AccessibilityEffect.SetAccessibilityLabel (edit_, "Configure this page");
        help_ = new Activ8ClickableImage {
          Source = "qmark",
          WidthRequest = 25,
          HeightRequest = 25
        };
        AccessibilityEffect.SetAccessibilityLabel (help_, "View help for this page");

        title_ = new Label {
          HorizontalTextAlignment = TextAlignment.Center,
          VerticalTextAlignment = TextAlignment.Center,
          Text = "Title",
          TextColor = theme.TopMenuTextColor,
          FontSize = 18,
          FontAttributes = FontAttributes.Bold
        };

        // With AbsoluteLayoutFlags.All, every value is proportional. Help is pinned to the right
        // edge (x 1), vertically centred, 10% wide and half the toolbar high. Edit sits at x
        // 0.875, just to its left.
        AbsoluteLayout.SetLayoutBounds(help_, new Rectangle(1, 0.5, 0.1, 0.5));
        AbsoluteLayout.SetLayoutFlags (help_, AbsoluteLayoutFlags.All);
        AbsoluteLayout.SetLayoutBounds(edit_, new Rectangle(0.875, 0.5, 0.1, 0.5));
        AbsoluteLayout.SetLayoutFlags (edit_, AbsoluteLayoutFlags.All);

        // Hidden until UpdateUploadIndicator finds pending uploads or a network error.
        busybox_ = new Activ8ClickableFrame {
          Padding = new Thickness (10, 2),
          Margin = new Thickness (0),
          HorizontalOptions = LayoutOptions.CenterAndExpand,
          HasShadow = false,
          IsVisible = false
        };

        busybox_lbl_ = new Label {
          TextColor = Theme.GetTheme().PageTextColor,
          FontSize = 10,
          HorizontalTextAlignment = TextAlignment.Center,
          VerticalTextAlignment = TextAlignment.Center,
          Text = "Uploading Data",
          Margin = new Thickness (0)
        };

        // Make it touch able.
        busybox_.Content = busybox_lbl_;

        // Centred along the top edge, 90% of the toolbar width and 30% of its height, drawn over
        // the other children.
        AbsoluteLayout.SetLayoutBounds(busybox_,
                                          new Rectangle (0.5, 0, 0.9, 0.3));
        AbsoluteLayout.SetLayoutFlags (busybox_,
                                          AbsoluteLayoutFlags.All);
        // Tapping the status box opens the upload status screen.
        busybox_.OnClickEvent += Busybox__OnClick;

        BackgroundColor  = Theme.GetTheme().TopMenuBGColor;
        Padding = Sizes.NavbarPadding;

        // Children added later draw over earlier ones, so busybox_, added last, overlays the title
        // and buttons.
        Children.Add (menu_);
        Children.Add (notification_);
        Children.Add (title_);
        Children.Add (back_);
        Children.Add (edit_);
        Children.Add (help_);
        Children.Add (busybox_);

        HeightRequest = Sizes.NavbarHeight;

        // for badge
        Margin = new Thickness (0, 0, 0, 0);

        // Forcing the cache to true makes the next assignment a real change. The setter then gives
        // menu, badge and title their layout bounds. Without this the assignment would be skipped
        // and those three children would have no bounds.
        backvisible_ = true;
        BackVisible = false;
        UpdateUploadIndicator ();
        MessageCenterUtils.SubscribeToThemeChanged (this);
      } // ToolBar

      /// <summary>
      /// Set-only. It moves menu, badge and title to make room for the back label. When shown, back
      /// takes the left 11.5%, the menu moves to x 0.15 at 18% wide, the badge to x 0.31 and the
      /// title to x 0.61. When hidden, the menu sits at the left edge, 20% wide, and the title is
      /// centred at 0.5.
      /// </summary>
      public bool BackVisible {
        set {
          if (value != backvisible_) {
            backvisible_ = value;
            if (backvisible_) {
              back_.IsVisible = true;
              AbsoluteLayout.SetLayoutBounds(back_,
                                          new Rectangle (0, 0.5, 0.115, 1));
              AbsoluteLayout.SetLayoutFlags (back_,
                                          AbsoluteLayoutFlags.All);
              AbsoluteLayout.SetLayoutBounds(menu_,
                                          new Rectangle (0.150, 0.5, 0.18, 1));
              AbsoluteLayout.SetLayoutFlags (menu_,
                                          AbsoluteLayoutFlags.All);
              // Only the position is proportional, so the badge keeps a fixed 15 by 15 size while
              // it moves along the bar.
              AbsoluteLayout.SetLayoutBounds(notification_,
                                          new Rectangle (0.31, 0.52, 15, 15));
              AbsoluteLayout.SetLayoutFlags (notification_,
                                          AbsoluteLayoutFlags.PositionProportional);
              AbsoluteLayout.SetLayoutBounds (title_,
                                          new Rectangle (0.61, 0.5, 0.5, 1));
              AbsoluteLayout.SetLayoutFlags (title_,
                                          AbsoluteLayoutFlags.All);

            }else{
              back_.IsVisible = false;
              AbsoluteLayout.SetLayoutBounds(menu_,
                                          new Rectangle (0, 0.5, 0.2, 1));
              AbsoluteLayout.SetLayoutFlags (menu_,
                                          AbsoluteLayoutFlags.All);
              AbsoluteLayout.SetLayoutBounds(notification_,
                                          new Rectangle (0.2, 0.52, 15, 15));
              AbsoluteLayout.SetLayoutFlags (notification_,
                                          AbsoluteLayoutFlags.PositionProportional);
              AbsoluteLayout.SetLayoutBounds (title_,
                                          new Rectangle (0.5, 0.5, 0.5, 1));
              AbsoluteLayout.SetLayoutFlags (title_,
                                          AbsoluteLayoutFlags.All);
            }
          }
        }
      } // BackVisible

      /// <summary>
      /// The image is only touched when the requested state differs from the cached one.
      /// </summary>
      public void SetNotificationVisible (bool badged)
      {
        if (badged != notificationvisible_) {
          notificationvisible_ = badged;
          if (notificationvisible_) {
            notification_.IsVisible = true;
          }else{
            notification_.IsVisible = false;
          }
        }
      } // SetNoticationVisible

      /// <summary>
      /// Only the bar's background is recoloured here. The children's colours are reset by
      /// NavigationView.ThemeChanged.
      /// </summary>
      public void ThemeChanged()
      {
        BackgroundColor  = Theme.GetTheme().TopMenuBGColor;
      } // ThemeChanged

      /// <summary>
      /// Shows the box with a pluralised count when the data model reports pending uploads, and
      /// hides it otherwise. The wording depends on whether the synchroniser is actively uploading.
      /// For example, a count of 1 while uploading reads "1 item uploading", and a count of 4 while
      /// idle reads "4 items to upload".
      /// </summary>
      private void UploadCount()
      {
        var dm = CommonApp.CurrentCommonApp.getDataModel();
        if (dm.HavePendingUploads(-1)) {
          var count = dm.GetUploadCount(-1);
          var synchroniser = CommonApp.CurrentCommonApp.getSynchroniser();

          bool is_actually_uploading = synchroniser.IsActuallyUploading();

          busybox_.IsVisible = true;
          if (is_actually_uploading) {
            busybox_lbl_.Text = String.Format (Vernacular.Catalog.GetPluralString("{0} item uploading", "{0} items uploading", count), count);
          }else{
            busybox_lbl_.Text = String.Format(Vernacular.Catalog.GetPluralString("{0} item to upload", "{0} items to upload", count), count);
          } // else
        }else{
          busybox_.IsVisible = false;
        } // else
      } // UploadCount


      /// <summary>
      /// A synchroniser network error takes precedence and keeps the box visible even with nothing
      /// queued. For example, 3 queued items read "3 items to upload - no network connection", and
      /// 0 reads "No network connection". In any other state the work is handed to UploadCount.
      /// </summary>
      public void UpdateUploadIndicator() {
        var synchroniser = CommonApp.CurrentCommonApp.getSynchroniser();
        if(synchroniser.GetState() == SynchroniserState.NETWORK_ERROR) {
          var count = CommonApp.CurrentCommonApp.getDataModel().GetUploadCount(-1);
          busybox_.IsVisible = true;
          if (count > 0) {
            busybox_lbl_.Text = String.Format(Vernacular.Catalog.GetPluralString ("{0} item to upload - no network connection", "{0} items to upload - no network connection", count), count);
          }else{
            busybox_lbl_.Text = Vernacular.Catalog.GetString ("No network connection");
          } // else
        }else{
          UploadCount ();
        } // else
      } // UpdateUploadIndicator

      void Busybox__OnClick (object arg1, EventArgs arg2)
      {
        CommonApp.CurrentCommonApp.GotoUploadStatus ();
      } // Busybox__OnClick
    } // ToolBar

    /// <summary>
    /// The three rows stacked vertically in this layout, top to bottom.
    /// </summary>
    private ToolBar toolbar_;
    private SlidingView content_;
    private BoxView dividing_bar_;

    /**
     * Construct one of these.
     */
    public NavigationView() : base()
    {
      // Gives children access to the theme's shared resource dictionary.
      Resources = Theme.GetResourceDictionary ();

      // Zero spacing lets the toolbar, divider and content touch, with the 3-unit bar as the only
      // gap.
      Spacing = 0;

      toolbar_ = new ToolBar { HorizontalOptions = LayoutOptions.FillAndExpand };
      content_ = new SlidingView() {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand
      };
      dividing_bar_ = new BoxView { HeightRequest = 3, Color = Theme.GetTheme().ToolbarBGColor };

      // Registers this view as the SlidingView's delegate, so stack changes call back into
      // TopViewChanged, ViewRemoved and ViewDisappearing.
      content_.Monitor = this;

      Children.Add (toolbar_);
      Children.Add (dividing_bar_);
      Children.Add (content_);

      // Tapping the notification badge opens the menu, the same as tapping the menu label.
      toolbar_.menu_.OnClickEvent += MenuAction;
      toolbar_.notification_.OnClickEvent += MenuAction;
      toolbar_.back_.OnClickEvent += BackAction;
      toolbar_.edit_.OnClickEvent += EditAction;
      toolbar_.help_.OnClickEvent += HelpAction;

      // First sync of the toolbar with the empty SlidingView, before any view has been pushed.
      UpdateButtons (null, null);
      MessageCenterUtils.SubscribeToThemeChanged (this);
    } // ctor

    void Busybox__OnClick (object arg1, EventArgs arg2) // For tapping on the busybox
    {
      CommonApp.CurrentCommonApp.GotoUploadStatus ();
    } // Busybox__OnClick

    /**
     * Show or hide the notification badge on the toolbar.
     */
    public void SetNotificationVisible(bool badged)
    {
      toolbar_.SetNotificationVisible (badged);
    } // SetNotificationVisible

    public void UpdateUploadIndicator() {
      toolbar_.UpdateUploadIndicator();
    } // UpdateUploadIndicator

    /**
     * Action handler for tapping on the configure button.
     */
    private void EditAction(object sender, EventArgs args)
    {
      // Looks up the handler by name on the SlidingView and does nothing when the top view
      // supplies none.
      var action = content_.GetAction ("EditAction");
      if (null != action) {
        action ();
      } // if
    } // EditAction

    /**
     * Action handler for tapping on the info button.
     */
    private void HelpAction(object sender, EventArgs args)
    {
      // Same lookup pattern as EditAction, using the "HelpAction" name.
      var action = content_.GetAction ("HelpAction");
      if (null != action) {
        action ();
      } // if
    } // HelpAction

    /**
     * Action handler for the hamburger, toggles Sliding Menu.
     */
    private void MenuAction(object sender, EventArgs args)
    {
      // Menu visibility is owned by the app object, not by this view.
      CommonApp.CurrentCommonApp.ToggleMenu ();
    } // MenuAction

    private void BackAction(object handler, EventArgs args)
    {
      // Wait() blocks synchronously, so this handler does not return until the delay ends.
      Task.Delay (200).Wait ();// need to give followers time to act before changing the behaviour of the back button.
      Back ();
    } // BackAction

    /**
     * Act as if the back button had been pressed.
     */
    public bool Back()
    {
      // A "MenuAction" supplied by the top view overrides popping. At depth 3 with such an action,
      // the action runs and nothing is popped. At depth 1 without one, false is returned so the
      // caller knows nothing was done.
      var action = content_.GetAction ("MenuAction");
      if (null != action) {
        action ();
        return true;
      } else if (content_.Depth > 1) {
        // The pop is not awaited, so true is returned before the transition finishes.
        Pop ().ContinueWith (t => {});
        return true;
      } else {
        return false;
      } // else
    } // Back

    private void UpdateButtons(object sender, EventArgs args)
    {
      // The back label shows when there is a view below the top one or the top view supplies a
      // MenuAction.
      if (content_.Depth > 1 || null != content_.MenuAction) {
        toolbar_.BackVisible = true;
      }else{
        toolbar_.BackVisible = false;    
      } // else
      // Title, button visibility and cog image are all re-read from the current top view on every
      // call.
      toolbar_.title_.Text = content_.Title;
      toolbar_.edit_.IsVisible = (content_.EditAction != null);
      toolbar_.help_.IsVisible = (content_.HelpAction != null);
      // BadgeEdit swaps the plain cog for the theme's missing-info cog.
      if(content_.BadgeEdit) {
        toolbar_.edit_.Source = Theme.GetTheme ().CogMissingInfoAsset;
      }else{
        toolbar_.edit_.Source = Theme.GetTheme ().CogAsset;
      } // else
    } // UpdateButtons
    
    /// <summary>
    /// Any property change on the new top view re-runs UpdateButtons, keeping the toolbar in step
    /// with it. The handler is detached again in ViewRemoved or ViewDisappearing.
    /// </summary>
    public void TopViewChanged(View top_view)
    {
      if (null != top_view) {
        top_view.PropertyChanged += UpdateButtons;
      }
      UpdateButtons (null, null);
    } // TopViewChanged

    /// <summary>
    /// Detaches the removed view's handler and refreshes the toolbar for whatever is now on top.
    /// </summary>
    public void ViewRemoved(View old_view)
    {
      if (null != old_view) {
        old_view.PropertyChanged -= UpdateButtons;
      }
      UpdateButtons (null, null);
    } // ViewRemoved

    /// <summary>
    /// Only detaches the handler. Unlike ViewRemoved, it does not refresh the toolbar.
    /// </summary>
    public void ViewDisappearing(View old_view)
    {
      if (null != old_view) {
        old_view.PropertyChanged -= UpdateButtons;
      }
    } // ViewDisappearing

    /// <summary>
    /// Passes through the SlidingView's action for the current view.
    /// </summary>
    public Action DisappearAction {
      get { return content_.DisappearAction; }
    } // DisappearAction

    // End of callbacks back from SlidingView

    public Task Push(View view, Direction dir)
    {
      // All stack operations are delegated to the SlidingView. Its callbacks to this view update
      // the toolbar.
      return content_.Push (view, dir);
    } // Push

    // Like Push, but do not make a new state: as if backing up then pushing a new view..
    public Task Replace(View view, Direction dir)
    {
      return content_.Replace(view, dir);
    } // Replace

    // Reverse the last push
    public Task Pop()
    {
      return content_.Pop ();
    } // Pop

    /**
     * Set the top level view. Note this is NOT part of the navigation stack.
     */
    public Task SetRoot(View view)
    {
      // The root view is placed with the SlidingView's Top call rather than Push.
      CommonApp.CurrentCommonApp.Log ("Setting top view");
      return content_.Top (view);
    } // SetRoot

    public View TopView()
    {
      return content_.CurrentTop ();
    } // TopView

    /// <summary>
    /// The edit image is reset to the plain cog whatever the current BadgeEdit value.
    /// </summary>
    public void ThemeChanged()
    {
      BackgroundColor  = Theme.GetTheme().TopMenuBGColor;
      toolbar_.menu_.BackgroundColor = Theme.GetTheme().TopMenuBGColor;
      toolbar_.menu_.TextColor = Theme.GetTheme().TopMenuTextColor;
      toolbar_.back_.TextColor = Theme.GetTheme().TopMenuTextColor;
      toolbar_.title_.TextColor = Theme.GetTheme().TopMenuTextColor;
      dividing_bar_.Color = Theme.GetTheme().ToolbarBGColor;

      toolbar_.edit_.Source = Theme.GetTheme().CogAsset;
    } // ThemeChanged
  } // NavigationView
}
