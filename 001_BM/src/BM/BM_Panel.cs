/*
 * Shows block references and block definitions of the drawing on two tabs of a palette set and
 * forwards drawing events to them. Initialize must run first: it stores the palette and text
 * provider in static fields and, unless the module is disabled, creates both tabs and listens for
 * palette state changes. Hiding the palette disables the module. The instance methods read blocks
 * through BM_BlocksFinder into the objects the tabs display, then hand them to the matching tab.
 */
using System;

using Library;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;
using BM.Model;
using BM.Services;

namespace BM
{
    public class BM_Panel : IBMediable
    {
        /// <summary>
        /// Static, so every BM_Panel instance updates the same two tabs.
        /// </summary>
        private static BlockReferences_tab _refTab;
        private static BlockDefinition_tab _defTab;

        private static PaletteSet _panel;
        private static ITextProvider Texts;

        public static void Initialize(ITextProvider texts, ref PaletteSet Panel)
        {
            _panel = Panel;
            Texts = texts;

            // When disabled, the palette and texts are still stored, but no tabs are added and no
            // state handler is attached.
            if (BM_Module_mem.IsDisabled)
                return;
            
            _refTab = new BlockReferences_tab(Texts);
            _panel.Add(
                texts.get("IDS_TabReferences_Label"),
                _refTab);
            
            _defTab = new BlockDefinition_tab(Texts);
            _panel.Add(
                texts.get("IDS_TabDefinition_Label"),
                _defTab);
            
            _panel.StateChanged += OnPaletteClose;
        }
        

        /// <summary>
        /// Both lists are read before the tabs are cleared, so the tabs are emptied only after both
        /// reads return.
        /// </summary>
        public void Refresh()
        {
            var finder = new BM_BlocksFinder();

            var references = finder.GetReferences();
            var definitions = finder.GetDefinitions();

            Clear();

            _refTab.Display(references);
            _defTab.Display(definitions);
        }
        
        private static void OnPaletteClose(object sender, PaletteSetStateEventArgs e)
        {
            // The module is disabled when the palette is hidden.
            if (e.NewState == StateEventIndex.Hide)
                BM_Module_mem.Disable();
        }

        public void Created(BlockReference reference)
        {
            var refDto = BM_BlocksFinder.Read(reference);

            _refTab.Add(refDto);
        }
        
        public void Created(BlockTableRecord definition)
        {
            var defDto = BM_BlocksFinder.Read(definition);

            _defTab.Add(defDto);
        }
        
        /// <summary>
        /// A selection is shown only on the references tab.
        /// </summary>
        public void Selected(ObjectIdCollection ids)
        {
            var refs = BM_BlocksFinder.Read(ids);

            _refTab.Selected(refs);
        }

        public void Erased(BlockReference reference)
        {
           _refTab.Erased(reference);
        }
        
        public void Erased(BlockTableRecord definition)
        {
            _defTab.Erased(definition);
        }

        public void Updated(BlockReference block, Transaction tr)
        {
            var refDto = BM_BlocksFinder.Read(block, tr);

            _refTab.Updated(refDto);
        }

        /// <summary>
        /// A changed definition can affect every reference to it, so its references are re-read in
        /// the caller's transaction and refreshed as well.
        /// </summary>
        public void Updated(BlockTableRecord definition, Transaction tr)
        {
            _defTab.Updated(definition);

            var refIds = definition.GetBlockReferenceIds(true, true);

            var refDtos = BM_BlocksFinder.Read(refIds, tr);
            
            _refTab.Updated(refDtos);
        }

        public void Clear()
        {
            _refTab.Clear();
            _defTab.Clear();
        }

        /// <summary>
        /// The same id swap goes to both tabs, definitions first.
        /// </summary>
        public void Replace(ObjectId oldId, ObjectId newId)
        {
            _defTab.Replace(oldId, newId);
            _refTab.Replace(oldId, newId);
        }
    }
}
