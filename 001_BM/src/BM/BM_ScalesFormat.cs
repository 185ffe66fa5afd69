/*
 * Formats scale values as invariant-culture numbers with the "N" pattern. Doubles are formatted
 * directly and strings after parsing; other values use ToString, and null gives an empty string.
 * GetFormat supplies the NumberFormatInfo and ignores the requested type.
 */
using System;
using System.Globalization;
using ZWLibrary;

namespace BM
{
    class BM_ScalesFormat : IFormatProvider
    {

        public static string Format(object value)
        {
            if (value == null) return ""; 
            var format  =  new BM_ScalesFormat();
            var culture = (NumberFormatInfo)format.GetFormat(typeof(double));

            // The check matches the exact type, so a float or int falls through to plain ToString.
            if (value.GetType() == typeof(double))
            {
                double dValue = (double)value;
                // E.g. 1234.5 gives "1,234.50": group separators and two decimals.
                return dValue.ToString("N", culture);
            }

            if (value.GetType() == typeof(string))
            {
                double dValue;
                try
                {
                    // E.g. "2.5" gives "2.50". Text that fails to parse is printed with its error
                    // and returned unchanged.
                    dValue = double.Parse(value.ToString(), culture);
                    return dValue.ToString("N", culture);
                }
                catch (Exception e)
                {
                    ZWPrinter.Print(e);
                    ZWPrinter.Print(value.ToString());
                    return value.ToString();
                }
            }



            return value.ToString();
        }

        public object GetFormat(Type formatType)
        {
            var culture = CultureInfo.InvariantCulture;
            try
            {
                // A clone is returned so callers can change it without altering the shared
                // invariant format.
                return (NumberFormatInfo)culture.NumberFormat.Clone();
            }
            catch (Exception e)
            {
                ZWPrinter.Print(e);
            }
            return culture.NumberFormat;
        }
    }//end class
}
