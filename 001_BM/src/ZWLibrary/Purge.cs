using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Removes unused definitions from the active drawing.
    /// </summary>
    public static class Purge
    {
        /// <summary>
        /// Erases block definitions that nothing references, pass after pass, because erasing
        /// one block can leave the blocks nested in it unreferenced. Layouts stay.
        /// </summary>
        public static void Blocks()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            try
            {
                using (doc.LockDocument())
                {
                    int erased;
                    do
                    {
                        erased = purgeOnce(doc.Database);
                    }
                    while (erased > 0);
                }
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        /// <summary>
        /// Returns how many definitions this pass erased.
        /// </summary>
        private static int purgeOnce(Database db)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var candidates = new ObjectIdCollection();
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    var block = tr.GetObject(id, OpenMode.ForRead, true) as BlockTableRecord;
                    if (block == null || block.IsErased || block.IsLayout)
                        continue;
                    candidates.Add(id);
                }
                // Purge keeps in the collection only what can be erased.
                db.Purge(candidates);
                foreach (ObjectId id in candidates)
                {
                    tr.GetObject(id, OpenMode.ForWrite).Erase();
                }
                tr.Commit();
                return candidates.Count;
            }
        }
    }
}
