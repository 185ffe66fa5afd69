/*
 * Read-only number display settings, decimal precision and separator, whose protected fields a
 * subclass such as the default settings fills in.
 */
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Windows;

namespace BM
{
    public class BM_Settings
    {
        protected int _decprecision;

        protected string _decseparator;

        public int DecimalPrecision { get { return _decprecision; }}

        public string DecimalSeparator { get { return _decseparator; }}
    }
}
