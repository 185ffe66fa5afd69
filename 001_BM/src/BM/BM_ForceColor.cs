using ZWLibrary;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    /// <summary>
    /// Forces one colour onto a reference, its attributes and everything in its definition,
    /// recursing into nested references.
    /// </summary>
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
            if (reference == null) return;
            var def = tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
            if (def == null) return;
            reference.Color = Color;

            foreach (var attribs in reference.AttributeCollection)
                ((Entity) tr.GetObject((ObjectId) attribs, OpenMode.ForWrite)).Color = Color;

            // The definition's entities are changed, so every reference to this definition takes
            // the new colour, not just the selected one.
            foreach (var element in def)
            {
                var eReference = tr.GetObject(element, OpenMode.ForWrite) as Entity;
                if (eReference is MText)
                {
                    var mtext = (MText) eReference;
                    // Inline colour codes in MText would override the entity colour, so they are
                    // stripped first.
                    mtext.RemoveColorFormating();
                    mtext.Color = Color;
                    var temp = mtext.Contents;
                    continue;
                }

                // Definition attributes are skipped here; the reference's own attribute objects
                // are coloured above.
                if (eReference is AttributeDefinition)
                    continue;

                if (eReference is BlockReference)
                {
                    // A nested reference is handled recursively with the same transaction, so
                    // circular nesting would never stop.
                    var a = new BM_ForceColor(element) { tr = tr, Color = Color };
                    a.Evaluate();
                    eReference.Color = Color;
                    continue;
                }

                eReference.Color = Color;
            }
        }
    }

}
