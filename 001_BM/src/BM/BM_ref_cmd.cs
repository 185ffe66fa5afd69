/*
 * Base for commands that act on one block reference, holding its id in _refId, which is also
 * exposed as BaseRef. askForBlock fills that id either from a single object already selected in
 * the editor or from a block prompt.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

using BM;
using ZWLibrary;

namespace BM
{
    public class BM_ref_cmd : BM_cmd
    {
        protected ObjectId _refId;

        public ObjectId BaseRef { get { return _refId; } set { _refId = value; } }

       protected virtual ErrorStatus askForBlock(string prompt)
        {
            try {
                // A null selection leads to a block prompt. Exactly one selected object is taken
                // as the reference and the selection is cleared. Larger selections are handled
                // below.
                while( true ) {
                    ObjectIdCollection ids = ZWLibrary.SSGet.GetActive();
                    if( ids == null ) {
                        BlockSelector block = new ZWLibrary.BlockSelector(prompt, Texts.get("IDS_ResetBasePoint_SelectBlockReject"));
                        block.Evaluate();
                        _refId = block.Selected;
                        return ErrorStatus.OK;
                    }
                    if( ids.Count == 1 && new Block(ids[0]) != null ) {
                        _refId = ids[0];
                        ZWLibrary.SSGet.ClearSelection();
                        return ErrorStatus.OK;
                    }
                    // A multi-object selection prints a message and is cleared, so the next pass
                    // prompts.
                    if( ids.Count > 1 ) {
                        ZWPrinter.Print(Texts.get("IDS_AddToBlock_OnlyBlockIsValidForThisOperation"));
                        ZWLibrary.SSGet.ClearSelection();
                    }
                }
            }
            catch( System.Exception ) {
                // A cancelled or failed prompt returns UserBreak and leaves _refId unchanged.
                return ErrorStatus.UserBreak;
            }
        }
    }
}
