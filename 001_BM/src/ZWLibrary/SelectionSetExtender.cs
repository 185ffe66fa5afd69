/*
 * Combines the ids of two selection sets into a new ObjectIdCollection and leaves both sets
 * unchanged.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
    public static class SelectionSetExtender
    {
        /// <summary>
        /// Appends every id of that after those of val, with no check for repeats; an empty that
        /// yields a copy of val.
        /// </summary>
        public static ObjectIdCollection Add(this SelectionSet val, SelectionSet that)
        {
            if (that.Count == 0)
                return new ObjectIdCollection(val.GetObjectIds());
            var collection = new ObjectIdCollection(val.GetObjectIds());
            foreach (ObjectId item in that.GetObjectIds())
            {
                collection.Add(item);
            }
            return collection;
        }
        public static ObjectIdCollection Remove(this SelectionSet val, SelectionSet that)
        {
            if (that.Count == 0)
                return new ObjectIdCollection(val.GetObjectIds());
            var collection = new ObjectIdCollection(val.GetObjectIds());
            foreach (ObjectId item in that.GetObjectIds())
            {
                // Ids of that which are not in val are skipped.
                if(collection.Contains(item))
                    collection.Remove(item);
            }
            return collection;
        }
    }
}
