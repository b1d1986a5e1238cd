using System;

namespace SelviTro
{
    /// <summary>
    /// The settings of one paired band or clicker, stored as a JSON object parameter: which device
    /// it is, and its alarms, sleep hours, inactivity, double-tap and notification options. Masks
    /// hold one bit per weekday (bit 0 Monday).
    /// </summary>
    public class BuddyBand2Settings
    {
        public Guid BluetoothID { get; set; }
        public byte[] HardwareID { get; set; }
        public FirmwareDeviceType DeviceType { get; set; }
        public string Description { get; set; }
        public int CustomTrackerId { get; set; }
        public bool StepsEnabled { get; set; }

        public bool Alarm1Enable { get; set; }
        public TimeSpan Alarm1Time { get; set; }
        public int Alarm1Mask { get; set; }
        public bool Alarm2Enable { get; set; }
        public TimeSpan Alarm2Time { get; set; }
        public int Alarm2Mask { get; set; }
        public bool Alarm3Enable { get; set; }
        public TimeSpan Alarm3Time { get; set; }
        public int Alarm3Mask { get; set; }

        public bool SleepEnable { get; set; }
        public TimeSpan SleepOnTime { get; set; }
        public TimeSpan SleepOffTime { get; set; }

        public bool InactivityEnable { get; set; }
        public int InactivityThreshold { get; set; }

        public int DblTapMaxTap1Time { get; set; }
        public int DblTapMaxDelayTime { get; set; }

        public bool NotificationEnable { get; set; }
        public int NotificationMask { get; set; }
    }
}
