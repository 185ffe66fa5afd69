/*
 * Turns selected entities into a new block, taking the active selection or prompting for one. In
 * one transaction it builds a uniquely named block definition whose base point is the lowest
 * corner of their extents. It inserts a reference at that point in the current space and erases
 * the originals. An empty selection ends the command quietly through BM_NothingSelectedException.
 */
using System;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Exception = System.Exception;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace BM
{
    public class BlockCreator_cmd : BM_cmd
    {
        [CommandMethod("BlockManager:CreateBlock")]
        public static void Run()
        {
            BlockCreator_cmd cmd = new BlockCreator_cmd();
            cmd.Evaluate();
        }

        /// <summary>
        /// Each access builds a new generator with the localized prefix, and the name is requested
        /// inside the creating transaction.
        /// </summary>
        private INameGenerator NameGenerator
        { get { return new BlockUniqueNameGenerator( Texts.get("IDS_CreateBlockPrefix")); } }

        protected override string cmdName()
        { return "BlockManager:CreateBlock"; }

        protected override ErrorStatus Initialize()
        {
            ErrorStatus es = base.Initialize();
            if (es != ErrorStatus.OK) return es;
            return ErrorStatus.OK;
        }
        /// <summary>
        /// Finalize sits in the finally block, so it follows every outcome once Initialize has
        /// succeeded; a failed Initialize returns before the try.
        /// </summary>
        private void Evaluate()
        {
            if (Initialize() != ErrorStatus.OK)
                return;
            try
            {
                Document doc = Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    ObjectIdCollection sset = SSGet.GetActive();
                    if (sset == null || sset.Count == 0)
                    {
                        ZWDrawing.Focus();
                        sset = SSGet.Select(Texts.get("IDS_SelectEntitiesToBlock"));
                    }
                    if (sset == null || sset.Count == 0)
                        throw new BM_NothingSelectedException();

                    // Definition, reference and erasure share one transaction. If any step throws,
                    // Commit is skipped and disposing the transaction discards every change.
                    using (Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        Point3d bp = calBasePoint(sset, tr);
                        ObjectId recID = BlockFactory.Create(NameGenerator.GetName(tr), sset, bp, tr);
                        new BlockReference(bp, recID).Insert(HostApplicationServices.WorkingDatabase.CurrentSpaceId, tr);
                        new Erasor(sset).Run(tr);
                        tr.Commit();
                    }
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
        /// Only each entity's MinPoint is collected, which is enough because only the bound's
        /// MinPoint is returned. For example, extents starting at (2,5,0) and (4,1,0) give (2,1,0).
        /// Ids that are not entities, or whose extents throw, are skipped.
        /// </summary>
        private Point3d calBasePoint(ObjectIdCollection sset, Transaction tr)
        {
            if (sset == null) return Point3d.Origin;
            if (sset.Count == 0) return Point3d.Origin;
            // With nothing added, the extents' default MinPoint (the origin) is returned. The
            // default extents hold the origin, so the first point replaces them.
            Extents3d bound = new Extents3d();
            bool found = false;
            foreach (ObjectId id in sset)
            {
                try
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead, false) as Entity;
                    if (ent == null) continue;
                    Point3d min = ent.GeomExtents.MinPoint;
                    if (found) bound.AddPoint(min);
                    else bound = new Extents3d(min, min);
                    found = true;
                }
                catch (Exception)
                { }
            }
            return bound.MinPoint;
        }
    }
}
