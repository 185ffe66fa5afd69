using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

using BM;

namespace BM
{
    /// <summary>
    /// Shared flow for commands that apply a BlockEntityIncEx to one block reference and a set of
    /// entities; a subclass fills runner, _refId and _items.
    /// </summary>
    public class BM_IncluderExcluder_cmd : BM_ref_cmd
    {
        protected ObjectIdCollection _items  = new ObjectIdCollection();
        public BlockEntityIncEx runner;
        
        protected void Evaluate( )
        {
            if( Initialize() == ErrorStatus.OK ) {
                try {
                    if( !IsInitialized() )
                        return;
                    
                    // Reference and Items must be set before runner.Evaluate is called.
                    runner.Reference = _refId;
                    runner.Items = _items;
                    runner.Evaluate();
                    
                    Finalize();
                }
                catch( System.Exception e) {
                    // A user break ends the command quietly, without printing or regenerating.
                    if( e is ZWLibrary.UserBreakError )
                        return;
                    ZWLibrary.ZWPrinter.Print(e);
                }
            }
        }
        protected virtual bool IsInitialized( )
        {
            if( _refId.IsNull)
                return false;
            if( runner == null)
                return false;
            
            return true;
        }
        protected override void Finalize( )
        {
            ZWLibrary.Regen.Run();
            base.Finalize();
        }
    }
}
