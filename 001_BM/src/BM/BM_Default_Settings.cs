/*
 * Default number display settings: three decimal places, and the decimal separator of the
 * installed UI culture rather than the current thread culture.
 */
using System.Globalization;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Windows;

namespace BM
{
    class BM_Default_Settings : BM_Settings
    {
        public BM_Default_Settings()
        {
            var installedCultureNumberFormat = CultureInfo.InstalledUICulture.NumberFormat;

            _decprecision = 3;
            _decseparator = installedCultureNumberFormat.NumberDecimalSeparator;
        }
    }
}
