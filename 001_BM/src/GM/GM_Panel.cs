/*
 * Owns the palette set and the single Groups_tab shown in it, and passes document switches and
 * selection changes on to that tab. Groups_ColumnState_mem keeps a grid column collection in a
 * static field so it can be fetched later. It counts as initialized only when it holds at least
 * one column.
 */
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.EditorInput;
using ZWLibrary;

namespace GM
{
    public class GM_Panel
    {
        static Groups_tab _groupsTab = null;
        static PaletteSet _panel = null;

        static Library.ITextProvider Texts;

        static public void Initialize(Library.ITextProvider texts, ref PaletteSet panel)
        {
            // The palette set is kept even when no tab is added.
            _panel = panel;
            Texts = texts;

            GM_Mediator.Enable();

            // While disabled no tab is created, and the document events below leave it out.
            if (GM_Module_mem.IsDisabled)
            {
                return;
            }

            _groupsTab = new Groups_tab(Texts);
            _panel.Add(Texts.get("IDS_Groups"), _groupsTab);
            _groupsTab.RefreshGroups();
        }

        static public void DocumentActivated()
        {
            // Clears the mediator lock before anything else, so a lock still set at the document
            // switch does not block refreshes in the activated document.
            GM_Mediator.UnLock();
            if (GM_Module_mem.IsDisabled || _groupsTab == null)
            {
                return;
            }
            _groupsTab.RefreshGroups();
        }

        static public void DocumentDeActivated()
        {
            // The tab is null when Initialize returned without creating it.
            _groupsTab?.Clean();
        }

        internal static void RefreshSelection(ObjectIdCollection sset)
        {
            _groupsTab.RefreshSelection(sset);
        }

        internal void Error(System.Exception ex)
        {
            _groupsTab.Error(ex);
        }
    }
    class Groups_ColumnState_mem
    {
        private static DataGridViewColumnCollection _columns;
        public static void Save(DataGridViewColumnCollection columns)
        {
            _columns = columns;
        }

        internal static bool IsInitialized()
        {
            // Null means Save was never called, and an empty collection is treated the same way.
            if (_columns == null)
            {
                return false;
            }

            if (_columns.Count == 0)
            {
                return false;
            }

            return true;
        }

        internal static DataGridViewColumnCollection Get()
        {
            return _columns;
        }
    }
}
