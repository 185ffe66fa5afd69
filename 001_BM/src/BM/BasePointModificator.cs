/*
 * Moves the base point of a block definition to a new point placed relative to one of its
 * references, while leaving every reference's geometry where it was. The distance between the
 * reference position and the new point is resolved into the definition's own axes as X and Y. All
 * entities of the definition are shifted by that offset. Each reference of the definition is then
 * moved by the opposite offset carried through its own transform. Everything happens in one
 * transaction committed only when nothing throws.
 */
using System;

using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

using ZWLibrary;
using ZwSoft.ZwCAD.Runtime;

namespace BM
{
    class BasePointModificator
    {
        ObjectId _refId;
        Point3d _newOrigin;
        BlockTableRecord _def;



        /// <summary>
        /// Loaded by Evaluate. Position and every offset property below read it live, so they are
        /// valid only after that load.
        /// </summary>
        BlockReference _reference;
        Point3d Position { get {return _reference.Position; } }

        /// <summary>
        /// Compared directly with the reference position, so it is given in the same world
        /// coordinates.
        /// </summary>
        public Point3d NewOrigin
        {
            get{
                return _newOrigin;
            }
            set
            {
                _newOrigin = value;
            }
        }
        
        internal ObjectId Reference
        {
            get
            {
                return _refId;
            }
            set
            {
                _refId = value;
            }
        }

        /// <summary>
        /// Only the reference id is tested here; a reference that fails to open is caught after the
        /// transaction starts.
        /// </summary>
        bool IsInitialized()
        {
            if (!_refId.IsValid)
                return false;
            if (NewOrigin.Equals(null))
                return false;
            return true;
        }
        
        internal void Evaluate()
        {
            try
            {
                if (!IsInitialized())
                    return;

                Document doc = Application.DocumentManager.MdiActiveDocument;

                using (DocumentLock docLock = doc.LockDocument())
                {
                    using (Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            _reference = tr.GetObject(_refId, OpenMode.ForRead, false) as BlockReference;
                            if (_reference == null)
                                throw new System.Exception(ErrorStatus.NotApplicable.ToString());

                            // A new origin within 1e-06 of the current position changes nothing,
                            // and the transaction is disposed without commit.
                            if (Position.DistanceTo(NewOrigin) < 1e-06)
                                return;

                            _def = tr.GetObject(_reference.BlockTableRecord, OpenMode.ForWrite, false) as BlockTableRecord;
                            if (_def == null)
                                throw new System.Exception(ErrorStatus.NotApplicable.ToString());

                            // X and Y are recomputed from the reference on every read. The entity
                            // shift here and the reverse vector below must both be taken before
                            // moveReferences moves that same reference, or the offset would
                            // differ.
                            transformEntities(tr);

                            // The new base point in definition units: the opposite of the shift
                            // given to the definition's entities.
                            Vector3d RefTransVector = new Vector3d(-X, -Y, 0);

                            /// All the geometry is transformed but the position point does not move so its updated:

                            moveReferences(tr, RefTransVector);
                        }
                        catch (System.Exception ex)
                        {
                            // Nothing is committed, so the definition keeps its entities in place.
                            ZWPrinter.Print(ex);
                            return;
                        }

                        tr.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        /// <summary>
        /// Virtual so the talkative variant can print its figures after the shift. Every entity of
        /// the definition is opened for write and shifted by the same matrix.
        /// </summary>
        protected virtual void transformEntities(Transaction tr)
        {
            Matrix3d entityTrans = entMatrix;
            foreach (var entId in _def)
            {
                Entity entity = tr.GetObject(entId, OpenMode.ForWrite, false) as Entity;
                entity.TransformBy(entityTrans);
            }
        }

        /// <summary>
        /// Every reference to this definition, including nested ones, is moved by the offset turned
        /// and scaled by its own transform so the geometry stays in place. Attributes are moved back
        /// by the same amount. A reference that fails is skipped silently, and the loop continues.
        /// </summary>
        private void moveReferences(Transaction tr, Vector3d transVector)
        {
            ObjectIdCollection blockReferencesIds = _def.GetBlockReferenceIds(true, true);
            foreach (ObjectId brId in blockReferencesIds)
            {
                try
                {
                    BlockReference br = tr.GetObject(brId, OpenMode.ForWrite, false) as BlockReference;
                    if (br == null)
                        continue;
                    Matrix3d transformM;
                    ObjectId idBTR = br.BlockTableRecord;
                    // Only references whose own definition is this one are moved.
                    if (!idBTR.Equals(_def.ObjectId))
                        continue;
                    // Transforming a vector applies the reference's rotation, scale and normal but
                    // not its position, so the offset in definition units becomes this reference's
                    // world shift. With scale 2 and no rotation, (-2,0,0) becomes (-4,0,0).
                    transformM = Matrix3d.Displacement(transVector.TransformBy(br.BlockTransform));
                    br.TransformBy(transformM);
                    AttributeCollection attCol = br.AttributeCollection;
                    foreach (ObjectId id in attCol)
                    {
                        AttributeReference attRef = tr.GetObject(id, OpenMode.ForWrite, false) as AttributeReference;
                        attRef.TransformBy(transformM.Inverse());
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// The shift has no Z part, so the base point moves only in the definition's XY plane.
        /// </summary>
        Matrix3d entMatrix
        {
            get
            {
                return Matrix3d.Displacement(new Vector3d(X, Y, 0));
            }
        }

        /// <summary>
        /// The distance is split along the definition's axes using the angle relative to the
        /// reference rotation. Example: distance 4, X scale 2 and Alfa - Beta = 0 give L = 2, X = 2
        /// and Y = 0; at 90° X is about 0 and Y equals Ly.
        /// </summary>
        protected double X { get { return L * Math.Cos(Alfa - Beta); } }
        protected double Y { get { return Ly * Math.Sin(Alfa - Beta); } }
        /// <summary>
        /// Dividing by the reference scale turns world distance into definition units. X uses the X
        /// scale and Y the Y scale, so each axis gets its own length under non-uniform scaling.
        /// </summary>
        protected double L { get { return Position.DistanceTo(NewOrigin) * (1 / (_reference.ScaleFactors.X)); } }
        protected double Ly { get { return Position.DistanceTo(NewOrigin) * (1 / (_reference.ScaleFactors.Y)); } }

        #region Settings

        double unitsFactor { get { return _reference.UnitFactor; } }
        #endregion Settings

        #region Base
        /// <summary>
        /// Alfa comes from the two points and Beta is the reference rotation in radians, so their
        /// difference gives the direction in the definition's unrotated axes.
        /// </summary>
        protected double Alfa { get { return AngleCalculator.AngleOXInRadians(NewOrigin, Position); } }
        protected double Beta { get { return _reference.Rotation; } }
        #endregion
    }

    /// <summary>
    /// Performs the same operation, but after the shift it prints L, both angles in radians and
    /// degrees, and X and Y through ZWPrinter.
    /// </summary>
    class BasePointModificator_talkative : BasePointModificator
    {
        protected override void transformEntities(Transaction tr)
        {
            base.transformEntities(tr);

            ZWPrinter.NewLine();
            ZWPrinter.Print("L: " + L);
            ZWPrinter.NewLine();
            ZWPrinter.Print("Alfa: " + (Alfa));
            ZWPrinter.NewLine();
            ZWPrinter.Print("Alfa w stopniach : " + Angle.ByRadian(Alfa).Degree.ToString());
            ZWPrinter.NewLine();
            ZWPrinter.Print("Beta: " + (Beta));
            ZWPrinter.NewLine();
            ZWPrinter.Print("Beta w stopniach: " + Angle.ByRadian(Beta).Degree.ToString());
            ZWPrinter.NewLine();
            ZWPrinter.Print("X: " + (X));
            ZWPrinter.NewLine();
            ZWPrinter.Print("Y: " + (Y));
        }
    }
}
