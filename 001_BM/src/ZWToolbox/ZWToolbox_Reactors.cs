/*
 * Connects application events to the GM and BM mediators. Database object events and
 * implied-selection changes are hooked per document, while document-collection events are hooked
 * once. The handlers pass the affected object, the active selection or an activation change to the
 * mediators. ApplicationLoaded attaches to the active document directly, and later documents are
 * attached in OnDocumentCreated.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWToolbox
{
    public class ZWToolbox_Reactors
    {
        /// <summary>
        /// Only the document active at load time is hooked here. BM_Reactors.Initialize runs before
        /// the document-collection handlers are attached.
        /// </summary>
        public static void ApplicationLoaded()
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            InitObjectAddRemove(doc);
            InitSelection(doc);
            BM.BM_Reactors.Initialize();
            InitDrawingNewOrOpen();
        }
        /// <summary>
        /// Detaches from every open document's database and selection.
        /// </summary>
        public static void Unloaded()
        {
            // Every open document is detached, matching the per-document hooks added at load and
            // on creation.
            foreach (Document doc in ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                TerminateObjectAddRemove(doc);
                TerminateSelection(doc);
            }
            TerminateDrawingNewOrOpen();
        }
        private static void TerminateSelection(Document doc)
        {
            doc.ImpliedSelectionChanged -= OnSelectionChanged;
        }
        private static void InitDrawingNewOrOpen()
        {
            DocumentCollection dc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager;
            dc.DocumentCreated += OnDocumentCreated;
            dc.DocumentToBeDestroyed += OnDocumentDestroyed;
            dc.DocumentActivated += OnDocumentActivated;
            dc.DocumentToBeDeactivated += OnDocumentDeActivated;
        }
        private static void TerminateDrawingNewOrOpen()
        {
            DocumentCollection dc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager;
            dc.DocumentCreated -= OnDocumentCreated;
            dc.DocumentToBeDestroyed -= OnDocumentDestroyed;
            dc.DocumentActivated -= OnDocumentActivated;
            dc.DocumentToBeDeactivated -= OnDocumentDeActivated;
        }
        static void OnDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            InitObjectAddRemove(e.Document);
            InitSelection(e.Document);
        }
        /// <summary>
        /// Detaches from the document being closed, which need not be the active one.
        /// </summary>
        static void OnDocumentDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            TerminateObjectAddRemove(e.Document);
            TerminateSelection(e.Document);
        }
        /// <summary>
        /// Activation and deactivation both notify the GM panel and refresh BM_Mediator.
        /// </summary>
        static void OnDocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            GM.GM_Panel.DocumentActivated();
            BM.BM_Mediator.Refresh();
        }
        static void OnDocumentDeActivated(object sender, DocumentCollectionEventArgs e)
        {
            GM.GM_Panel.DocumentDeActivated();
            BM.BM_Mediator.Refresh();
        }
        private static void InitObjectAddRemove(Document doc)
        {
            Database db = doc.Database;
            db.ObjectAppended += OnObjectAppended;
            db.ObjectModified += OnObjectModified;
            db.ObjectErased   += OnObjectErased;
            db.ObjectUnappended += OnObjectUnappended;
            db.ObjectReappended += OnObjectReappended;
        }
        private static void TerminateObjectAddRemove(Document doc)
        {
            Database db = doc.Database;
            db.ObjectAppended -= OnObjectAppended;
            db.ObjectModified -= OnObjectModified;
            db.ObjectErased   -= OnObjectErased;
            db.ObjectUnappended -= OnObjectUnappended;
            db.ObjectReappended -= OnObjectReappended;
        }
        private static void InitSelection(Document doc)
        {
            doc.ImpliedSelectionChanged += OnSelectionChanged;
        }
        /// <summary>
        /// Modifications go to both mediators, while append, unappend and reappend events reach
        /// only BM.
        /// </summary>
        private static void OnObjectModified(object sender, ObjectEventArgs e)
        {
            GM.GM_Mediator.Modified(e.DBObject);
            BM.BM_Mediator.Modified(e.DBObject);
        }
        private static void OnObjectAppended(object sender, ObjectEventArgs e)
        {
            BM.BM_Mediator.Created(e.DBObject);
        }
        private static void OnObjectUnappended(object sender, ObjectEventArgs e)
        {
            BM.BM_Mediator.UnAppended(e.DBObject);
        }
        private static void OnObjectReappended(object sender, ObjectEventArgs e)
        {
            BM.BM_Mediator.ReAppended(e.DBObject);
        }
        /// <summary>
        /// ObjectErased also fires when an object is unerased, with Erased false. GM hears both
        /// cases. BM hears erasures as Erased, and an unerased block reference is reported to it as
        /// Created; other unerased objects are not passed to BM.
        /// </summary>
        private static void OnObjectErased(object sender, ObjectErasedEventArgs e)
        {
            DBObject dbo = e.DBObject;
            GM.GM_Mediator.Erased(dbo);
            if (e.Erased)
            {
                BM.BM_Mediator.Erased(dbo);
                return;
            }
            if (dbo is BlockReference)
                BM.BM_Mediator.Created(dbo);
        }

        /// <summary>
        /// The selection is read from the active selection rather than from the event, and the same
        /// collection goes to GM first, then BM.
        /// </summary>
        private static void OnSelectionChanged(object sender, EventArgs e)
        {
            ObjectIdCollection ssg = ZWLibrary.SSGet.GetActive();

            GM.GM_Mediator.Selected(ssg);
            BM.BM_Mediator.Selected(ssg);
        }
    }
}
