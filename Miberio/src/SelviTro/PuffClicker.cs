/*
 * PuffClicker specializes BuddyBand2LikeDevice for one numbered slot. It keeps desired settings,
 * working settings and last sync time as per-slot local parameters through PuffClickerProxy and
 * DataModel. The device's hardware ID and a timestamp in whole seconds since
 * BuddyBand2LikeDevice.origin become a source name and fixed-layout Guids for its events. Status
 * changes reach a weakly held delegate, tagged with the slot.
 */
using System;
using System.Text;

namespace SelviTro
{
    public class PuffClicker : BuddyBand2LikeDevice
    {
        private WeakReference<IPuffClickerDelegate> delegate_;
        string desired_settings_parm_name_;
        string working_settings_parm_name_;
        string sync_parm_name_;
        int slot_;

        /// <summary>
        /// Each per-slot parameter name comes from the slot, so devices in different slots never
        /// share settings. The machine is named "PuffClicker" plus the slot, for example
        /// "PuffClicker 2".
        /// </summary>
        public PuffClicker(DataModelBase model, IThread thread, ILogger logger, IBluetoothManager bt, int slot, IPuffClickerDelegate d, bool lockout) : base(model, thread, logger, bt, String.Format("PuffClicker {0}", slot), lockout)
        {
            slot_ = slot;
            desired_settings_parm_name_ = LocalParameterName.PUFF_DESIRED_SETTINGS(slot_);
            working_settings_parm_name_ = LocalParameterName.PUFF_WORKING_SETTINGS(slot_);
            sync_parm_name_ = LocalParameterName.PUFF_SYNC(slot_);
            delegate_ = new WeakReference<IPuffClickerDelegate>(d);
        }

        /// <summary>
        /// Writes go to the working-settings parameter, while GetCurrentSettings and
        /// ClearCurrentDevice use the desired-settings parameter.
        /// </summary>
        public override void SetWorkingSettings(BuddyBand2Settings settings)
        {
            PuffClickerProxy.setWorkingSettings(DataModel, working_settings_parm_name_, settings);
        }
        public override BuddyBand2Settings GetCurrentSettings()
        {
            return PuffClickerProxy.getSettings(DataModel, desired_settings_parm_name_);
        }

        public override void ClearCurrentDevice()
        {
            PuffClickerProxy.clearSettings(DataModel, desired_settings_parm_name_);
        }

        public override void StatusChanged()
        {
            IPuffClickerDelegate d;

            // The slot is passed so one delegate can serve several clickers.
            if (delegate_.TryGetTarget(out d) == true && d != null)
                d.PuffClickerStatusChanged(slot_);
        }

		public override string CalculateSourceName()
		{
            // Without a hardware ID a fixed generic name is returned. Otherwise the first six ID
            // bytes are appended as twelve uppercase hex digits; for example, 01 02 0A 0B 0C 0D
            // gives "puffclicker/puffclicker1/01020A0B0C0D".
            byte[] hardware_bytes = GetHardwareID();
            if (hardware_bytes == null)
                return "PUFFClicker";
            
			var sb = new StringBuilder();
            sb.Append("puffclicker/puffclicker1");
			sb.Append('/');
			for (var i = 0; i < 6; i++)
				sb.AppendFormat("{0:X2}", (int)hardware_bytes[i]);
			return sb.ToString();
		}

        public override void Reset()
        {
            base.Reset();
        }

        public override Guid GetStepsGuid(DateTime timestamp)
        {
            byte[] hardware_bytes = GetHardwareID();
            if (hardware_bytes == null)
                return Guid.Empty;

            // The timestamp is converted to UTC first, and fractions of a second are dropped by
            // Math.Floor.
            TimeSpan diff = timestamp.ToUniversalTime() - BuddyBand2LikeDevice.origin;
            uint timestampu = (uint)Math.Floor(diff.TotalSeconds);

            // Byte layout: ID bytes 0–3, four fixed bytes, two 0xAA kind bytes, the seconds value
            // little-endian, then ID bytes 4–5. For example, 258 seconds becomes 02 01 00 00. The
            // same device and the same whole second always give the same Guid.
            return new Guid(new byte[]{ hardware_bytes[0], hardware_bytes[1], hardware_bytes[2], hardware_bytes[3],
                                        0xAD, 0xDE, 0xEF, 0xBE, 
                                        0xAA, 0xAA, (byte)((timestampu >> 0) & 0xFF), (byte)((timestampu >> 8) & 0xFF), (byte)((timestampu >> 16) & 0xFF), (byte)((timestampu >> 24) & 0xFF),
                                        hardware_bytes[4], hardware_bytes[5] });
        }
        public override Guid GetSleepGuid(DateTime timestamp)
        {
            // No sleep Guid is produced, matching IsSleepEnabled returning false.
            return Guid.Empty;
        }

        public override Guid GetCustomEventGuid(DateTime timestamp, int subsecond)
        {
            byte[] hardware_bytes = GetHardwareID();
            if (hardware_bytes == null)
                return Guid.Empty;

            TimeSpan diff = timestamp.ToUniversalTime() - BuddyBand2LikeDevice.origin;
            uint timestampu = (uint)Math.Floor(diff.TotalSeconds);
            // The cap keeps subsecond in the low nibble of byte 9. For example, 3 becomes 0xF3,
            // and anything above 15 becomes 0xFF.
            if (subsecond > 15)
                subsecond = 15;

            // Same layout as the steps Guid, except bytes 8–9 are 0xFF and 0xF plus subsecond
            // instead of 0xAA 0xAA. This keeps custom events apart from steps for the same second.
            return new Guid(new byte[]{ hardware_bytes[0], hardware_bytes[1], hardware_bytes[2], hardware_bytes[3],
                                        0xAD, 0xDE, 0xEF, 0xBE, 
                                        0xFF, (byte)(0xF0 | subsecond), (byte)((timestampu >> 0) & 0xFF), (byte)((timestampu >> 8) & 0xFF), (byte)((timestampu >> 16) & 0xFF), (byte)((timestampu >> 24) & 0xFF),
                                        hardware_bytes[4], hardware_bytes[5] });
        }
        
        public override Guid GetHardwareEventGuid(DateTime timestamp, int subsecond)
        {
            byte[] hardware_bytes = GetHardwareID();
            if (hardware_bytes == null)
                return Guid.Empty;

            TimeSpan diff = timestamp.ToUniversalTime() - BuddyBand2LikeDevice.origin;
            uint timestampu = (uint)Math.Floor(diff.TotalSeconds);
            if (subsecond > 15)
                subsecond = 15;

            // Hardware events use 0xEE and 0xE plus subsecond in bytes 8–9, distinct from both the
            // custom and the steps markers.
            return new Guid(new byte[]{ hardware_bytes[0], hardware_bytes[1], hardware_bytes[2], hardware_bytes[3],
                                        0xAD, 0xDE, 0xEF, 0xBE, 
                                        0xEE, (byte)(0xE0 | subsecond), (byte)((timestampu >> 0) & 0xFF), (byte)((timestampu >> 8) & 0xFF), (byte)((timestampu >> 16) & 0xFF), (byte)((timestampu >> 24) & 0xFF),
                                        hardware_bytes[4], hardware_bytes[5] });
        }

        public override bool IsSleepEnabled()
        {
            return false;
        }

        public override bool IsStepsEnabled()
        {
            // Steps follow the device's current settings, while sleep is always off.
            return Settings.StepsEnabled;
        }

        public override void SetLastSyncTime(DateTime timestamp)
        {
            // The time is stored as an ISO string under this slot's sync parameter.
            DataModel.SetLocalParameter(sync_parm_name_, timestamp.toIsoString(), -1L, null);
        }
    }
}
