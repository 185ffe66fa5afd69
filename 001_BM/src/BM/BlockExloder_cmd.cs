/*
 * Explodes selected block references, taking the active selection or prompting for one. In a
 * single transaction it explodes each block reference through the Block wrapper and then erases
 * it. The whole run happens under the document lock taken in Run.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.Runtime;
using Exception = System.Exception;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;
using DatabaseServices = ZwSoft.ZwCAD.DatabaseServices;
using Geometry = ZwSoft.ZwCAD.Geometry;
using ApplicationServices = ZwSoft.ZwCAD.ApplicationServices;

namespace BM
{
    public class BlockExloder_cmd : BM_cmd
    {
        private DatabaseServices.ObjectIdCollection _items;
        protected PickStyle _pickmem;

        [CommandMethod("BlockManager:ExplodeBlock")]
        public static void Run()
        {
            BlockExloder_cmd cmd = new BlockExloder_cmd();
            using (Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            { cmd.Evaluate(); }
        }
        protected override string cmdName()
        { return "BlockManager:ExplodeBlock"; }

        /// <summary>
        /// Initialize's status is not checked, so when it stops before selecting, _items stays null
        /// and Evaluate returns. Finalize runs in finally on every path.
        /// </summary>
        private void Evaluate()
        {
            try
            {
                Initialize();
                if (_items == null || _items.Count == 0)
                    return;
                using (DatabaseServices.Transaction tr = Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    DatabaseServices.ObjectIdCollection exploded = new DatabaseServices.ObjectIdCollection();
                    foreach (DatabaseServices.ObjectId id in _items)
                    {
                        // Selected objects that are not block references give null and are
                        // skipped, so a mixed selection explodes only its blocks.
                        DatabaseServices.BlockReference br = tr.GetObject(id, DatabaseServices.OpenMode.ForWrite, false) as DatabaseServices.BlockReference;
                        if (br == null) continue;
                        Block myBlock = new Block(br.ObjectId);
                        myBlock.Explode(tr, ref exploded);
                        myBlock.Erase();
                    }
                    tr.Commit();
                }
            }
            catch (Exception e)
            {
                if (!(e is BM_NothingSelectedException))
                    ZWPrinter.Print(e);
            }
            finally { Finalize(); }
        }

        /// <summary>
        /// _items is assigned only for a non-empty selection, so a null or empty result leaves it
        /// unset and Evaluate does nothing.
        /// </summary>
        protected override ErrorStatus Initialize()
        {
            ErrorStatus es = base.Initialize();
            if (es != ErrorStatus.OK) return es;
            ZWDrawing.Focus();
            DatabaseServices.ObjectIdCollection sset = SSGet.GetActive();
            if (sset == null || sset.Count == 0)
            {
                ZWDrawing.Focus();
                sset = SSGet.Select(Texts.get("IDS_SelectEntitiesToExplode"));
            }
            if (sset != null && sset.Count > 0)
                _items = sset;
            return ErrorStatus.OK;
        }
    }
}
