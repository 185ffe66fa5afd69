/*
 * Removes entities from a block using a BlockEntityExcluder, which the constructor sets as the
 * runner. Initialize asks for the block reference and then for the entities. The inherited
 * Evaluate passes _refId and _items to the runner.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

using BM;
using ZWLibrary;

namespace BM
{
    public class RemoveFromBlock_cmd :  BM_IncluderExcluder_cmd
    {
        internal static void Run( )
        {
            RemoveFromBlock_cmd cmd = new RemoveFromBlock_cmd();
            cmd.Evaluate();
        }
        internal RemoveFromBlock_cmd( )
        {
            runner = new BlockEntityExcluder();
        }
        protected override ErrorStatus Initialize()
        {
            ErrorStatus e =  base.Initialize();
            if( e != ErrorStatus.OK ) 
                return e;

            // The result of askForBlock is ignored, and Initialize returns OK either way; the
            // inherited IsInitialized check on _refId decides whether anything runs.
            askForBlock(Texts.get("IDS_RemoveFromBlock_PromptForBlock"));

            ObjectIdCollection ids = ZWLibrary.SSGet.GetActive();
            if( ids != null && ids.Count > 1 && _items == null) {
                _items = new ObjectIdCollection();
                ObjectIdCollectionExtender.Add(_items, ids);
            }
            askForEntities(Texts.get("IDS_RemoveFromBlock_PromptForEntities"));

            return ErrorStatus.OK;
        }
        private void askForEntities(string prompt)
        {
            if( _items == null)
                _items = new ObjectIdCollection();
            // The prompt only appears when no items are set yet, and it adds one picked nested
            // entity.
            if( _items.Count > 0)
                return;
            ObjectId entId = NestedSelector.AskForNestedItems(prompt);
            _items.Add(entId);
        }

    }
}
