/*
 * Adds entities to an existing block. The command first asks for the block, then for the entities,
 * and passes the work to a BlockEntityIncluder held as runner. Each prompt step in Initialize
 * returns early on a non-OK status. _refId and _items come from the base class. Finalize reads the
 * runner's status to decide whether the chosen originals are erased.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace BM
{
    public class AddToBlock_cmd : BM_IncluderExcluder_cmd
    {
        [CommandMethod("BlockManager:AddToBlock")]
        public static void Run()
        {
            AddToBlock_cmd cmd = new AddToBlock_cmd();
            cmd.Evaluate();
        }
        internal AddToBlock_cmd() { runner = new BlockEntityIncluder(); }
        protected override string cmdName()
        { return "BlockManager:AddToBlock"; }
        protected override ErrorStatus Initialize()
        {
            ErrorStatus es = base.Initialize();
            if (es != ErrorStatus.OK) return es;

            es = askForBlock(Texts.get("IDS_AddToBlock_PromptForBlock"));
            if (es != ErrorStatus.OK) return es;
            es = askForEntities(Texts.get("IDS_AddToBlock_PromptForEntities"));
            if (es != ErrorStatus.OK) return es;
            return ErrorStatus.OK;
        }
        /// <summary>
        /// An active selection of exactly one object is taken as it is and then cleared. Otherwise,
        /// an already filled _items ends the prompt. A new pick that includes the chosen block
        /// reference has that id removed and a notice printed. The loop repeats while _items stays
        /// empty, and a null pick returns UserBreak.
        /// </summary>
        private ErrorStatus askForEntities(string prompt)
        {
            do
            {
                ObjectIdCollection ssget = SSGet.GetActive();
                if (ssget != null && ssget.Count == 1)
                {
                    _items.Add(ssget[0]);
                    SSGet.ClearSelection();
                    return ErrorStatus.OK;
                }
                if (_items.Count > 0)
                { return ErrorStatus.OK; }

                ssget = SSGet.Select(prompt);
                if (ssget == null)
                { return ErrorStatus.UserBreak; }
                if (ssget.Contains(_refId))
                {
                    ssget.Remove(_refId);
                    ZWPrinter.Print(Texts.get("IDS_AddToblock_CantAddMyself"));
                }
                _items.Add(ssget);
            }
            while (_items.Count == 0);
            return ErrorStatus.OK;
        }
        protected override void Finalize()
        {
            // The originals are erased only when the runner reports OK. A non-uniformly scaled
            // block prints a notice instead, and any other status leaves them in place.
            if (runner.Status == ErrorStatus.NotUniformlyScaledBlock)
            {
                ZWPrinter.Print(Texts.get("IDS_Failed_On_NotUniformScaledBlock"));
            }
            else if (runner.Status == ErrorStatus.OK)
            { new Entities(_items).Erase(); }

            base.Finalize();
        }
    }
}
