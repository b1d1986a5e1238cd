namespace Miberio.Core.ViewModels
{
    using System;
    using System.Linq;

    /// <summary>
    /// Decodes pulse oximeter data in five-byte packets and passes each packet that carries a
    /// header to OnChunkReceived.
    /// </summary>
    public class BluetoothPulseOxReadingState : BluetoothPulseOxState
    {
        #region Methods

        #region Constructors

        public BluetoothPulseOxReadingState(
            BluetoothPulseOxViewModel model, string name)
            : base(model, name)
        {
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Override to handle one decoded packet. Returning false drops every later packet in the
        /// same buffer. This version always returns true.
        /// </summary>
        public virtual bool OnChunkReceived(
            int spo2_low_ind,
            int long_search_ind,
            int signal_level,
            int pulse_wave,
            int pulse,
            int spo2,
            int probe_error_ind,
            int pulse_ind)
        {
            return true;
        }

        public override void OnBluetoothDataReceived(Guid characteristic, Byte[] data)
        {
            var length = data.Length;

            // Trailing bytes that don't make a full packet are dropped. For example, 12 bytes give
            // packets at offsets 0 and 5, and bytes 10-11 are ignored. An empty array gives no
            // calls.
            for (var index = 0; length >= 5; length -= 5, index += 5)
            {
                var packet1 = Convert.ToInt32(data[index + 0]);
                var packet2 = Convert.ToInt32(data[index + 1]);
                var packet3 = Convert.ToInt32(data[index + 2]);
                var packet4 = Convert.ToInt32(data[index + 3]);
                var packet5 = Convert.ToInt32(data[index + 4]);

                // There is only one header packet in every 5 bytes, 
                // and that identifies a good data package.  
                // If there's no header packet, then ignore this data.
                if ((packet1 & 0x80) != 0)
                {
                    // Bit 5 of byte 1 is SPO2 Low. Data is too low when set.
                    var SPO2_LOW_IND = (packet1 & 0x20) != 0 ? 1 : 0;

                    // Bit 4 of byte 1 is Long Search.  There is no signal, too much light.
                    var LONG_SEARCH_IND = (packet1 & 0x10) != 0 ? 1 : 0;

                    // Bits 3-0 of byte 1 form the Signal Level value.
                    var SIGNAL_LEVEL = (Int32)((uint)packet1 & (uint)0x0F);

                    // Bits 6-0 of byte 2 and bits 3-0 of byte 3 form the pulse-wave value.
                    var PULSE_WAVE = (Int32)(((uint)packet2 & (uint)0x7F) | (((uint)packet3 & (uint)0x0F) << 7));


                    // PULSE bits 6-0 from byte 4 and bit 6 of byte 3.  Normal 60..100
                    var PULSE = (Int32)(((uint)packet4 & (uint)0x7F) | ((((uint)packet3 & (uint)0x40) != 0) ? (uint)0x80 : (uint)0));

                    // SPO2 bits 6-0 of byte 5.  Normal 99..100.
                    var SPO2 = (Int32)((uint)packet5 & (uint)0x7F);

                    // Bit 4 of byte 3 is the Probe & SpO2 Error Indicator.  This 
                    // indicator goes high when either the probe has become disconnected
                    // or the SpO2 sensor cannot detect a good pleth waveform.
                    var PROBE_ERROR_IND = (Int32)(((uint)packet3 & (uint)0x10) != 0 ? 1 : 0);

                    // Bit 5 of byte 3 is Pulse Search Indicator; reported as 1 when clear.
                    var PULSE_IND = (Int32)(((uint)packet3 & (uint)0x20) == 0 ? 1 : 0);

                    // Pulse can reach 255 because bit 6 of byte 3 adds 128. For example, byte 4 of
                    // 72 with that bit set gives 200. Pulse wave spans 0..2047.
                    if (!this.OnChunkReceived(SPO2_LOW_IND,
                                              LONG_SEARCH_IND,
                                              SIGNAL_LEVEL,
                                              PULSE_WAVE,
                                              PULSE,
                                              SPO2,
                                              PROBE_ERROR_IND,
                                              PULSE_IND))
                    {
                        return;
                    }
                }
            }
        }

        #endregion
    }
}
