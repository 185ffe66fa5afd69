/*
 * Holds one DataGridView column collection in a static field. Save stores the reference and Get
 * returns it; IsInitialized is false while the field is null or the collection is empty.
 */
using System.Windows.Forms;

namespace ZWToolbox
{
    class Groups_ColumnState_mem
    {
        static DataGridViewColumnCollection _columns;
        public static void Save(DataGridViewColumnCollection columns)
        {
            _columns = columns;
        }
        internal static bool IsInitialized()
        {
            if (_columns == null) return false;
            if (_columns.Count == 0) return false;
            return true;
        }
        internal static DataGridViewColumnCollection Get()
        {
            return _columns;
        }
    }
}
