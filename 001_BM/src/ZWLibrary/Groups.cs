/*
 * Queries the active drawing's group dictionary: which groups hold a given item or any of a set of
 * items, and how many groups exist. Each query opens the dictionary read-only in its own
 * transaction. The two item lookups ask GroupExpander.Has of every group in turn. Those lookups
 * catch errors, print them through ZWPrinter and return null rather than throwing.
 */
using System;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class Groups
    {
        /// <summary>
        /// Returns the ids of every group for which GroupExpander.Has reports the id, an empty
        /// collection when none do, or null after an error.
        /// </summary>
        public static ObjectIdCollection GetByItem(ObjectId id)
        {
            var collection = new ObjectIdCollection();
            try
            {
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var groupdictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);               
                    foreach (DBDictionaryEntry entry in groupdictionary)
                    {
                        var groupId = entry.Value;
                        var group = (Group)tr.GetObject(groupId, OpenMode.ForRead);
                        if (GroupExpander.Has(group, id))
                            collection.Add(groupId);
                    }
                    // The commit ends a transaction that only read; nothing in the drawing has
                    // changed.
                    tr.Commit();
                    return (collection);
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return null;
        }
        /// <summary>
        /// Returns the ids of the groups holding at least one of the items, each once; empty when
        /// none do or there are no items, null after an error.
        /// </summary>
        public static ObjectIdCollection GetByItems(ObjectIdCollection items)
        {
            var collection = new ObjectIdCollection();
            // Null or empty input returns before the database is touched, so it gives an empty
            // collection, never null.
            if (items == null || items.Count == 0)
                return collection;
            try
            {
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var groupdictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in groupdictionary)
                    {
                        var group = (Group)tr.GetObject(entry.Value, OpenMode.ForRead);
                        foreach (ObjectId id in items)
                        {
                            if (GroupExpander.Has(group, id))
                            {
                                collection.Add(entry.Value);
                                // Stopping at the first match keeps each group id in the result
                                // once, even when the group holds several of the items.
                                break;
                            }
                        }
                    }
                    tr.Commit();
                    return (collection);
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return null;
        }
        /// <summary>
        /// Returns the number of groups in the active drawing.
        /// </summary>
        public static int Count()
        {
            // Unlike the two lookups, this has no catch, so an error reaches the caller.
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var groupdictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                int count = groupdictionary.Count;
                tr.Commit();
                return count;
            }
        }
    }
}
