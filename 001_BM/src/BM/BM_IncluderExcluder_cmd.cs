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
    /// entities; a subclass fills runer, _refId and _items.
    /// </summary>
    public class BM_IncluderExcluder_cmd : BM_ref_cmd
    {
        protected ObjectIdCollection _items  = new ObjectIdCollection();
        public BlockEntityIncEx runer;
        
        protected void Evaluate( )
        {
            if( Initialize() == ErrorStatus.OK ) {
                try {
                    if( !IsInitialized() )
                        return;
                    
                    // Reference and Items must be set before runer.Evaluate is called.
                    runer.Reference = _refId;
                    runer.Items = _items;
                    runer.Evaluate();
                    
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
            if( runer == null)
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
