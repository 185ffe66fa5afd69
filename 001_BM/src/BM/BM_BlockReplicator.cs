/*
 * Swaps a block reference for one of the definition named NewName. Evaluate builds an inserter
 * that matches the base reference and stores the new reference's id in NewRef. It then erases the
 * base, all inside the caller's transaction. Subclasses prepare NewDef first and then call this
 * Evaluate.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    /// <summary>
    /// replaces with block with other definition from same file
    /// </summary>
    internal class BM_BlockReplicator : BM_BlockRenamer
    {
        public BM_BlockReplicator(ObjectId baseRef, string newName)
        {
            BaseRef = baseRef;
            NewName = newName;
        }

        public BM_BlockReplicator()
        {
            // This form leaves BaseRef null and NewName empty, so both must be set before
            // Evaluate.
            this.BaseRef = ObjectId.Null;
            this.NewName = "";
        }

        internal override void Evaluate(Transaction tr)
        {
            _tr = tr;
            try
            {
                IBlockInserter bi = new BlockInserterTheSameAs(NewDef, BaseRef, _tr);
                bi.Insert();
                NewRef = bi.NewRef;
                EraseBase(tr);
            }
            // The caller must not commit a half-done replacement.
            catch (Exception) { throw; }
        }
        

        /// <summary>
        /// The definition is looked up by name through _tr on every access, so it works only after
        /// Evaluate has set _tr.
        /// </summary>
        public BlockTableRecord NewDef { get { return Blocks.ByName(NewName, _tr); } }
       
        internal void EraseBase(Transaction tr)
        {
            var item = tr.GetObject(BaseRef, OpenMode.ForWrite, false) as Entity;
            // An id that does not open as an Entity leaves nothing erased.
            item?.Erase();
        }
    }
}
