/*
 * Static hub between drawing events, the group commands and the panel views registered as
 * IMediable. Change notices (Modified, Erased, Created, Selected) and explicit Update calls are
 * passed on to every registered mediable. One flag, set by Lock and cleared by UnLock, marks that
 * the add-in itself is changing groups. Modified and GroupRenamedOrCreated skip their refresh
 * while the flag is set, which also keeps a refresh from re-entering itself. The setters take the
 * lock, change the group through GroupFactory and GroupExpander, and release it, and a second flag
 * records whether the panel is disabled.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZWLibrary;

namespace GM
{
    public static class GM_Mediator
    {

        /// <summary>
        /// Holds at most one mediable per runtime type, as enforced by Add.
        /// </summary>
        public static List<IMediable> _mediables = new List<IMediable>();
        /// <summary>
        /// A plain flag, not a counter: any number of Lock calls is undone by a single UnLock.
        /// </summary>
        private static bool _isEvaluating = false;

        public static void Update()
        {
            foreach (var mediable in _mediables)
            {
                mediable.MiUpdate();
            }
        }

        public static bool IsLocked()
        {
            return _isEvaluating;
        }

        internal static void Add(IMediable mi)
        {
            foreach (var m in _mediables)
            {
                // A second object of a type already listed is ignored, even if it is a different
                // instance.
                if (m.GetType().Equals(mi.GetType()))
                {
                    return;
                }
            }

            _mediables.Add(mi);
        }

        internal static void Lock(){
            SetLocked(true);
        }

        internal static void UnLock()
        {
            SetLocked(false);
        }

        internal static void SetLocked(bool state)
        {
            _isEvaluating = state;
        }
        public static Transaction tr { get; set; }

        internal static void UpdateView(Group group)
        {
            foreach (var mediable in _mediables)
            {
                mediable.MiUpdate(group);
            }
        }

        private static bool _isPanelDisabled = false;
        internal static void Disable()
        {
            // Also sets the module's own disabled flag, which Erased and Selected check.
            GM_Module_mem.Disable();
            _isPanelDisabled = true;
        }

        internal static bool IsPanelDisabled()
        {
            return _isPanelDisabled;
        }

        internal static void Enable()
        {
            GM_Module_mem.Enable();
            _isPanelDisabled = false;
        }

        internal static void Erased(DBObject obj)
        {
            // Non-group objects are ignored. For a group, `obj as Group` has static type Group, so
            // the Group overload is chosen rather than this one.
            if (!(obj is Group))
            {
                return;
            }
            Erased(obj as Group);
        }

        internal static void Erased(Group group)
        {
            try
            {
                // Erase notices are dropped while the module is disabled.
                if (GM_Module_mem.IsDisabled)
                {
                    return;
                }

                foreach (var m in _mediables)
                {
                    m.Erased(group);
                }
            }
            catch (Exception ex)
            {
                DebugPrint(ex.ToString());
            }
        }

        internal static void Created(Group group)
        {
            foreach (var mediable in _mediables)
            {
                mediable.Created(group);
            }
        }

        public static void Modified(DBObject obj)
        {
            try {
                if (obj == null)
                {
                    return;
                }
                if (obj is Group)
                {
                    Modified(obj as Group);
                    return;
                }
                // A change to the drawing's group dictionary itself triggers a full Update rather
                // than a single-group view update.
                if (IsGroups(obj))
                {
                    GroupRenamedOrCreated(obj);
                }
            }
            catch (Exception ex)
            {
                DebugPrint(ex.ToString());
            }
        }

        private static bool IsGroups(DBObject obj)
        {
            var doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            return obj.ObjectId.Equals(doc.Database.GroupDictionaryId);
        }

        private static void GroupRenamedOrCreated(DBObject obj)
        {
            if (IsLocked())
            {
                return;
            }
            // An empty dictionary holds no groups to show, so no refresh is run.
            if(((DBDictionary)obj).Count == 0)
            {
                return;
            }
            
            // The lock is held while Update runs and is released in finally, so a throwing
            // mediable does not leave Modified handling switched off.
            Lock();
            try
            {
                Update();
            }
            finally
            {
                UnLock();
            }
        }

        public static void Modified(Group group)
        {
            // Changes made while a command or setter holds the lock are not pushed to the views
            // here.
            if (IsLocked())
            {
                return;
            }

            Lock();
            try
            {
                UpdateView(group);
            }
            finally
            {
                UnLock();
            }
        }

        private static void DebugPrint(string msg)
        {
        }

        public static void SetGroupName(ObjectId groupId, string newName)
        {
            // Invalid names are dropped with no message and without taking the lock.
            if (!GroupExpander.NameIsValid(newName))
            {
                return;
            }
            Lock();
            try
            {
                var group = GroupFactory.Get(groupId);
                if (group != null)
                {
                    GroupExpander.Rename(group, newName);
                }
            }
            catch(Exception ex)
            {
                ZWLibrary.ZWPrinter.Print(ex);
            }
            // Also reached after a caught exception, since the catch prints it and does not
            // rethrow.
            UnLock();
        }

        public static void SetDescription(ObjectId groupId, string newDescription)
        {
            if (!groupId.IsValid)
            {
                return;
            }
            Lock();
            try
            {
                var group = GroupFactory.Get(groupId);
                if (group != null)
                {
                    GroupExpander.SetDescription(group, newDescription);
                }
            }
            catch (Exception ex)
            {
                ZWLibrary.ZWPrinter.Print(ex);
            }
            UnLock();
        }

        public static void SetSelectable(ObjectId groupId, bool newSelectable)
        {
            if (!groupId.IsValid)
            {
                return;
            }
            Lock();
            try {
                var group = GroupFactory.Get(groupId);
                if (group != null)
                {
                    GroupExpander.SetSelectable(group, newSelectable);
                }
            }catch(Exception ex)
            {
                ZWLibrary.ZWPrinter.Print(ex);
            }
            UnLock();
        }

        public static void Selected(ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection selected)
        {
            if (GM_Module_mem.IsDisabled)
            {
                return;
            }
            Lock();
            // A null selection becomes an empty collection, so the panel clears its selection
            // display.
            if(selected == null)
            {
                GM_Panel.RefreshSelection(new ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection());
            }
            else
            {
                GM_Panel.RefreshSelection(selected);
            }
            UnLock();
        }
    }
}
