/*
 * Gives the graphics code a single static hook for reporting exceptions.
 */
namespace NGraphics
{
    using System;

    static class Log
    {
        public static void Error(Exception ex)
        {

        }
    }
}
