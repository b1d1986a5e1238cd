namespace SelviTro
{
  /// <summary>This class contains a set of constant values used in the modelling</summary>
  public sealed class ModelConstants
  {
    /// <summary>The molar mass of glucose (g/mol)</summary>
    public const double MOLAR_MASS_GLUCOSE = 180.1558;
    /// <summary>The molar mass of betaketone (g/mol)</summary>
    public const double MOLAR_MASS_BETAKETONE = 104.11;
  }
}
