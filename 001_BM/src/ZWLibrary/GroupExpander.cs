using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Changes groups. The groups handed in usually come from GroupFactory.Get, whose transaction
    /// is already over, so each change opens the group again by its id in a transaction of its own.
    /// </summary>
    public static class GroupExpander
    {
        /// <summary>
        /// The group holds the entity.
        /// </summary>
        public static bool Has(Group group, ObjectId id)
        {
            if (group == null)
                return false;
            foreach (ObjectId member in group.GetAllEntityIds())
            {
                if (member.Equals(id))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A non-empty text that the host accepts as a symbol name, e.g. "Doors" but not "A*B".
        /// </summary>
        public static bool NameIsValid(object name)
        {
            string text = name as string ?? name?.ToString();
            if (string.IsNullOrWhiteSpace(text))
                return false;
            try
            {
                SymbolUtilityServices.ValidateSymbolName(text, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Refuses a name another group already has.
        /// </summary>
        public static void Rename(Group group, string name)
        {
            if (group == null)
                return;
            if (!NameIsValid(name))
                throw new ArgumentException("Invalid group name: " + name);
            change(group, (g, tr) =>
            {
                if (g.Name == name)
                    return;
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                var dictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                if (dictionary.Contains(name) && !dictionary.GetAt(name).Equals(g.ObjectId))
                    throw new ArgumentException("A group named " + name + " already exists.");
                g.Name = name;
            });
        }

        public static void SetDescription(Group group, string description)
        {
            change(group, (g, tr) => g.Description = description);
        }

        public static void SetSelectable(Group group, bool selectable)
        {
            change(group, (g, tr) => g.Selectable = selectable);
        }

        /// <summary>
        /// Erases the group; its entities stay in the drawing.
        /// </summary>
        public static void Explode(Group group)
        {
            change(group, (g, tr) => g.Erase());
        }

        /// <summary>
        /// Takes out of the group those of the items it holds; the others are ignored.
        /// </summary>
        public static void Exclude(Group group, ObjectIdCollection items)
        {
            if (items == null || items.Count == 0)
                return;
            change(group, (g, tr) =>
            {
                foreach (ObjectId id in items)
                {
                    if (Has(g, id))
                        g.Remove(id);
                }
            });
        }

        private static void change(Group group, Action<Group, Transaction> action)
        {
            if (group == null)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var open = (Group)tr.GetObject(group.ObjectId, OpenMode.ForWrite);
                    action(open, tr);
                    tr.Commit();
                }
            }
        }
    }
}
