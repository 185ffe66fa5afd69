/*
 * Forces one color onto a block reference, its attribute references and the entities of its
 * definition, and recurses into nested references. Before calling Evaluate, the caller sets tr,
 * which it opens and commits itself, and Color. The recursion passes both down.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    class BM_ForceColor
    {
        private ObjectId _refId;


        public BM_ForceColor(ObjectId selected)
        {
            _refId = selected;
        }
        public Color Color { get; set; }
        public Transaction tr;

        internal void Evaluate()
        {
            var reference = tr.GetObject(_refId, OpenMode.ForWrite) as BlockReference;
            // Ids that are not block references, or whose definition cannot be opened, are left
            // untouched.
            if (reference == null) return;
            var def = tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
            if (def == null) return;
            reference.Color = Color;

            foreach (var attribs in reference.AttributeCollection)
                ((Entity) tr.GetObject((ObjectId) attribs, OpenMode.ForWrite)).Color = Color;

            // These changes land in the shared definition, so every reference to this block shows
            // the new color.
            foreach (var element in def)
            {
                var entity = tr.GetObject(element, OpenMode.ForWrite) as Entity;
                if (entity is MText)
                {
                    var mtext = (MText) entity;
                    // Inline color codes in MText would otherwise override the entity color.
                    mtext.RemoveColorFormatting();
                    mtext.Color = Color;
                    var temp = mtext.Contents;
                    continue;
                }

                // Attribute definitions are skipped here; the reference's own attribute references
                // were colored above.
                if (entity is AttributeDefinition)
                    continue;

                if (entity is BlockReference)
                {
                    // A fresh instance recolors the nested reference, its attributes and its
                    // definition, sharing this transaction.
                    var nested = new BM_ForceColor(element) { tr = tr, Color = Color };
                    nested.Evaluate();
                    entity.Color = Color;
                    continue;
                }

                entity.Color = Color;
            }
        }
    }

}
