/*
 * Holds the band's service and characteristic GUIDs. Pairing writes commands to write_char and
 * reads replies from read_char.
 */
using System;
using static SelviTro.BluetoothExtensions;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    public class BuddyBand2UUIDs
    {
        public BuddyBand2UUIDs() {}
        public static Guid buddy_svc = "0000FFE0-494C-4F47-4943-544543480000".AsGuid();
        public static Guid read_char = "0000FFE2-494C-4F47-4943-544543480000".AsGuid();
        public static Guid write_char = "0000FFE1-494C-4F47-4943-544543480000".AsGuid();

        /// <summary>
        /// Groups the read and write characteristics under the one band service.
        /// </summary>
        public static ServiceDescriptor svc1 = new ServiceDescriptor()
        {
            Service = buddy_svc,
            Characteristics = new Guid[] { 
                read_char, 
                write_char, 
            }
        };
    }
}
