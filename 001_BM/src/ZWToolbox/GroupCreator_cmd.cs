/*
 * Groups entities into a new group while the active document is locked. It prefers the current
 * active selection and prompts only when there is none; errors are printed, not rethrown.
 */
using ZWLibrary;

using ZwSoft.ZwCAD.DatabaseServices;

using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWToolbox
{
    class GroupCreator_cmd
    {
        public static void Run()
        {
            try
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    ObjectIdCollection items = SSGet.GetActive();
                    if (items == null || items.Count == 0)
                        items = SSGet.Select(ZWToolboxText.Get("IDS_SelectEntitiesToGroup"));
                    // A cancelled or empty prompt leaves nothing to group, so no group is created.
                    if (items == null || items.Count == 0) return;

                    GroupFactory.Create(items);
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
    }
}
