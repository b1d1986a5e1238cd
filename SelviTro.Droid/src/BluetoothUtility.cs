using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Bluetooth.LE;
using Android.OS;
using Java.Util;

namespace SelviTro.Droid
{
    internal static class BluetoothUtility
    {
        /// <summary>
        /// Inverse of DeviceAddress2Guid: the six address bytes sit at guid bytes 10..15, in the
        /// same order.
        /// </summary>
        public static byte[] Guid2DeviceAddress(Guid guid)
        {
            var guid_bytes = guid.ToByteArray();
            byte[] address = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                address[i] = guid_bytes[i + 10];
            }
            return address;
        }

        /// <summary>
        /// Expects six colon-separated hex octets such as "AA:BB:CC:DD:EE:FF"; any other count
        /// gives Guid.Empty, and a non-hex octet makes Convert.ToByte throw.
        /// </summary>
        public static Guid DeviceAddress2Guid(string address)
        {

            var mac_bytes = address.Split(':');
            var count = mac_bytes.Count();
            byte[] guid = new byte[16];
            if (count != 6)
            {
                return Guid.Empty;
            }

            for (int i = 0; i < 16; i++)
            {
                guid[i] = 0;
            }

            for (int i = 0; i < 6; i++)
            {
                // Octets fill bytes 10..15, which Guid.ToByteArray returns unswapped, so the
                // address reads in order at the end of the Guid string.
                guid[i + 10] = Convert.ToByte(mac_bytes[i], 16);
            }

            return new Guid(guid);

        }

        /// <summary>
        /// Decode Service UUID's from advertisement records according to:
        /// https://www.novelbits.io/bluetooth-gap-advertisements/
        /// </summary>
        public static Guid[] DecodeAdvertisementGuids(byte[] scanRecord)
        {

            // Advertisement packet consists of a sequence of records.
            //In each record, the first byte identifies the record type.

            var guids = new List<Guid>();
            var p = 0;
            // Stops two bytes before the end so that both the length and the type byte of a record
            // can be read.
            while (p < scanRecord.Length - 2)
            {
                // Each record version in the advertisement packet is preceded by a length field that tells a Bluetooth device how many bytes to read for each record.
                var lengthField = scanRecord[p++];
                // A zero length marks the zero padding after the last record, so parsing ends
                // there.
                if (lengthField == 0)
                {
                    break; // technically wrong but fine
                }

                var rectype = scanRecord[p++];
                switch (rectype)
                {

                    /// 0x02 – Partial list of 16 bit service UUIDs
                    ///< tr><td style = "text-align:center" > <b>Fields </b>< /td><td style = "text-align:left" > 16 bit service UUIDs</td>< /tr>
                    //<tr><td style = "text-align:center" > Size </td><td style = "text-align:left" > Depends on How many 16 bit UUIDs are required</td>< /tr>
                    //< tr >< td style = "text-align:center" >< b > Notes </ b ></ td >< td style = "text-align:left" > The 16 - bit UUIDs will be recognized by the link layer to be those starting with 0000xxxx - 0000 - 1000 - 8000 - 00805F9B34FB.
                    //The 32 - bit UUIDs will be recognized by the link layer to be those starting with xxxxxxxx - 0000 - 1000 - 8000 - 00805F9B34FB.</ td >< /tr>
                    case 0x02:
                    // The length field counts the type byte, so lengthField - 1 bytes of UUIDs
                    // follow; the loop stops when fewer than two bytes remain.
                    case 0x03:
                        // 16 bit UUID List for Services
                        while (lengthField > 1)
                        {
                            try
                            {
                                // This needs to be big endian
                                uint uuid16 = scanRecord[p + 1];
                                uuid16 <<= 8;
                                // UUIDs are sent little endian: bytes 0x0D 0x18 give 0x180D,
                                // formatted as "180D".
                                uuid16 |= scanRecord[p];

                                var guid = BluetoothExtensions.AsGuid($"{uuid16:X4}");

                                guids.Add(guid);
                            }
                            catch (Exception)
                            { }
                            finally
                            {
                                // Runs in finally so that a bad UUID or a read past the end still
                                // advances and the loop ends.
                                lengthField -= 2;
                                p += 2;
                            }
                        }
                        break;

                    case 0x06:
                    case 0x07:
                        // 128 bit UUID List for Services
                        while (lengthField >= 16)
                        {
                            try
                            {
                                // This needs to be big endian
                                var low = BitConverter.ToInt64(scanRecord, p);
                                // BitConverter reads little endian, so the last 8 bytes sent are
                                // the high half of the UUID.
                                var hi = BitConverter.ToInt64(scanRecord, p + 8);

                                Java.Util.UUID uuid = new Java.Util.UUID(hi, low);

                                guids.Add(BluetoothExtensions.AsGuid(uuid.ToString()));
                            }
                            catch (Exception)
                            { }
                            finally
                            {
                                p += 16;
                                // Still decrements on failure, so a truncated record can't loop
                                // forever.
                                lengthField -= 16;
                            }
                        }

                        break;

                    default:
                        //  The other record types are specified here. The Bluetooth Core Specification details the different GAP data types that can be used in the advertisement.
                        //  https://www.bluetooth.com/specifications/assigned-numbers/generic-access-profile/
                        p += lengthField - 1;
                        break;
                }
            }
            return guids.ToArray();
        }

        /// <summary>
        /// Returns the payload of the first manufacturer-specific (0xFF) record, or an empty array
        /// when none is found.
        /// </summary>
        public static byte[] DecodeAdvertisementData(byte[] scanRecord)
        {

            // Advertisement packet consists of a sequence of records.
            //In each record, the first byte identifies the record type.
            var p = 0;
            while (p < scanRecord.Length - 2)
            {
                // Each record version in the advertisement packet is preceded by a length field that tells a Bluetooth device how many bytes to read for each record.
                var lengthField = scanRecord[p++];
                if (lengthField == 0)
                {
                    break; // technically wrong but fine
                }

                var rectype = scanRecord[p++];
                // Stops on a record claiming more bytes than remain, so Array.Copy can't read past
                // the buffer.
                if (lengthField - 1 > scanRecord.Length - p)
                {
                    break;
                }
                if (rectype == 0xff)
                {
                    byte[] manufacturer_data = new byte[lengthField - 1];
                    Array.Copy(scanRecord, p, manufacturer_data, 0, lengthField - 1);
                    p += lengthField - 1;
                    return manufacturer_data;
                }
                else
                {
                    p += lengthField - 1;
                }
            }
            return new byte[0];
        }
    }
}
