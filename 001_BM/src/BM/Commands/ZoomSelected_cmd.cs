/*
 * Zooms to the objects already selected. If nothing is preselected, it zooms to objects the user
 * is asked to pick.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace BM.Commands
{
    public class ZoomSelected_cmd : BM_cmd
    {
        [CommandMethod("Zoom:Selected")]
        public static void Run()
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var psr = editor.SelectImplied();
            // An empty implied selection leaves Value null, so the user is prompted instead.
            if (psr.Value == null)
            {
                var selection = SSGet.Select(Texts.get("IDS_ZoomSelectedcmd_NothingSelected_Error"));
                // A cancelled or empty pick prints an empty string and zooms nowhere.
                if (selection == null || selection.Count == 0) ZWPrinter.Print("");
                else Run(selection);
                return;
            }
            var ids = new ObjectIdCollection(psr.Value.GetObjectIds());
            Run(ids);
        }

        public static void Run(ObjectIdCollection items)
        {
            Zoom.Objects(items);
        }

    }
}
