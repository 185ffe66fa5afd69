/*
 * Rebuilds the definition named NewName as a copy of the base reference's definition, then lets
 * the inherited Evaluate insert a matching reference and erase the base. Every helper reads
 * through _tr, so Evaluate sets it first. The rebuild empties NewDef, copies the base entities in,
 * then shifts each entity by the gap between the two origins.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZWLibrary;

namespace BM
{
    internal class BM_BlockOverwriter : BM_BlockReplicator
    {
        internal override void Evaluate(Transaction tr)
        {
            _tr = tr;
            // The definition must be rebuilt before base.Evaluate, because the inserted reference
            // takes its geometry from NewDef. A definition overwritten by itself is left as it is.
            if (NewDef.ObjectId != BlockFactory.ByReference(BaseRef, _tr).ObjectId)
                prepareDef();
            base.Evaluate(_tr);
        }

        private void prepareDef()
        {
            // Emptying must come first; done after the insert, it would also delete the copies.
            removeOldItems();
            insertNewItems();
            moveNewItems();
        }

        private void removeOldItems()
        {
            NewDef.RemoveAllEntities(_tr);
        }

        private void insertNewItems()
        {
            var baseEntities = BlockFactory.ByReference(BaseRef, _tr).GetEnumerator();
            NewDef.Insert(baseEntities);
        }

        private void moveNewItems()
        {
            var xform = getDisplacement();
            var iter = NewDef.GetEnumerator();
            while (iter.MoveNext())
            {
                // Every id is a fresh copy here, because the old items were removed beforehand.
                var id = iter.Current;
                var ent = _tr.GetObject(id, OpenMode.ForWrite, false) as Entity;
                ent.TransformBy(xform);
            }
        }

        private Matrix3d getDisplacement()
        {
            var baseDef = BlockFactory.ByReference(BaseRef, _tr);
            // E.g. a base origin of (0,0,0) and a NewDef origin of (10,5,0) move each copied
            // entity by (10,5,0).
            return Matrix3d.Displacement(NewDef.Origin - baseDef.Origin);
        }
    }
}
