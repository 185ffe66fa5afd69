using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    /// <summary>
    /// A set of entities of the active drawing; null stands for no entities.
    /// </summary>
    public class Entities
    {
        private readonly ObjectIdCollection _ids;

        public Entities(ObjectIdCollection ids)
        {
            _ids = ids ?? new ObjectIdCollection();
        }

        /// <summary>
        /// Erases them in a transaction of its own; ids already erased are skipped.
        /// </summary>
        public void Erase()
        {
            if (_ids.Count == 0)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    new Erasor(_ids).Run(tr);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Applies the matrix to every entity, opened for write in the caller's transaction.
        /// </summary>
        public void TransformBy(Matrix3d transform, Transaction tr)
        {
            foreach (ObjectId id in _ids)
            {
                var entity = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                if (entity != null)
                    entity.TransformBy(transform);
            }
        }

        /// <summary>
        /// The ids whose objects are exactly of the named class, e.g. the name of
        /// RXObject.GetClass(typeof(BlockReference)) keeps block references but not tables.
        /// </summary>
        public ObjectIdCollection Filter(string rxClassName)
        {
            var result = new ObjectIdCollection();
            if (_ids.Count == 0)
                return result;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in _ids)
                {
                    if (!id.IsValid)
                        continue;
                    var obj = tr.GetObject(id, OpenMode.ForRead, true);
                    if (obj.IsErased)
                        continue;
                    if (RXObject.GetClass(obj.GetType()).Name == rxClassName)
                        result.Add(id);
                }
                tr.Commit();
            }
            return result;
        }
    }
}
