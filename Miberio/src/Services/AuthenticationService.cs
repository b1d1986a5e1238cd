using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Autofac;
using Newtonsoft.Json;
using Xamarin.Forms;

using Miberio.Core;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Model.Entities;

namespace Miberio.Services {
  /// <summary>
  /// Authentication service
  /// </summary>
  public class AuthenticationService : NetworkSevice, IAuthenticationService {
    static int MaxCacheAge = 600; // 10 Minutes
    static int DirtyUploadTicks = 2; // On auth failure, do this many network opps before attempting to refresh token

    private ICacheService _cacheService;
    private IRemoteRepository _soapService;
    private INavigator _nav;

    private int _dirty = 0;
    private const string CacheKey = "$$BasicSettings2$$"; // Cache key, obviously

    private bool _update_in_progress = false;
    private bool reauth_in_progress = false;
    private ILogger _logger;
    private BasicSettings _userBasicSettings;
    private DateTime _age = new DateTime(2000, 1, 1);

    readonly object syncLock = new object();
    private IRemoteRepository SoapService {
      get { return _soapService; }
    }
    private bool enable_network_ui_ = false;
    /// <summary>
    /// Constructor.
    /// </summary>
    public AuthenticationService(IRemoteRepository soapService, ICacheService cacheService, INavigator nav) {
      _cacheService = cacheService;
      _soapService = soapService;
      _nav = nav;
      _age = DateTime.Now;
      _userBasicSettings = _cacheService.Get<BasicSettings>(CacheKey);
      _logger = DependencyService.Get<ILogger>();
      Xamarin.Forms.MessagingCenter.Subscribe<App>(this, Messages.AppWillEnterForeground, s => UpdateUserIfAged());
    }

    public int GetUploadCount() {
      // _dirty counts down from DirtyUploadTicks to 1 and then stays at 1 until UploadQueue clears
      // it. For example, after a settings change _dirty is 2: the first call drops it to 1 and
      // returns 0, and every later call returns 1.
      if (0 == _dirty) {
        return 0;
      }
      else if (1 == _dirty) {
        return 1;
      }
      _dirty--;
      return 0;
    }


    // Return False if any Upload failed due to Authentication - We need to re-queue them
    public async Task<bool> UploadQueue() {
        // Uploading happens only once the countdown has reached 1. Success resets _dirty to 0,
        // which lets UpdateUser refresh from the server again; failure leaves it at 1.
        if (1 == _dirty) { // Autherror on first upload, try again
            if (await TryTwice<bool>(UpdateUserData)) {
                _dirty = 0;
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gets the current user settigns.
    /// </summary>
    /// <value>The current user.</value>
    public BasicSettings CurrentUserSettings {
      get {
        if (_userBasicSettings != null) {
          UpdateUserIfAged();
          // Callers get a copy, so editing the returned object never changes the cached settings.
          // Reading this property can also start a background refresh.
          return _userBasicSettings.Copy();
        }
        return null;
      }
      set {
        // Assigning an equal value, or null when nothing is stored, changes nothing and sends no
        // message.
        if (_userBasicSettings == null || !_userBasicSettings.Equals(value)) {
          if (_userBasicSettings == null) {
            if (value == null) {
              return;
            }
            _userBasicSettings = value.Copy();
            _dirty = DirtyUploadTicks;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserSettingsChangedMessage);
          } else if (value == null) {
            _userBasicSettings = null;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
          } else if (value.uid == _userBasicSettings.uid) {
            // Same uid: the stored kvs replace the incoming ones, and this also changes the
            // caller's object. A different uid keeps the kvs that came with the new value.
            value.kvs = _userBasicSettings.kvs;
            _userBasicSettings = value.Copy();
            _dirty = DirtyUploadTicks;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserSettingsChangedMessage);
          } else {
            _userBasicSettings = value.Copy();
            _dirty = DirtyUploadTicks;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserSettingsChangedMessage);
          }
          // After a null assignment this stores null under CacheKey and leaves _dirty unchanged.
          _cacheService.Set<BasicSettings>(CacheKey, _userBasicSettings);
        }
      }
    }
    /// <summary>
    /// Tries an action twice if specific exception thrown
    /// </summary>
    /// <typeargument name="RV">Return type</typeargument>
    public async Task<RV> TryTwice<RV> (Func<BasicSettings,Task<RV>> action)
    {
      //
      // First try - With any current auth token; if an authentication failure is thrown, we will attempt
      // to re-auth the user because this means that the token has expired
      //
      
      if (!await IsConnectionAvailableAsync()) { // Cached, saves a lot of time
          // Every action must accept null settings. It gets null when offline, when not
          // authenticated, or after any failure that is not recovered.
          return await action(null);
      }

      BasicSettings bs = await EnsureAuthenticated();
      if (null == bs) { // Not logged in
          return await action(null);
      }
      try {
          return await action(bs);
      }	catch (SoapAuthError ex) {
          // Try again
          this._cacheService.Set<BasicSettings>(CacheKey, CurrentUserSettings);
          // Only SoapAuthError leads to a forced re-login and a second attempt. Any other
          // exception goes straight to action(null).
          bs = await EnsureAuthenticated(true);
          if (null == bs) { // The backend failed to reauth - user has changed password on another device, possibly
              return await action(null); // Mark as dirty
          }
          try {
              return await action(bs);
          } catch (Exception inner) {
              return await action(null); // Mark as dirty
          }
      }	catch (Exception ex) {
	      return await action(null); // Mark as dirty
      }
    }
    /// <summary>
    /// Ensures the user is authenticated
    /// </summary>
    /// <returns></returns>
    async Task<BasicSettings> EnsureAuthenticated(bool already_failed = false) {
	    // A stored token is trusted as it is unless already_failed is set. Logging in again needs
	    // a stored email and password.
	    if (already_failed || null == _userBasicSettings || _userBasicSettings.token == null || _userBasicSettings.token.Length == 0) {
	        if (null != _userBasicSettings &&
                null != _userBasicSettings.password &&
                _userBasicSettings.password.Length > 0 &&
                null != _userBasicSettings.email &&
                _userBasicSettings.email.Length > 0) {
	            
	            BasicSettings newsettings = (await _soapService.LoginAndValidateAsync( CurrentUserSettings.email, CurrentUserSettings.password ));
                if (null != newsettings) {
                    // Only the token is copied into the stored settings. The caller receives the
                    // login result itself.
                    _userBasicSettings.token = newsettings.token;
                    this._cacheService.Set<BasicSettings>(CacheKey, CurrentUserSettings);
		        }
                return newsettings;
	        }
	        return null;
	    }
	    return _userBasicSettings;
    }
    /// <summary>
    /// Sets whether we can display a big 'Offline' icon at the app top
    ///   this matters only for things the user has deliberately attempted to do like upload data.
    /// </summary>
    /// <description>
    /// This function exists because the spinner occasionally needs to be suppressed, but you don't
    /// wanto to blithely turn it back on afterwards in case you turn it on when it was already on
    /// </description>
    /// <param name="enabled">Turn it on?</param>
    /// <return>Previous state</return>
    public bool SetNetworkUIEnabled(bool enabled) {
      // Returns the previous state so a caller that suppresses the UI can restore exactly what was
      // there before.
      var enable_network_ui_old = enable_network_ui_;
      enable_network_ui_ = enabled;
      return enable_network_ui_old;
    }
    #region IUserService Implementation
    /// <summary>
    /// Test if we are logged in
    /// </summary>
    /// <description>
    /// This function returning true means that the user has cached credentials.
    /// </description>
    public bool IsLoggedin() {
      // True only means settings are cached locally. The token may still be expired.
      if (_userBasicSettings != null) return true;
      return false;
    }
    /// <summary>
    /// Logout.
    /// </summary>
    /// <description>
    /// Actually just NULLs the user credentials
    /// </description>
    public void Logout() {
      // Only this service's cache entry is removed. Login and registration clear the whole cache
      // instead.
      _userBasicSettings = null;
      _cacheService.Remove(CacheKey);
      MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
    }
    /// <summary>
    /// Gets the name of the current user.
    /// </summary>
    /// <description>
    /// Again, doesn;t mean the server validated us, JS
    /// </description>
    /// <returns>The user name.</returns>
    public string CurrentUserName() {
      if (IsLoggedin()) return _userBasicSettings.nickname;
      return string.Empty;
    }

    public async Task<bool> RegisterUserAsync (string FirstName, string Surname, string Email, string Password, BasicSettings user) {
        var nw = await SoapService.RegisterUserAsync(FirstName, Surname, user.nickname, user.age, user.ismale, Email, Password);
        // A uid of 0 from the server means registration failed.
        if (nw.uid != 0) {
            // Success
            user.uid = nw.uid;
            user.new_uid = nw.new_uid;
            user.token = nw.token;
            await SoapService.UpdateUserAsync(user);
            // The whole cache is cleared before the new user is stored. _dirty is set to 0 so the
            // UpdateUser call below is not skipped.
            _cacheService.RemoveAll();
            _userBasicSettings = user;
            _cacheService.Set<BasicSettings>(CacheKey, _userBasicSettings);
            _dirty = 0;
            _age = DateTime.Now;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
            await UpdateUser (true);
            return true;
        } else {
            // Failed
            return false;
        }
    }

    public async Task<bool> UserEmailExistsAsync (string email) {
        return await SoapService.UserEmailExistsAsync(email);
    }

    void UpdateUserIfAged() {
      // MaxCacheAge is in seconds. With a last refresh at 12:00:00, a call at 12:10:01 triggers a
      // refresh.
      if ((DateTime.Now - _age).TotalSeconds > MaxCacheAge) {
        // _age is reset before the refresh is started, so repeated calls inside the window start
        // no further refreshes. The returned task is not awaited.
        _age = DateTime.Now;
        UpdateUser(false);
      }
    }
    /// <summary>
    /// Refreshes the user's profile from embedded 'details'
    /// </summary>
    public async Task UpdateUser(bool new_user) {
      // Skipped while _dirty is non-zero, so local changes still waiting for upload are not
      // overwritten by server details. _update_in_progress stops overlapping refreshes.
      if (IsLoggedin() && _dirty == 0 && !_update_in_progress) {
        _update_in_progress = true;
        try {
        await TryTwice<bool>(async (bs) => {
          if (null != bs) {
            var details = await SoapService.GetUserDetails(bs.token);
            if (null != details) {
              var old = _userBasicSettings;
              _userBasicSettings = details;
              // These four fields always keep their local values, whatever the server details
              // contain.
              _userBasicSettings.kvs = old.kvs;
              _userBasicSettings.uid = old.uid;
              _userBasicSettings.new_uid = old.new_uid;
              _userBasicSettings.token = old.token;
              this._cacheService.Set<BasicSettings>(CacheKey, CurrentUserSettings);
              _age = DateTime.Now;
              if (new_user) {
                MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
              }
              else {
                MessagingCenter.Send<IAuthenticationService>(this, Messages.UserSettingsChangedMessage);
              }
              return true;
            }
          }
          return false;
        });
        } finally {
          _update_in_progress = false;
        }
      }
    }
    /// <summary>
    /// Login the specified username and password.
    /// </summary>
    /// <description>
    /// Validates the credentials on the server when a connection is available and caches the
    /// resulting user settings.
    /// </description>
    /// <returns>True if the login succeeded, false otherwise</returns>
    /// <param name="user">Name/password</param>
    public async Task<bool> LoginAsync (string username, string password, CancellationToken cancellationToken) {
      
      bool connected = await IsConnectionAvailableAsync ();
        // Returns false without contacting the server when offline.
        if (connected) {
          // The setter already caches the value and sends messages. The RemoveAll below wipes that
          // entry, so the Set after it is required.
          CurrentUserSettings = await SoapService.LoginAndValidateAsync(username, password);
          if (CurrentUserSettings != null) {
            _cacheService.RemoveAll();
            _cacheService.Set<BasicSettings>(CacheKey, CurrentUserSettings);
            _age = DateTime.Now;
            MessagingCenter.Send<IAuthenticationService>(this, Messages.UserContextChangedMessage);
            return true;
          }
      }
      return false;
    }

    private async Task<bool> UpdateUserData (BasicSettings bs) {
      if (null == bs) {
        return false;
      }
      return await SoapService.UpdateUserAsync(bs);
    }
    /// <summary>
    /// Gets the user K/V data element def.
    /// </summary>
    /// <description>
    /// Fetch a user setting, falling back to def if the attribute is not defined
    /// </description>
    /// <returns>The user data element value</returns>
    /// <param name="key">Key</param>
    /// <param name="def">Supplied default</param>
    public string GetUserData(string key, string def=null) {
      if (_userBasicSettings == null) {
          return def;
      }
      // Assumes kvs is non-null whenever settings exist. A key stored with a null value returns
      // null, not def.
      Dictionary<string,string> kvs = _userBasicSettings.kvs ;
      return kvs.ContainsKey(key)?kvs[key]:def;
    }
    /// <summary>
    /// Sets the user data element <key> to <val>
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="val">Value</param>
    public void SetUserData(string key, string val) {
      if (_userBasicSettings == null) {
          return;
      }
      Dictionary<string,string> kvs = _userBasicSettings.kvs;
      kvs[key] = val;
      // Changes are cached locally only and do not set _dirty.
      _cacheService.Set<BasicSettings>(CacheKey, _userBasicSettings);

    }
    public T GetUserObject<T>(string key, T def=default(T)) {
      string str = GetUserData(key);
      // A missing key and a stored null are both treated as absent. JSON that fails to deserialize
      // also returns def.
      if (null == str) {
        return def;
      }
      try {
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        T obj = JsonConvert.DeserializeObject<T>(str, settings);
        return obj;
      }
      catch (Exception ex) {
        return def;
      }
    }
    public void SetUserObject<T>(string key, T value) {
      JsonSerializerSettings settings = new JsonSerializerSettings();
      settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
      string def = JsonConvert.SerializeObject(value, settings);
      SetUserData(key, def);
    }
    #endregion IUserService Implementation
  }
}
