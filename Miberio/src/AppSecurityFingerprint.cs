/*
 * Presents a scrollable biometric-lock settings screen whose button group depends on whether
 * fingerprint use is already on. Each of the four buttons writes "On" or "Off" to the primary
 * user's local "setting-fingerprint-security-state" parameter, then pushes a new AppSecurityWindow
 * with the caller's action and window flag passed through unchanged.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
  public partial class AppSecurityFingerprint : ScrollView
  {
    /// <summary>
    /// Fetched as the view is constructed; the handlers read PrimaryUser only when clicked.
    /// </summary>
    private DataModel model = CommonApp.CurrentCommonApp.getDataModel();

    public AppSecurityFingerprint(Action whereComeFrom, bool _usingFingerprint, bool _usingWindow)
    {
      Resources = Theme.GetResourceDictionary();

      // Must run before the subscriptions below, since it creates the named controls they use.
      InitializeComponent();

      // The help icon and the info panel both toggle the panel, so either one shows or hides it.
      _fingerprint_help.OnClickEvent += (sender, e) =>
      {
        _what_is_info.IsVisible = !_what_is_info.IsVisible;
      };

      _what_is_info.OnClickEvent += (sender, e) =>
      {
        _what_is_info.IsVisible = !_what_is_info.IsVisible;
      };

      _yes_enable.Clicked += (object sender, EventArgs e) =>
      {
        // biometric protection is enabled
        model.SetLocalParameter("setting-fingerprint-security-state", "On", model.PrimaryUser.UserId);
        CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow),
            Direction.RightToLeft);
      };

      // Declining to disable keeps protection on, so this writes the same "On" as _yes_enable.
      _no_disable.Clicked += (object sender, EventArgs e) =>
      {
        // biometric protection is enabled
        model.SetLocalParameter("setting-fingerprint-security-state", "On", model.PrimaryUser.UserId);
        CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow),
            Direction.RightToLeft);
      };

      _no_enable.Clicked += (object sender, EventArgs e) =>
      {
        // biometric protection is disabled
        model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId);
        CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow),
            Direction.RightToLeft);
      };

      _yes_disable.Clicked += (object sender, EventArgs e) =>
      {
        // biometric protection is disabled
        model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId);
        CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow),
            Direction.RightToLeft);
      };

      // Exactly one option group is visible: true shows the tick and the "set" options, false the
      // red cross and the "not set" options.
      if (_usingFingerprint)
      {
        _fingerprint_image.Source = "help_icon_tick";
        _fingerprint_options_not_set.IsVisible = false;
        _fingerprint_options_set.IsVisible = true;
      }
      else
      {
        _fingerprint_image.Source = "red_cross";
        _fingerprint_options_not_set.IsVisible = true;
        _fingerprint_options_set.IsVisible = false;
      }
    }

    /// <summary>
    /// Looked up in the localization catalog on every read.
    /// </summary>
    public string Title
    {
      get { return Vernacular.Catalog.GetString("Biometric Lock"); }
    }

  } // eom
}
