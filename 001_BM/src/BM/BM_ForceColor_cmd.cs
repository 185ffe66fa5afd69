/*
 * Asks once for a color, then repeatedly takes a set of blocks and applies that color to each one
 * through BM_ForceColor. The loop ends when a round leaves the selection null or empty, and
 * Finalize then regenerates the drawing. Each round runs under a document lock and a single
 * transaction. The selection is then cleared so the next round does not reuse it. Nothing runs
 * unless Initialize succeeds, which needs both the base initialization and a confirmed color.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

using ZWLibrary;
using BM;

namespace BM
{
    public class BM_ForceColor_cmd : BM_ref_cmd
    {
        private Color color { get; set; }
        private ObjectIdCollection selected;

        [CommandMethod("BlockManager:ForceColor")]
        static public void Run( )
        {
            try {
                BM_ForceColor_cmd cmd = new BM_ForceColor_cmd();
                cmd.Evaluate();
            } catch( System.Exception e ) {
                ZWPrinter.Print(e);
            }
        }

        protected override string cmdName( ) { return "BlockManager:ForceColor"; }

        private void Evaluate( )
        {
            if( Initialize() == ErrorStatus.OK ) {
                try {
                    // The loop only ends through IsInitialized or an exception. A cancelled pick
                    // leaves selected null on the first round, or empty after the clear at the end
                    // of an earlier round, so the loop stops.
                    while( true ) {
                        askForBlocks(Texts.get("IDS_ForceColor_PromptForBlock"));
                        if( !IsInitialized() )
                            break;
                        Document  doc =  Core.Application.DocumentManager.MdiActiveDocument;
                        Database  db = doc.Database;

                        using( doc.LockDocument() ) {
                            using( Transaction tr = db.TransactionManager.StartTransaction() ) {
                                foreach( ObjectId o in selected )
                                    new BM_ForceColor(o) { tr = tr, Color = color }.Evaluate();
                                // Commits once for all selected references. If any BM_ForceColor
                                // throws, the transaction is disposed without committing, the
                                // catch below prints the error, and Finalize is skipped.
                                tr.Commit();
                            }
                        }
                        selected.Clear();
                        ZWLibrary.SSGet.ClearSelection();
                    }
                    Finalize();
                }
                catch( System.Exception e ) {
                    ZWPrinter.Print( e );
                }
            }
        }

        protected virtual ErrorStatus askForBlocks(string prompt)
        {
            try {
                // Ids already selected in the editor are used as they are; otherwise the user
                // picks a single block.
                selected = ZWLibrary.SSGet.GetActive();
                if( selected == null ) {
                    BlockSelector block = new BlockSelector(prompt, Texts.get("IDS_ResetBasePoint_SelectBlockReject"));
                    block.Evaluate();
                    selected = new ObjectIdCollection();
                    selected.Add(block.Selected);
                    return ErrorStatus.OK;
                }
            }
            catch( System.Exception ) {
                // Evaluate ignores this return value and only looks at the state of selected
                // afterwards.
                return ErrorStatus.UserBreak;
            }

            return ErrorStatus.OK;
        }

        private bool IsInitialized() {
            if( color == null)
                return false;
            if( selected == null)
                return false;
            if( selected.Count == 0 )
                return false;
            return true;
        }
        protected override ErrorStatus Initialize( )
        {
            ErrorStatus res = base.Initialize();
            if( res != ErrorStatus.OK )
                return res;
            color = SelectColor();
            if( color == null )
                return ErrorStatus.UserBreak;
            return ErrorStatus.OK;
        }
        private static Color SelectColor( )
        {
            ColorDialog colorDialog = new ColorDialog();
            // A null color means the dialog was not confirmed, and Initialize then returns
            // UserBreak.
            return ( colorDialog.ShowModal() != true ) ? null : colorDialog.Color;
        }
        protected override void Finalize( )
        {
            ZWLibrary.Regen.Run();
            base.Finalize();
        }

    }
}
