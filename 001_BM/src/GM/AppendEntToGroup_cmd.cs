/*
 * Adds entities the user picks to one or more groups; the groups come from the caller or from a
 * group pick. Run builds a command object and calls Evaluate, which calls Initialize. Initialize
 * checks the license, takes the mediator lock, asks for groups if none were given and then asks
 * for the entities, so that group IDs land in _groups and entities in _items. Each group is then
 * opened for write and the entities are appended to it. Finalize releases the lock on each return.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using Library;
using ZWLibrary;

namespace GM
{
    public class AppendEntToGroup_cmd : GroupManipulation_cmd
    {
        [CommandMethod("Group:AppendEntity")]
        public static void Run()
        {
            // Passing null makes Initialize prompt for the groups before the entity prompt.
            new AppendEntToGroup_cmd() { _groups = null }.Evaluate();
        }

        public static void Run(ObjectIdCollection groups)
        {
            // Groups supplied here skip the group prompt, so only the entities are asked for.
            new AppendEntToGroup_cmd() { _groups = groups }.Evaluate();
        }

        override protected string cmdName()
        {
            return "Group:AppendEntity";
        }

        override protected ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize()
        {
            var e = base.Initialize();
            if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return e;
            }

            if (_groups == null)
            {
                e = SelectGroups();
                if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
                {
                    return e;
                }
            }
            // The result is not checked here. When this pick is empty, _items stays null (groups
            // passed in) or empty (cleared by SelectGroups), and IsInitialized then stops the
            // command.
            Select(Texts.get("IDS_SelectEntitiesToAppendToGroup"));

            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        override protected void Evaluate()
        {
            // Finalize is called even on failure, because the base Initialize may have taken the
            // mediator lock before a later step failed.
            if (Initialize() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                Finalize();
                return;
            }

            if (!IsInitialized())
            {
                Finalize();
                return;
            }

            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    foreach (var id in _groups)
                    {
                        // One transaction per group. A group whose Append throws is never
                        // committed and the loop stops there, while groups already handled stay
                        // changed.
                        var tr = doc.Database.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            ((ZwSoft.ZwCAD.DatabaseServices.Group)tr.GetObject((ZwSoft.ZwCAD.DatabaseServices.ObjectId)id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite)).Append(_items);
                            tr.Commit();
                        }
                    }
                }
            }
            catch (ZwSoft.ZwCAD.Runtime.Exception e)
            {
                // DuplicateKey is raised when an entity is already in the group; it gets its own
                // message, other API errors are printed.
                if (e.ErrorStatus == ErrorStatus.DuplicateKey)
                {
                    ZWPrinter.Print(Texts.get("IDS_GM_AlreadyInGroupErrorMessage"));
                }
                else
                {
                    ZWPrinter.Print(e);
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

            // Also reached after a caught exception, so the mediator lock is released.
            Finalize();
        }

        bool IsInitialized()
        {
            // The command goes ahead only with a non-empty entity pick and a group list that is
            // not null.
            if (_items == null || _items.Count == 0)
            {
                return false;
            }
            if (_groups == null)
            {
                return false; 
            }
            return true;
        }
    }
}
