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
        public SSGet()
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
        /// Prompts the user to select objects of one DXF type, e.g. "Viewport"; the ids are then
        /// in Items. Returns the prompt's status.
        /// </summary>
        public PromptStatus AskFor(string prompt, string dxfName)
        {
            _prompt = prompt;
            var acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = _prompt;
            // DXF type names are upper case in the drawing.
            var filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, dxfName.ToUpperInvariant()) });
            _selset = acDoc.Editor.GetSelection(opts, filter);
            return _selset.Status;
        }
        /// <summary>
        /// The ids the last AskFor selected; null before it, or when it got nothing.
        /// </summary>
        public ObjectIdCollection Items
        {
            get
            {
                if (_selset == null || _selset.Status != PromptStatus.OK || _selset.Value == null)
                    return null;
                return new ObjectIdCollection(_selset.Value.GetObjectIds());
            }
        }
        /// <summary>
        /// Every block reference in the current space (tables are not block references here).
        /// </summary>
        public static ObjectIdCollection AllBlockReferences()
        {
            var db = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            var ids = new ObjectIdCollection();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    var obj = tr.GetObject(id, OpenMode.ForRead);
                    if (obj is BlockReference && !(obj is Table))
                        ids.Add(id);
                }
                tr.Commit();
            }
            return ids;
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
