namespace Miberio
{
    /// <summary>
    /// Which way a view enters when pushed or replaced; None is kept last so the other members keep
    /// their values.
    /// </summary>
    public enum Direction
    {
        RightToLeft,
        LeftToRight,
        BottomToTop,
        TopToBottom,
        None,
        // Names the app code uses for the same movements.
        Forward = RightToLeft,
        Left = RightToLeft,
        LEFT = RightToLeft,
        HORIZONTAL = RightToLeft,
        LEFT_RIGHT = LeftToRight,
        Up = BottomToTop,
        vertical = BottomToTop,
        TopMenu = TopToBottom
    }
}
