using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
    /// <summary>
    /// Wraps editor selection calls; the last prompt result is kept in _selset so the static
    /// helpers can read it.
    /// </summary>
    public class SSGet
    {
        private string _prompt;
        private PromptSelectionResult _selset;
        private SSGet()
        {
            _prompt = "";
        }
        private SSGet(string prompt)
        {
            _prompt = prompt;
        }
        /// <summary>
        /// Returns the implied selection as a collection of ObjectIds.
        /// If there is none, returns null.
        /// </summary>
        /// <returns>ObjectIdCollection</returns>
        public static ObjectIdCollection GetActive()
        {
            return new SSGet().getActive();
        }
        private ObjectIdCollection getActive()
        {
            var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            _selset = doc.Editor.SelectImplied();
            if (_selset == null)   
                return null;
            // With no implied selection the result's Value is null, so null is returned instead of
            // an empty collection.
            if (_selset.Value == null)
                return null;
            else
                return new ObjectIdCollection(_selset.Value.GetObjectIds());
        }
        /// <summary>
        /// Prompts the user to select objects; returns null when the prompt is cancelled or fails.
        /// </summary>
        public static ObjectIdCollection Select(string prompt)
        {
            var ssg = new SSGet(prompt);
            ssg.select();
            if (ssg._selset.Status == ZwSoft.ZwCAD.EditorInput.PromptStatus.OK)
            {
                return new ObjectIdCollection(ssg._selset.Value.GetObjectIds());
            }
            return null;
        }
        private void select()
        {
            var acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = _prompt;
            _selset = acDoc.Editor.GetSelection(opts);                
        }
        /// <summary>
        /// An empty collection returns early and leaves the current selection as it is.
        /// </summary>
        internal static void SetSelected(ObjectIdCollection selItems)
        {
            if (selItems.Count == 0) return;
            var mdi = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // SetImpliedSelection takes an array, so the collection is copied into one first.
            var ids = new ObjectId[selItems.Count];
            selItems.CopyTo(ids, 0);
            mdi.Editor.SetImpliedSelection(ids);
        }
        /// <summary>
        /// Passing an empty array clears the implied selection.
        /// </summary>
        internal static void ClearSelection()
        {
            var mdi = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            var ids = new ObjectId[0];
            mdi.Editor.SetImpliedSelection(ids);
        }
    }//end of SSGet
}
