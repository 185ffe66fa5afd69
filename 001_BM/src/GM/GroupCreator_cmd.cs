/*
 * Makes a new group from the current selection or, when none is active, from entities the user
 * picks. Initialize takes the mediator lock. The finally block releases it and refreshes all views
 * so the new group appears.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using Library;
using ZwSoft.ZwCAD.Internal;
using ZWLibrary;

namespace GM
{
    public class GroupCreator_cmd : GroupManipulation_cmd
    {
        [CommandMethod("Group:Create")]
        public static void Run()
        {
            new GroupCreator_cmd().Evaluate();
        }

        override protected string cmdName()
        {
            return "Group:Create";
        }

        override protected void Evaluate()
        {

            // Initialize can only fail before the lock is taken, so returning without Finalize
            // leaves nothing locked.
            if (Initialize() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return;
            }

            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    // A selection that already exists is used as is, with no prompt.
                    var selected = SSGet.GetActive();
                    if (selected == null ||
                        selected.Count == 0)
                    {
                        ZwSoft.ZwCAD.Internal.Utils.SetFocusToDwgView();
                        selected = SSGet.Select(Texts.get("IDS_SelectEntitiesToGroup"));
                    }

                    if (selected == null ||
                        selected.Count == 0)
                    {
                        // Thrown only to reach the finally block; the catch below does not print
                        // it.
                        throw new NothingSelectedException();
                    }

                    GroupFactory.Create(selected);
                }
            }
            catch(System.Exception ex)
            {
                if (!(ex is NothingSelectedException))
                {
                    ZWPrinter.Print(ex);
                }
            }
            finally
            {
                Finalize();
                // Refreshes every view whether or not a group was made.
                GM_Mediator.Update();
            }
        }
    }
}
