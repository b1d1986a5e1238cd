namespace Miberio.Controls
{
    /// <summary>
    /// Values of CustomMapControl.MapType, in the order the map renderer reads them.
    /// </summary>
    public static class MapType
    {
        public const int Normal = 1;
        public const int Satellite = 2;
        public const int Hybrid = 3;
        public const int Terrain = 4;
    }
}
