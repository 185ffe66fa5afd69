/*
 * Links the drawing's pick set to the nesting panel. Start subscribes OnSelectionChanged to the
 * active document's ImpliedSelectionChanged event; on each change the handler reads the current
 * pick set with SelectImplied and refreshes ZWNesting_Panel with those ids, or with no ids when
 * nothing is picked. Stop unsubscribes the handler from every open document. The two commands
 * expose Start and Stop so they can be run from the command line.
 */
using System;
using ZWLibrary;

using Z = ZwSoft.ZwCAD;
namespace ZWNesting
{
  internal class SelectionChangedReactor
  {
    [Z.Runtime.CommandMethod("ZWNesting:SelectionChanged_Start")]
    public void StartOnSelChanged()
    {
      Start();
    }
    /// <summary>
    /// Subscribes only the document that is active at the moment of the call.
    /// </summary>
    public static void Start()
    {
      Z.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.ImpliedSelectionChanged += OnSelectionChanged;
    }

    private static void OnSelectionChanged(object sender, EventArgs e)
    {
      ZwSoft.ZwCAD.EditorInput.SelectionSetResult pSetRes = Z.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
      Z.EditorInput.SelectionSet selSet = pSetRes.Value;
      {
        // SelectImplied gives a null Value when the pick set is empty, so the panel is refreshed
        // without ids.
        if (selSet == null)
        {
          ZWNesting_Panel.Refresh();
          return;
        }
        ZWNesting_Panel.Refresh(new ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection(selSet.GetObjectIds()));
      }
      
    }
    /// <summary>
    /// Detaches from every open document, as Start may have run in another one.
    /// </summary>
    public static void Stop()
    {
      foreach (Z.ApplicationServices.Document doc in Z.ApplicationServices.Core.Application.DocumentManager)
        doc.ImpliedSelectionChanged -= OnSelectionChanged;
    }
    private static void OnSelectionAdded(object sender, Z.EditorInput.SelectionAddedEventArgs e)
    {
      ZWNesting_Panel.Refresh(e.Selection.Add(e.AddedObjects));
    }

    private static void OnSelectionRemoved(object sender, Z.EditorInput.SelectionRemovedEventArgs e)
    {
      ZWNesting_Panel.Refresh(e.Selection.Remove(e.RemovedObjects));
    }

    [Z.Runtime.CommandMethod("ZWNesting:SelectionChanged_Stop")]
    public void StopOnSelChanged()
    {
      Stop();
    }
  }
}
