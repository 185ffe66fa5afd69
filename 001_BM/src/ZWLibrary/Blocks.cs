using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// The block definitions of the active drawing, by name.
    /// </summary>
    public static class Blocks
    {
        public static bool Has(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                bool has = table.Has(name);
                tr.Commit();
                return has;
            }
        }

        /// <summary>
        /// The definition with the name, opened for read in the caller's transaction; throws
        /// when there is none.
        /// </summary>
        public static BlockTableRecord ByName(string name, Transaction tr)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            return (BlockTableRecord)tr.GetObject(table[name], OpenMode.ForRead);
        }
    }
}
