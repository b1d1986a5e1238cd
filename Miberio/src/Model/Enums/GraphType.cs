namespace Miberio.Model.Enums
{
    /// <summary>
    /// How data should be displayed over time
    /// </summary>
    public enum GraphType { NotSet, Line, Bar, Sleep };
}
