using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Erases a set of objects in the caller's transaction.
    /// </summary>
    public class Erasor
    {
        private readonly ObjectIdCollection _ids;

        public Erasor(ObjectIdCollection ids)
        {
            _ids = ids;
        }

        /// <summary>
        /// Null ids and objects already erased are skipped.
        /// </summary>
        public void Run(Transaction tr)
        {
            if (_ids == null)
                return;
            foreach (ObjectId id in _ids)
            {
                if (!id.IsValid)
                    continue;
                var obj = tr.GetObject(id, OpenMode.ForRead, true);
                if (obj.IsErased)
                    continue;
                if (!obj.IsWriteEnabled)
                    obj.UpgradeOpen();
                obj.Erase();
            }
        }
    }
}
