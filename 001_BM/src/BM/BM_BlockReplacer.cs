/*
 * Clones the base reference's definition by writing it out to a temporary database and inserting
 * that database back under NewName. The inherited Evaluate then swaps the reference for one of the
 * new definition.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    //copies the base block's definition under the new name and replaces the block with it
    internal class BM_BlockReplacer : BM_BlockReplicator
    {
        internal override void Evaluate(Transaction tr)
        {
            _tr = tr;
            cloneDefinition();
            base.Evaluate(_tr);
        }

        private void cloneDefinition()
        {
            var baseName = BlockReferenceExtender.EffectiveName(_tr.GetObject(BaseRef, OpenMode.ForRead) as BlockReference, _tr);
            // When the effective name already equals NewName, nothing is cloned, but the reference
            // is still swapped.
            if (baseName.Equals(NewName)) return;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var bt = _tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            // An effective name that is not in the block table also skips cloning.
            if (!bt.Has(baseName)) return;
            var def = _tr.GetObject(bt[baseName], OpenMode.ForRead) as BlockTableRecord;
            var bd = db.Wblock(def.ObjectId);
            // The using block disposes the temporary database once Insert has built the new block
            // from it.
            using (bd)
            {
                db.Insert(NewName, bd, true);
            }
        }
    }
}
