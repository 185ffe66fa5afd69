/*
 * Creates a named group in the active drawing's group dictionary from a set of entity ids, and
 * reads a group back by its id. Create gets a free name from getEmptyName before storing the group
 * under it, then commits so the new group stays in the drawing.
 */
using System;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class GroupFactory
    {
        public static Group Create(ObjectIdCollection items)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var group = new Group();
                if (items.Count > 0)
                {
                    group.Append(items);
                }
                var gd = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                string sWorkName = getEmptyName(gd);
                group.Name = sWorkName;
                gd.SetAt(sWorkName, group);
                tr.AddNewlyCreatedDBObject(group, true);
                tr.Commit();
                return (group);
            }
        }
        public static Group Get(ObjectId groupId)
        {
            using (var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            return (Group)tr.GetObject(groupId,OpenMode.ForRead);
        }

        /// <summary>
        /// Starts at the dictionary's entry count and counts up to the first name not yet used;
        /// with 3 groups and "*A3" already taken, it returns "*A4".
        /// </summary>
        private static string getEmptyName(DBDictionary gd)
        {
            int pos = gd.Count;
            while (gd.Contains(@"*A" + pos.ToString()))
            {
                pos++;
            }
            return (@"*A" + pos.ToString());
        }
    }
}
