/*
 * Shared flow for commands that act on groups. Initialize adds the mediator lock to the license
 * check and Finalize releases it, while subclasses call SelectGroups and Select to fill _groups
 * and _items from user picks. Select prompts under a document lock with the pick mode set to
 * single objects, and restores the previous mode afterwards.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using Library;
using ZwSoft.ZwCAD.Internal;
using ZWLibrary;

namespace GM
{
    public abstract class GroupManipulation_cmd : GM_cmd
    {
        /// <summary>
        /// Entities from the latest non-empty pick; an empty pick leaves the previous value in
        /// place.
        /// </summary>
        protected ObjectIdCollection _items { get; set; }

        public GroupManipulation_cmd() : base() { 
            _pickmem = new PickStyle();
        }

        protected PickStyle _pickmem;
        protected ObjectIdCollection _groups;

        override protected ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize()
        {
            var e = base.Initialize();
            if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return e;
            }

            // Taken only after the license check passed, so a failed base check leaves the
            // mediator unlocked.
            GM_Mediator.Lock();

            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        abstract protected void Evaluate();

        protected virtual void Finalize()
        {
            GM_Mediator.UnLock();
        }

        protected ZwSoft.ZwCAD.Runtime.ErrorStatus SelectGroups()
        {
            do
            {                
                Select(Texts.get("IDS_GM_SelectGroup"));                
                if (_items == null ||
                    _items.Count == 0)
                {
                    // An empty pick ends the group prompt with a non-OK status, which makes the
                    // calling command stop.
                    return ZwSoft.ZwCAD.Runtime.ErrorStatus.KeyNotFound;
            }

                // Picked entities are mapped to the groups that contain them. If none belong to a
                // group, the list is empty and the loop prompts again; a null result ends the loop
                // with OK.
                _groups = Groups.GetByItems(_items);
                // Cleared so the group pick is not mistaken for the entities the command acts on.
                _items.Clear();
            } while (_groups != null && _groups.Count <= 0);

            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        protected virtual void Select(string prompt)
        {
            if (!License.IsActive())
            {
                return;
            }

            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    ZwSoft.ZwCAD.Internal.Utils.SetFocusToDwgView();

                    // Switches pick mode to single objects for the prompt; the previous mode is
                    // restored in finally.
                    _pickmem.SetMode(PickStyle.modes.Single);
                    
                    // Clears any earlier selection so the prompt starts empty.
                    SSGet.ClearSelection();
                    var sset = SSGet.Select(prompt);
                    if (sset == null ||
                        sset.Count == 0)
                    {
                        // Leaves _items unchanged; the finally block still restores the pick mode.
                        return;
                    }
                    _items = sset;
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            finally
            {
                
                _pickmem.Restore();
            }
        }
    }

}
