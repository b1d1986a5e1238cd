/*
 * Adapts the BuddyBand2LikeDevice base to the BuddyBand2 model. Reading, working-settings writes
 * and clearing go to BuddyBand2Proxy against the shared DataModel, and status changes are relayed
 * to a weakly held delegate. Records are keyed by deterministic GUIDs built from UserId and whole
 * seconds since origin. The steps, sleep and custom-event GUIDs share one layout and differ only
 * in bytes 8 and 9, so the same user and second give a distinct ID per record type. Sleep and
 * steps are always reported enabled, hardware events get Guid.Empty, and sync times are ignored.
 */
using System;
using System.Text;
using SelviTro;

namespace SelviTro
{
    public class BuddyBand2 : BuddyBand2LikeDevice
    {
        /// <summary>
        /// Held weakly so this device does not keep its delegate alive; StatusChanged skips the
        /// notification once it has been collected.
        /// </summary>
        private WeakReference<IBuddyBand2Delegate> delegate_;

        public BuddyBand2(DataModelBase model, IThread thread, ILogger logger, IBluetoothManager bt, IBuddyBand2Delegate d, bool lockout) : base(model, thread, logger, bt, "BuddyBand2", lockout)
        {
            this.delegate_ = new WeakReference<IBuddyBand2Delegate>(d);

        }

        override public BuddyBand2Settings GetCurrentSettings() {
            return BuddyBand2Proxy.getSettings(this.DataModel);
        }
        override public void SetWorkingSettings(BuddyBand2Settings settings) {
            BuddyBand2Proxy.setWorkingSettings(this.DataModel, settings);
        }

        override public void ClearCurrentDevice() {
            BuddyBand2Proxy.clearSettings(this.DataModel);
        }

        override public void StatusChanged()
        {
            IBuddyBand2Delegate d;
            if (this.delegate_.TryGetTarget(out d) && d != null)
            {
                d.BuddyBand2StatusChanged();
            }
        }

        override public String CalculateSourceName() {
            // Without a hardware ID the bare model name is used; otherwise the first six ID bytes
            // are appended as uppercase hex, e.g. 00 1A 7D gives "001A7D…".
            var id = GetHardwareID();
            if (id == null) {
                return "BuddyBand2";
            }

            var source = new StringBuilder();
            source.Append("pedometer/buddyband2");
            source.Append('/');
            // Reads id[0] through id[5], so an ID must hold at least six entries.
            for (int i = 0; i < 6; i++) {
                source.AppendFormat("{0:X2}", id[i]);
            }
            return source.ToString();
        }

        override public Guid GetStepsGuid(DateTime timestamp) {
            // Whole seconds since origin, floored and cast to uint; e.g. 90.7 s gives 90, written
            // below as 5A 00 00 00, least significant byte first.
            var time = timestamp.ToUniversalTime() - origin;
            uint gameTime = (uint)Math.Floor(time.TotalSeconds);
            uint userId = (uint)UserId;

            // UserId fills bytes 0-3 most significant first and gameTime fills bytes 10-13 least
            // significant first; bytes 8-9 (BB BB) mark a steps record.
            return new Guid(new byte[16] {
                                    (byte)((userId >> 24) & 0xFF),
                                    (byte)((userId >> 16) & 0xFF),
                                    (byte)((userId >> 8) & 0xFF),
                                    (byte)((userId >> 0) & 0xFF),
                                    0xad, 0xde, 0xef, 0xbe, 0xbb, 0xbb,
                                    (byte)((gameTime >> 0) & 0xFF),
                                    (byte)((gameTime >> 8) & 0xFF),
                                    (byte)((gameTime >> 16) & 0xFF),
                                    (byte)((gameTime >> 24) & 0xFF),
                                    0, 0
                                });
        }

        override public Guid GetSleepGuid(DateTime timestamp) {
            var time = timestamp.ToUniversalTime() - origin;
            uint gameTime = (uint)Math.Floor(time.TotalSeconds);
            uint userId = (uint)UserId;

            // Same layout as the steps GUID with bytes 8-9 set to CC CC, so a steps and a sleep
            // record for the same user and second never collide.
            return new Guid(new byte[16] {
                                    (byte)((userId >> 24) & 0xFF),
                                    (byte)((userId >> 16) & 0xFF),
                                    (byte)((userId >> 8) & 0xFF),
                                    (byte)((userId >> 0) & 0xFF),
                                    0xad, 0xde, 0xef, 0xbe, 0xcc, 0xcc,
                                    (byte)((gameTime >> 0) & 0xFF),
                                    (byte)((gameTime >> 8) & 0xFF),
                                    (byte)((gameTime >> 16) & 0xFF),
                                    (byte)((gameTime >> 24) & 0xFF),
                                    0, 0
                                });
        }

        override public Guid GetCustomEventGuid(DateTime timestamp, int subsecond) {
            var time = timestamp.ToUniversalTime() - origin;
            uint gameTime = (uint)Math.Floor(time.TotalSeconds);
            uint userId = (uint)UserId;
            // Clamped so it fits the low four bits OR-ed into byte 9; e.g. 3 gives D3 and 20 gives
            // DF.
            if (subsecond > 15) {
                subsecond = 15;
            }

            return new Guid(new byte[16] {
                                    (byte)((userId >> 24) & 0xFF),
                                    (byte)((userId >> 16) & 0xFF),
                                    (byte)((userId >> 8) & 0xFF),
                                    (byte)((userId >> 0) & 0xFF),
                                    0xad, 0xde, 0xef, 0xbe,
                                    0xdd, (byte)((0xd0 | subsecond)),
                                    (byte)((gameTime >> 0) & 0xFF),
                                    (byte)((gameTime >> 8) & 0xFF),
                                    (byte)((gameTime >> 16) & 0xFF),
                                    (byte)((gameTime >> 24) & 0xFF),
                                    0, 0
                                });
        }

        override public Guid GetHardwareEventGuid(DateTime timestamp, int subsecond) {
            return Guid.Empty;
        }

        override public bool IsSleepEnabled()
        {
            return true;
        }

        override public bool IsStepsEnabled()
        {
            return true;
        }

        /// <summary>
        /// This device keeps no sync time, so the call has no effect.
        /// </summary>
        override public void SetLastSyncTime(System.DateTime timestamp) {
            return;
        }
    }
}
