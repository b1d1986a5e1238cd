/*
 * Pairs a Bluetooth service id with the characteristic ids to use.
 */
using System;
namespace Miberio.Interfaces
{
    public class ServiceDescriptor
    {
        public Guid Service;
        public Guid[] Characteristics;
    }
}
