namespace SelviTro
{
  /// <summary>Names of the types of encoding</summary>
  public sealed class TrackerEncoding
  {
    /// <summary>This row contains a decimal</summary>
    public const string DECIMAL = "decimal";
    /// <summary>This row contains data encoded as a json string</summary>
    public const string JSON = "json";
    /// <summary>This row contains data encoded as an image</summary>
    public const string IMAGE = "image";
    /// <summary>This row contains data encoded as an string</summary>
    public const string TEXT = "text";
    /// <summary>This row contains countable data</summary>
    public const string COUNTED = "Counted";
  }
}
