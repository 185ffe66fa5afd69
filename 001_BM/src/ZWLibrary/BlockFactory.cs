using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    /// <summary>
    /// Finds and makes block definitions.
    /// </summary>
    public static class BlockFactory
    {
        /// <summary>
        /// The definition the reference shows, opened for read in the caller's transaction.
        /// </summary>
        public static BlockTableRecord ByReference(ObjectId blockRefId, Transaction tr)
        {
            var reference = (BlockReference)tr.GetObject(blockRefId, OpenMode.ForRead);
            return (BlockTableRecord)tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
        }

        /// <summary>
        /// A new definition holding copies of the entities, with its base point at basePoint, so
        /// a reference inserted at basePoint shows them where the originals are. Returns its id;
        /// the originals stay.
        /// </summary>
        public static ObjectId Create(string name, ObjectIdCollection entities, Point3d basePoint, Transaction tr)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
            var definition = new BlockTableRecord();
            definition.Name = name;
            definition.Origin = basePoint;
            ObjectId id = table.Add(definition);
            tr.AddNewlyCreatedDBObject(definition, true);
            if (entities != null && entities.Count > 0)
            {
                db.DeepCloneObjects(entities, id, new IdMapping(), false);
            }
            return id;
        }
    }
}
