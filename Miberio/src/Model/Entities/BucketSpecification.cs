/*
 * Describes one bucket size: a unit type and how many of those units it spans.
 */
using Miberio.Model.Enums;

namespace Miberio.Model.Entities
{
    public class BucketSpecification
    {
        public BucketSpecification()
        {
        }

        public BucketType BucketType { get; set; }
        public int BucketSize { get; set; }
    }
}
