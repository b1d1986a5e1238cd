/*
 * Classifies values as Custom, Counted or Continuous, with Custom as default.
 */
namespace Miberio.Model.Entities
{
    public enum NumericTypes { Custom, Counted, Continuous };
}
