using System.Globalization;

namespace ZWLibrary
{
    /// <summary>
    /// Number formatting as the CAD's rtos does it in decimal mode.
    /// </summary>
    public static class DoubleExtender
    {
        /// <summary>
        /// The number with exactly precision decimals and the given separator, e.g. 1.5 with ","
        /// and 2 gives "1,50".
        /// </summary>
        public static string Rtos(this double value, string decimalSeparator, int precision)
        {
            if (precision < 0)
                precision = 0;
            var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            format.NumberDecimalSeparator = string.IsNullOrEmpty(decimalSeparator) ? "." : decimalSeparator;
            return value.ToString("F" + precision.ToString(CultureInfo.InvariantCulture), format);
        }
    }
}
