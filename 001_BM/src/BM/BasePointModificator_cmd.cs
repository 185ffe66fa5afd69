/*
 * Sets a new origin for a selected block reference. The command asks for a block reference and a
 * point, then passes both to BasePointModificator. The prompts run in Initialize, and Evaluate
 * checks the gathered state, runs the change and finalizes.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using Exception = System.Exception;
using ZwSoft.ZwCAD.Geometry;

namespace BM
{
    public class BasePointModificator_cmd : BM_ref_cmd
    {
        private Point3d _basePoint;

        [CommandMethod("BlockManager:ReBase")]
        public void Evaluate()
        {
            // Initialize runs outside the try, so a refusal or a cancelled prompt returns without
            // calling Finalize. Finalize is also skipped when the modification throws.
            if (Initialize() != ErrorStatus.OK)
                return;
            try
            {
                if (!IsInitialized())
                    return;
                new BasePointModificator() { Reference = _refId, NewOrigin = _basePoint }.Evaluate();
                Finalize();
            }
            catch (Exception e)
            { ZWPrinter.Print(e); }
        }
        protected override string cmdName()
        { return "BlockManager:ReBase"; }
        protected override ErrorStatus Initialize()
        {
            ErrorStatus es = base.Initialize();
            if (es != ErrorStatus.OK) return es;
            es = askForBlock(Texts.get("IDS_ResetBasePoint_SelectBlockPrompt"));
            if (es != ErrorStatus.OK) return es;
            es = askForBasePoint(Texts.get("IDS_ResetBasePoint_PromptForPoint"));
            if (es != ErrorStatus.OK) return es;
            return ErrorStatus.OK;
        }
        /// <summary>
        /// Any exception from the point prompt, such as a cancelled pick, is reported as UserBreak,
        /// and _basePoint keeps its earlier value.
        /// </summary>
        private ErrorStatus askForBasePoint(string prompt)
        {
            try
            {
                PointSelector selector = new PointSelector(prompt);
                selector.Evaluate();
                _basePoint = selector.Selected;
                return ErrorStatus.OK;
            }
            catch (Exception)
            { return ErrorStatus.UserBreak; }
        }
        private bool IsInitialized()
        {
            if (_refId.IsValid == false) return false;
            Point3d? c = _basePoint;
            if (c == null) return false;
            return true;
        }
    }
}
