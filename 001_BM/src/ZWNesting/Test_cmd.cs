/*
 * TT reads the current pick set into a local; UsePickSet keeps the preselection available to
 * SelectImplied when the command starts.
 */
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWNesting
{
  public class Test_cmd
  {
    [CommandMethod("TT", CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
    public static void Run()
    {
      ZwSoft.ZwCAD.EditorInput.SelectionSetResult pSetRes = Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
      ZwSoft.ZwCAD.EditorInput.SelectionSet SS = pSetRes.Value;
    }
  }
}
