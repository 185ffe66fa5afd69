using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Gathers ids, each once, and makes them the drawing's pick-first selection.
    /// </summary>
    public class SelectorByObjectIds : Selector
    {
        private readonly ObjectIdCollection _ids = new ObjectIdCollection();

        /// <summary>
        /// Ids already gathered are skipped, so adding the same group twice selects it once.
        /// </summary>
        public void Add(ObjectId[] ids)
        {
            if (ids == null)
                return;
            foreach (ObjectId id in ids)
            {
                if (!_ids.Contains(id))
                    _ids.Add(id);
            }
        }

        /// <summary>
        /// Nothing gathered leaves the current selection as it is.
        /// </summary>
        public void SetPickFirst()
        {
            SSGet.SetSelected(GetIds());
        }

        protected override ObjectIdCollection GetIds()
        {
            return _ids;
        }
    }
}
