/*
 * A text run; the constructor sets only Text, leaving Position null until assigned.
 */
using System;

namespace NGraphics
{
    public class TextSpan
    {
        public Point? Position;
        public Font Font;
        public String Text;

        public TextSpan(string text)
        {
            Text = text;
        }
    }
}
