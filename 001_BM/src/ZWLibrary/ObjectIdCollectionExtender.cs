using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// ObjectIdCollection helpers the host API lacks.
    /// </summary>
    public static class ObjectIdCollectionExtender
    {
        /// <summary>
        /// Appends every id of source, duplicates included; a null source adds nothing.
        /// </summary>
        public static void Add(this ObjectIdCollection target, ObjectIdCollection source)
        {
            if (source == null)
                return;
            // Copied first, so adding a collection to itself doubles it once.
            var ids = new List<ObjectId>();
            foreach (ObjectId id in source)
            {
                ids.Add(id);
            }
            foreach (ObjectId id in ids)
            {
                target.Add(id);
            }
        }
    }
}
