using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Reads and writes an object's extended data under one application name.
    /// </summary>
    public static class XData
    {
        /// <summary>
        /// The object's data for the application, its first item being the application name
        /// (1001), or null when the object has none.
        /// </summary>
        public static ResultBuffer Get(ObjectId id, string regAppName)
        {
            if (!id.IsValid)
                return null;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var obj = tr.GetObject(id, OpenMode.ForRead);
                var data = obj.GetXDataForApplication(regAppName);
                tr.Commit();
                return data;
            }
        }

        /// <summary>
        /// Replaces the object's data for the application, registering the application name first
        /// when the drawing lacks it. The data starts with the application name (1001), as Get
        /// returns it.
        /// </summary>
        public static void Save(ObjectId id, ResultBuffer data, string regAppName)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    register(doc.Database, regAppName, tr);
                    var obj = tr.GetObject(id, OpenMode.ForWrite);
                    obj.XData = data;
                    tr.Commit();
                }
            }
        }

        private static void register(Database db, string regAppName, Transaction tr)
        {
            var table = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            if (table.Has(regAppName))
                return;
            table.UpgradeOpen();
            var record = new RegAppTableRecord();
            record.Name = regAppName;
            table.Add(record);
            tr.AddNewlyCreatedDBObject(record, true);
        }
    }
}
