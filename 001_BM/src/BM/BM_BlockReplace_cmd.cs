/*
 * Applies NewName to a selected reference's block through one of three BM_BlockRenamer strategies.
 * Initialize picks BM_BlockReplacer when no block of that name exists; otherwise the user's answer
 * selects BM_BlockReplicator or BM_BlockOverwriter. Evaluate then runs the chosen strategy inside
 * one transaction under a document lock and finalizes. The caller must set NewName before
 * Evaluate.
 */
using System;
using System.Windows.Forms;
using Library;
using Library.Dialog;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using Exception = System.Exception;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace BM
{
    class BM_BlockReplace_cmd : BM_ref_cmd
    {
        public enum Modes { CANCELED=0, REPLACE, OVERWRITE , UNKONOWN }

        public string NewName { get; set; }
        public Modes State { get { return _mode; } }

        private Modes _mode = Modes.UNKONOWN;
        public BM_BlockRenamer Replacer;

        /// <summary>
        /// Cancelling the dialog throws UserBreakError, which ends the command silently, while
        /// other exceptions are printed. Finalize runs only after a committed transaction, so any
        /// early return or exception skips it.
        /// </summary>
        internal void Evaluate()
        {
            try
            {
                if (Initialize() != ErrorStatus.OK)
                    return;
                if (!IsInitialized())
                    return;
                Document doc = Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                    {
                        Replacer.Evaluate(tr);
                        tr.Commit();
                    }
                }
                Finalize();
            }
            catch (Exception e)
            {
                if (e is UserBreakError) return;

                ZWPrinter.Print(e);
            }
        }

        protected override ErrorStatus Initialize()
        {
            ErrorStatus es = base.Initialize();
            if (es != ErrorStatus.OK) return es;
            // _mode is set only on a name clash; without one it stays UNKONOWN.
            if (Blocks.Has(NewName))
            {
                _mode = askIfReplace();
                if (_mode == Modes.CANCELED)
                    throw new UserBreakError();
                else if (_mode == Modes.REPLACE)
                    Replacer = new BM_BlockReplicator();
                else if (_mode == Modes.OVERWRITE)
                    Replacer = new BM_BlockOverwriter();
                else throw new System.EntryPointNotFoundException();
            }
            else
            { Replacer = new BM_BlockReplacer(); }
            Replacer.NewName = NewName;
            Replacer.BaseRef = BaseRef;
            return ErrorStatus.OK;
        }

        /// <summary>
        /// Yes maps to replace, No to overwrite, and any other result, including closing the
        /// dialog, to cancel. The form is disposed when the using block ends.
        /// </summary>
        private Modes askIfReplace()
        {
            using (Form frm = new QuestionDialog(Texts.get("IDS_BlockReplace_Caption"), Texts.get("IDS_BlockReplace_Question"),
                Texts.get("IDS_Replace"), Texts.get("IDS_Overwrite"), Texts.get("IDS_Cancel")))
            {
                frm.ShowDialog();
                switch (frm.DialogResult)
                {
                    case DialogResult.Yes:
                        return Modes.REPLACE;
                    case DialogResult.No:
                        return Modes.OVERWRITE;
                    default:
                        return Modes.CANCELED;
                }
            }
        }
        protected override void Finalize()
        {
            base.Finalize();
            Regen.Run();
        }
        /// <summary>
        /// Any false result makes Evaluate return before a transaction is opened.
        /// </summary>
        private bool IsInitialized()
        {
            if (string.IsNullOrEmpty(NewName)) return false;
            if (!BaseRef.IsValid) return false;
            if (Replacer == null) return false;
            return true;
        }
    }
}
