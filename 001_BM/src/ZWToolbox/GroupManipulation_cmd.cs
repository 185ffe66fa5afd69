/*
 * Base for commands that prompt for a selection and then process it. Select locks the active
 * document, sets the PickStyle in _pickmem to Single mode and calls SSGet.ClearSelection before
 * prompting. A non-empty result goes into _items, and the subclass's Evaluate runs while the lock
 * is held. Exceptions are printed, and _pickmem.Restore runs in finally on every path, including
 * the early return.
 */
using System;
using Library;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;
using static ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWToolbox
{
    public abstract class GroupManipulation_cmd
    {
        #region constructor

        protected PickStyle _pickmem;
        protected GroupManipulation_cmd() { _pickmem = new PickStyle(); }

        #endregion constructor

        #region protected members

        protected ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection _items { get; set; }

        protected ObjectIdCollection _groups;

        protected abstract void Evaluate();
        

        protected virtual void Select(string prompt)
        {
            try
            {   
                using ( var l = DocumentManager.MdiActiveDocument.LockDocument())
                {
                    _pickmem.SetMode(PickStyle.modes.Single);
                    SSGet.ClearSelection();
                    var collection = SSGet.Select(prompt);
                    // A null or empty result leaves _items unchanged and skips Evaluate, but the
                    // finally block still restores the pick style.
                    if (collection == null || collection.Count == 0)
                    { return; }
                    _items = collection;
                    Evaluate();
                }                       
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);               
            }
            finally
            {
                _pickmem.Restore();
            }     
        }

        #endregion protected members
    }
}
