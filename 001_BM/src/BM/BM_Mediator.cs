/*
 * Acts as a static hub between the drawing database and every registered view. Database events on
 * block references and definitions are filtered and forwarded to each view. Edits coming from the
 * views (names, scales, explodability, attributes, replacement, selection) are written back into
 * the active drawing. IsUpdatingModel is raised while the mediator writes to the drawing and is
 * exposed through CanUpdateModel. IsUpdatingView is raised while views are being filled, and
 * view-driven setters return at once when it is set. IsSelecting does the same for selection
 * passing from the drawing to the views.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;
using ZWLibrary;
using System.Windows;

namespace BM
{
    public class BM_Mediator
    {

        /// <summary>
        /// Views are notified in registration order. Add appends without a duplicate check, so a
        /// view registered twice hears every event twice.
        /// </summary>
        public static List<IBMediable> _mediables = new List<IBMediable>();

        // Block manager is in use
        private static bool IsUpdatingModel = false;

        // View was changed - application is creating new window based on data from database
        public static bool IsUpdatingView { get; set; } = false;


        /// <summary>
        /// Raised while Selected feeds drawing selection into the views, so a view echoing it back
        /// through ReferenceSelectedInView is ignored.
        /// </summary>
        public static bool IsSelecting = false;

        /// <summary>
        /// True when no mediator-driven write to the drawing is under way; the methods below set
        /// and clear the flag around their writes.
        /// </summary>
        public static bool CanUpdateModel()
        {
            return !IsUpdatingModel;
        }

        /// <summary>
        /// Both flags stay raised for the whole refresh. Any SetXScale, SetBlockName or
        /// RenameReference call a view makes while reloading therefore returns without touching the
        /// drawing.
        /// </summary>
        public static void Refresh()
        {
            IsUpdatingModel = true;
            IsUpdatingView = true;
            foreach (var m_item in _mediables)
            {
                m_item.Refresh();
            }
            IsUpdatingModel = false;
            IsUpdatingView = false;
        }


        /// <summary>
        /// Tables are dropped first; types other than references and definitions only toggle the
        /// flag.
        /// </summary>
        public static void Created(DBObject obj)
        {
            if (obj is Table t) { return; }
            IsUpdatingModel = true;

            if (obj is BlockReference block) 
                Created(block);
            else if (obj is BlockTableRecord record) 
                Created(record);

            IsUpdatingModel = false;
        }

        internal static void Created(BlockReference block)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            // Only references owned by the space now being edited reach the views; references in
            // other layouts or inside definitions are ignored.
            if (!Application.DocumentManager.MdiActiveDocument.Database.CurrentSpaceId.Equals(block.OwnerId))
                return;

            foreach (var m_item in _mediables)
            {
                m_item.Created(block);
            }
        }

        /// <summary>
        /// IsUpdatingView is held during notification so that view edits raised while a new
        /// definition is listed are not written back.
        /// </summary>
        internal static void Created(BlockTableRecord block)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            IsUpdatingView = true;

            foreach (var m_item in _mediables)
            {
                m_item.Created(block);
            }

            IsUpdatingView = false;
        }

        internal static void Add(IBMediable mediable)
        {
            _mediables.Add(mediable);
        }


        /// <summary>
        /// There are two separate checks, but an object cannot be both types, so at most one branch
        /// runs.
        /// </summary>
        public static void Erased(DBObject obj)
        {
            if (obj is BlockReference)
            {
                Erased((BlockReference)obj);
            }

            if (obj is BlockTableRecord)
            {
                Erased((BlockTableRecord)obj);
            }
        }

        private static void Erased(BlockReference block)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            IsUpdatingView = true;
            foreach (var m_item in _mediables)
            {
                m_item.Erased(block);
            }
            IsUpdatingView = false;
        }

        private static void Erased(BlockTableRecord block)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            IsUpdatingView = true;
            foreach (var m_item in _mediables)
            {
                m_item.Erased(block);
            }
            IsUpdatingView = false;
        }

        /// <summary>
        /// Returns while IsUpdatingView is set, so a name arriving during view filling is not
        /// written back. Otherwise the rename runs under a document lock with IsUpdatingModel
        /// raised.
        /// </summary>
        internal static void SetBlockName(ObjectId id, string name)
        {
            // Name changed on the display
            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                new BlockDef(id).SetName(name);
            }
            IsUpdatingModel = false;
        }

        /// <summary>
        /// The finally block clears IsUpdatingView even when a view throws, so later view edits are
        /// not dropped.
        /// </summary>
        public static void Updated(DBObject obj, Transaction tr)
        {
            //// View was changed - application is creating new window based on data from database
            IsUpdatingView = true;
            try
            {
                if (obj is BlockReference)
                    Updated((BlockReference)obj, tr);
                else if (obj is BlockTableRecord)
                    Updated((BlockTableRecord)obj, tr);
            }
            finally
            {
                IsUpdatingView = false;
            }
        }

        private static void Updated(BlockReference block, Transaction tr)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            foreach (var m_item in _mediables)
            {
                m_item.Updated(block, tr);
            }
        }

        private static void Updated(BlockTableRecord block, Transaction tr)
        {
            if (BM_ExcludedBlocks.Has(block))
                return;

            foreach (var m_item in _mediables)
            {
                m_item.Updated(block, tr);
            }
        }

        internal static void Clear()
        {
            foreach (var m_item in _mediables)
            {
                m_item.Clear();
            }
        }

        /// <summary>
        /// All ids are changed in one transaction committed once, and ids that do not open as block
        /// references are skipped. Example: with two references and a line selected, the line is
        /// passed over and only the two references get the new X scale.
        /// </summary>
        public static void SetXScale(ObjectIdCollection ids , double val)
        {
            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;
            
            Document doc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument()) { using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                foreach (ObjectId id in ids)
                {
                    BlockReference block = tr.GetObject(id, OpenMode.ForWrite, false, false) as BlockReference;
                    if (block == null) { continue; }
                    block.SetXScale(val, tr);
                }

                tr.Commit();
            }}

            IsUpdatingModel = false;
        }

        /// <summary>
        /// Same pattern as SetXScale, for the Y factor.
        /// </summary>
        public static void SetYScale(ObjectIdCollection ids, double val)
        {
            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument()) { using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                foreach (ObjectId id in ids)
                {
                    BlockReference block = tr.GetObject(id, OpenMode.ForWrite, false, false) as BlockReference;
                    if (block == null) 
                        continue;

                    block.SetYScale(val, tr);
                }

                tr.Commit();
            }}

            IsUpdatingModel = false;
        }

        public static void SetZScale(ObjectIdCollection ids, double val)
        {

            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument()) { using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                foreach (ObjectId id in ids)
                {
                    BlockReference block = tr.GetObject(id, OpenMode.ForWrite, false, false) as BlockReference;
                    if (block == null)
                        continue;
                    block.SetZScale(val);
                }

                tr.Commit();
            }}

            IsUpdatingModel = false;
        }

        /// <summary>
        /// An id that does not open as a definition leaves the drawing unchanged; the transaction
        /// is still committed.
        /// </summary>
        public static void SetExplodable(ObjectId id, bool explodable)
        {
            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument()) { using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                BlockTableRecord block = tr.GetObject(id, OpenMode.ForWrite, false, false) as BlockTableRecord;
                if (block != null) {
                    block.Explodable = explodable;
                }

                tr.Commit();
            }}

            IsUpdatingModel = false;
        }

        /// <summary>
        /// Refuses when either flag is set, so a replacement never starts inside another mediator
        /// write or a view refresh. A cancelled command clears the flag before throwing
        /// UserBreakError, so the caller sees the cancel and later edits are not blocked. On
        /// success the screen is regenerated.
        /// </summary>
        public static void RenameReference(ObjectId refId, string name)
        {
            if (IsUpdatingModel)
                return;

            if (IsUpdatingView)
                return;

            IsUpdatingModel = true;

            var command = new BM_BlockReplace_cmd() { BaseRef = refId, NewName = name };

            command.Evaluate();

            if (command.State == BM_BlockReplace_cmd.Modes.CANCELED)
            {
                IsUpdatingModel = false;
                throw new UserBreakError();
            }

            Regen.UpdateScreen();

            IsUpdatingModel = false;
        }


        /// <summary>
        /// Forwards the clone as a created definition only when its id opens as a definition in a
        /// fresh transaction.
        /// </summary>
        static void displayCloneInPanel(BlockTableRecord clone)
        {
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                if (tr.GetObject(clone.ObjectId, OpenMode.ForRead, false) is BlockTableRecord group) {
                    Created(clone);
                }

                tr.Commit();
            }
        }

        private static void DebugPrint(string msg)
        {
        }

        /// <summary>
        /// Unappended references are reported to the views as erased; other types are ignored.
        /// </summary>
        public static void UnAppended(DBObject obj)
        {
            DebugPrint("OnObjectUnappended. ");

            if (!(obj is BlockReference)) 
                return;

            Erased((BlockReference)obj);
        }

        /// <summary>
        /// Only reappended definitions are forwarded, through Created(DBObject), which also applies
        /// the exclusion check and the IsUpdatingModel handling.
        /// </summary>
        public static void ReAppended(DBObject obj)
        {
            DebugPrint("OnObjectReappended. ");
            DebugPrint(obj.ToString());
            if (!(obj is BlockTableRecord))
                return;

            Created(obj);
        }

        /// <summary>
        /// IsUpdatingModel covers the whole run, so CanUpdateModel reports false while the
        /// attribute changes are made. The modificator receives blocks, tags, the old value and the
        /// new value before Run.
        /// </summary>
        public static void ModifyAttributes(ObjectIdCollection blocksToUpdate, List<string> tags, string oldval, string newval)
        {
            IsUpdatingModel = true;

            AttributeModificator modificator = new AttributeModificator();
            modificator.SetBlocks(blocksToUpdate);
            modificator.SetAttributes(tags);
            modificator.SetOldValue(oldval);
            modificator.SetValue(newval);
            modificator.Run();

            IsUpdatingModel = false;
        }


        /// <summary>
        /// Drops selections raised while Selected is feeding the views, so one selection does not
        /// bounce between drawing and view.
        /// </summary>
        public static void ReferenceSelectedInView(ObjectIdCollection selected)
        {
            if (IsSelecting)
                return;

            SelectInModel(selected);
        }

        private static void SelectInModel(ObjectIdCollection selected)
        {
            SSGet.SetSelected(selected);
        }

        /// <summary>
        /// Ids are filtered by the runtime class name of BlockReference, and every view then
        /// receives the same filtered collection.
        /// </summary>
        public static void Selected(ObjectIdCollection ids)
        {
            IsSelecting = true;

            RXClass cls = RXObject.GetClass(typeof(BlockReference));

            ObjectIdCollection bl = new Entities(ids).Filter(cls.Name);

			foreach (var m_item in _mediables)
			{
				m_item.Selected(bl);
			}

			IsSelecting = false;
        }

        /// <summary>
        /// Pairs with OnInitialized: between the two calls, view-driven setters return without
        /// writing.
        /// </summary>
        public static void OnInitialize()
        {
            IsUpdatingView = true;
        }


        public static void OnInitialized()
        {
            IsUpdatingView = false;
        }

        /// <summary>
        /// Skipped when the module is disabled; only block references go on to Updated.
        /// </summary>
        public static void  Modified(DBObject obj)
        {
            if (BM_Module_mem.IsDisabled)
                return;

            try
            {
                if (!(obj is BlockReference))
                    return;

                DebugPrint(obj.ToString());

                ZwSoft.ZwCAD.DatabaseServices.TransactionManager manager = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;


                Transaction tr;
                bool isstartedtran = false;
                // An open transaction is reused so the object is read in the transaction that
                // already holds it. Otherwise one is started here and disposed without commit, so
                // anything a view changes through it is not kept.
                if (manager.NumberOfActiveTransactions > 0)
                {
                    tr = manager.TopTransaction;
                }
                else
                {
                    tr = manager.StartTransaction();
                    isstartedtran = true;
                }

                try
                {
                    Updated(obj, tr);
                }
                finally
                {
                    if(isstartedtran)
                        tr.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

        }
    }
}
