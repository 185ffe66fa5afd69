using System;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class Groups
    {
        /// <summary>
        /// Returns the ids of every group that contains the given entity; empty when none do, null
        /// after an error.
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
                        // A group can hold the entity as well as others, so every dictionary entry
                        // is checked rather than stopping at the first match.
                        if (GroupExpander.Has(group, id))
                            collection.Add(groupId);
                    }
                    tr.Commit();
                    return (collection);
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            // Reached only when an exception was caught and printed.
            return null;
        }
    }
}
