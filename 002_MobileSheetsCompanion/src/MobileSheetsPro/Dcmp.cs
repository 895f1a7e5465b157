/*
 * Compares doubles with an inclusive tolerance of 10^-decimals, so close values count as equal;
 * the ordering checks all build on Eq.
 */
using System;

namespace MobileSheetsPro
{
    public static class Dcmp
    {
        public const int DefaultDecimals = 6;
        /// <summary>
        /// Cached 10^-6 so the default case skips Math.Pow on each call.
        /// </summary>
        private static double defaultResolution = Math.Pow(10, -DefaultDecimals);
        public static bool Eq(double val1, double val2, int decimals = DefaultDecimals)
        {
            // With decimals 3, 2.0 and 2.0005 are equal since 0.0005 <= 0.001.
            return decimals == DefaultDecimals ? Math.Abs(val1 - val2) <= defaultResolution : Math.Abs(val1 - val2) <= Math.Pow(10, -decimals);
        }

        public static bool Gt(double val1, double val2, int decimals = DefaultDecimals)
        {
            // Strict: 1.0000001 is not greater than 1.0 by default, because Eq treats them as
            // equal.
            return !Eq(val1, val2, decimals) && val1 > val2;
        }

        public static bool Lt(double val1, double val2, int decimals = DefaultDecimals)
        {
            return !Eq(val1, val2, decimals) && val1 < val2;
        }
        public static bool GtEq(double val1, double val2, int decimals = DefaultDecimals)
        {
            // True when strictly larger or within tolerance, so a value slightly below val2 still
            // passes.
            return val1 > val2 || Eq(val1, val2, decimals);
        }
        public static bool LtEq(double val1, double val2, int decimals = DefaultDecimals)
        {
            return val1 < val2 || Eq(val1, val2, decimals);
        }
    }
}
