/*
 * Moves a set of drawing entities out of, or into, the block definition behind a given block
 * reference. Both operations share a base that holds the reference id, the entity ids and a
 * status. Each Evaluate checks that these are set, locks the active document, works inside one
 * transaction and commits only when nothing threw. The includer rejects non-uniformly scaled
 * references, then maps the entities from their world placement into definition coordinates before
 * inserting them. The excluder hands the entities to the definition for removal.
 */
using System;
using System.Collections.Generic;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

using ZWLibrary;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;


namespace BM
{
    public abstract class BlockEntityIncEx
    {
        internal abstract void Evaluate();

        public ObjectId Reference { get; set; }

        /// <summary>
        /// False on a null reference or on a null or empty Items collection; Evaluate then returns
        /// without touching the drawing or Status.
        /// </summary>
        protected virtual bool IsInitialized()
        {
            if (Reference.IsNull)
                return false;

            if (Items is null)
                return false;

            if (Items.Count == 0)
                return false;

            return true;
        }

        public ObjectIdCollection Items { get; set; }


        /// <summary>
        /// Stays NotApplicable when Evaluate returns early or throws; only the includer moves it to
        /// NotUniformlyScaledBlock or OK.
        /// </summary>
        public ErrorStatus Status = ErrorStatus.NotApplicable;
    }

    class BlockEntityExcluder : BlockEntityIncEx
    {
        internal override void Evaluate()
        {
            if (!IsInitialized())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock loc = doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTableRecord block = BlockFactory.ByReference(Reference, tr);
                        BlockReference reference = tr.GetObject(Reference, OpenMode.ForRead, false) as BlockReference;
                        Matrix3d initialTransform = reference.BlockTransform;

                       block.Remove(Items, tr);
                    }
                    catch (System.Exception ex)
                    {
                        // Nothing is committed, so a failed removal leaves the definition as it was.
                        ZWPrinter.Print(ex);
                        return;
                    }
                    tr.Commit();
                }
            }
        }
    }

    class BlockEntityIncluder : BlockEntityIncEx
    {
        internal override void Evaluate()
        {
            if (!IsInitialized())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock loc = doc.LockDocument())
            {
                using (Transaction tr = TransManager.Start())
                {
                    try
                    {
                        BlockTableRecord block = BlockFactory.ByReference(Reference, tr);

                        BlockReference reference = tr.GetObject(Reference, OpenMode.ForRead, false) as BlockReference;
                        Matrix3d initialTransform = reference.BlockTransform;

                        // Nie obsuuguje non uniform scale bo blok musialby sie stac entita typu ellipse
                        if (!reference.ScaleFactors.IsProportional())
                        {
                            Status = ErrorStatus.NotUniformlyScaledBlock;
                            // Committing with no changes ends the transaction normally, and the
                            // caller learns of the refusal through Status.
                            tr.Commit();
                            return;
                        }                   

                        // GetScale yields the single factor of a uniformly scaled transform, which
                        // the check above guarantees.
                        double 
                            scale = initialTransform.GetScale();
                        Entities items = new Entities(Items);

                        // The three transforms undo the reference's placement: shift, then scale,
                        // then rotation, all about the definition origin. Example: a reference at
                        // (10,0,0) with scale 2, rotated 90°, and a definition origin at 0. A
                        // point at (10,2,0) becomes (0,2,0), then (0,1,0), then (1,0,0), which
                        // that reference draws back at (10,2,0).
                        Matrix3d toBlockOrigin = Matrix3d.Displacement(block.Origin - reference.Position);
                        items.TransformBy(toBlockOrigin, tr);
                        Matrix3d unscale = Matrix3d.Scaling(1d / scale, block.Origin);
                        items.TransformBy(unscale, tr);
                        Matrix3d unrotate = Matrix3d.Rotation(-reference.Rotation, reference.Normal, block.Origin);
                        items.TransformBy(unrotate, tr);
                        block.Insert(Items);
                        Status = ErrorStatus.OK;
                    }
                    catch (System.Exception ex)
                    {
                        // Nothing is committed, so the items keep their place in the drawing.
                        ZWPrinter.Print(ex);
                        return;
                    }

                    tr.Commit();
                }
            }
        }


    }
}
