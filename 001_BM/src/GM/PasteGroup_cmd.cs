/*
 * Pastes clipboard contents as a group. The last entity is noted and the paste-as-block command is
 * run. If a new last entity appears, it is exploded, its parts are grouped and the pasted block is
 * erased. The class derives from GM_cmd only, so it never takes the mediator lock.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using Library;
using ZwSoft.ZwCAD.Internal;
using ZWLibrary;

namespace GM
{
    public class PasteGroup_Cmd : GM_cmd
    {
        /// <summary>
        /// Last entity before the paste, compared with the last entity afterwards to tell whether
        /// anything was pasted.
        /// </summary>
        private ObjectId _last;
        /// <summary>
        /// The pasted block reference, which is exploded and then erased by CleanUp.
        /// </summary>
        private ObjectId _asBlock;
        /// <summary>
        /// Filled by Block.Explode; stays null when nothing was pasted or the block could not be
        /// read.
        /// </summary>
        private ObjectIdCollection _items;

        [CommandMethod("Group:Paste")]
        static public void Run()
        {
            var cmd = new PasteGroup_Cmd();

            if (cmd.Initialize() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return;
            }
            if (!cmd.Evaluate())
            {
                return;
            }
            // Reached only when a group was made from the exploded parts.
            cmd.CleanUp();
        }
        override protected string cmdName()
        {
            return "Group:Paste";
        }
        
        private PasteGroup_Cmd() : base(){
        }

        private void CleanUp()
        {
            new Block(_asBlock).Erase();
        }

        override protected ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize()
        {

            var e = base.Initialize();
            if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return e;
            }
            _last = Utils.EntLast();
            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        private bool Evaluate()
        {
            pasteAsBlock();
            explode();
            if (!joinAsGroup())
            {
                return false;
            }
            return true;
        }

        private void explode()
        {
            _asBlock = Utils.EntLast();

            // An unchanged last entity means the paste added nothing, so there is nothing to
            // explode.
            if (_last.Equals(_asBlock))
            {
                return;
            }

            var block = new Block(_asBlock);
            if (!block.IsInitialized())
            {
                return;
            }
            block.Explode(ref _items);
        }

        private void pasteAsBlock()
        {
            var args = new ResultBuffer();
            args.Add(new TypedValue(5005, "._PASTEBLOCK"));
            // Runs synchronously so the pasted block exists by the time explode reads the last
            // entity.
            Cmd.ExecuteSynchronously(args);
        }

        /// <summary>
        /// Fails when nothing was pasted and exploded, so no group is made and nothing is erased.
        /// </summary>
        private bool joinAsGroup()
        {
            if (_items == null)
            {
                return false;
            }
            GroupFactory.Create(_items);
            return true;
        }
    }
}
