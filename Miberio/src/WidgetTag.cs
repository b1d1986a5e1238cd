/*
 * Shared tag strings, each equal to its own field name, in three groups. They are static readonly
 * fields rather than constants, so they are read at run time instead of being copied into calling
 * code.
 */
using System;

namespace Miberio
{
    public static class WidgetTag
    {
        public static readonly String A8 = "A8";
        public static readonly String Not_A8 = "Not_A8";
        public static readonly String Asthma = "Asthma";

        public static readonly String Active = "Active";
        public static readonly String Parent = "Parent";
        public static readonly String Child = "Child";

        public static readonly String Simple = "Simple";
        public static readonly String Advanced = "Advanced";
        public static readonly String Expert = "Expert";
    }
}
