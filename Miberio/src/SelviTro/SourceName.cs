namespace SelviTro
{
  /// <summary>Names of the places in the source field of a tracker</summary>
  public sealed class SourceName
  {
    /// <summary>
    /// Same value as APP.
    /// </summary>
    public static string Application
    {
      get
      {
        return "app";
      }
    }

    /// <summary>Data came from the app</summary>
    public const string APP = "app";
    /// <summary>Data came from bluetooth-enabled scales</summary>
    public const string BLUETOOTH_SCALES = "scales/body-analyser";
    /// <summary>Data came from bluetooth-enabled Blood Pressure Monitor</summary>
    public const string BLUETOOTH_BLOODPRESSURE = "bloodpressure";
    /// <summary>
    /// Device variants share the "bloodpressure/" prefix so that matching by prefix can cover a
    /// whole family.
    /// </summary>
    public const string BLUETOOTH_BLOODPRESSURE2 = "bloodpressure/bloodpressure2";
    public const string BLUETOOTH_BLOODPRESSURE3 = "bloodpressure/bloodpressure3";
    /// <summary>Data came from the BuddyBand fitness tracker's pedometer</summary>
    public const string BUDDYBAND1 = "pedometer/buddyband";
    /// <summary>
    /// Protection.IsOverlaySource treats this prefix as an overlay source but not BUDDYBAND1.
    /// </summary>
    public const string BUDDYBAND2 = "pedometer/buddyband2";
    /// <summary>Data came from the step counter built-in to the user's phone, base identifier</summary>
    public const string PHONE_STEP_COUNTER_BASE = "pedometer/phone";
    /// <summary>Data came from the step counter built-in to the user's phone, base identifier</summary>
    public const string PHONE_STEP_COUNTER_ANDROID = "pedometer/phone/android";
    /// <summary>Data came from the step counter built-in to the user's phone, base identifier</summary>
    public const string PHONE_STEP_COUNTER_IOS = "pedometer/phone/ios";
    /// <summary>Data came from bluetooth-enabled Peak flow meter</summary>
    public const string BLUETOOTH_PEAKFLOW = "peakflow/smartone";
    /// <summary>
    /// Values are stored in Source fields and compared case-insensitively by prefix in Protection,
    /// so changing a string changes which stored readings match.
    /// </summary>
    public const string BLUETOOTH_PEAKFLOW2 = "spirometer/contec-sp80b";
    public const string BLUETOOTH_PULSEOX2 = "pulseox/jumper";
    public const string BLUETOOTH_PULSEOX1 = "pulseox";
    public const string BLUETOOTH_PULSEOX3 = "pulseox/biolight";
    /// <summary>Data came from bluetooth-enabled Thermometer</summary>
    public const string BLUETOOTH_THERMOMETER = "thermometer";
    /// <summary>Data came from pedometer test in the app_bluetooth menu</summary>
    public const string GENERIC_PEDOMETER = "pedometer";
    /// <summary>Data came from My Stuff Page</summary>
    public const string PERSONAL = "pedometer/personal";
    /// <summary>
    /// Anything starting with "glucometer" is always protected from editing by
    /// Protection.IsProtected.
    /// </summary>
    public const string GLUCOMETER = "glucometer/caresens-dual";
    /// <summary>
    /// Used as a prefix by Protection.IsOverlaySource.
    /// </summary>
    public const string PUFFCLICKER_BASE = "puffclicker/puffclicker1";
    public const string SUBSCRIPTION_APPLE = "subscription/apple";
    public const string SUBSCRIPTION_AMAZON = "subscription/amazon";
    public const string SUBSCRIPTION_GOOGLE = "subscription/google";
    public const string MANUAL_PEAKFLOW = "peakflow/manual";
  }
}
