/*
 * Inserts a reference to a new definition that copies an existing reference's space, placement and
 * display properties, then carries attribute texts across by tag. All work runs in the caller's
 * transaction, which must stay open during Insert and be committed afterwards for the change to
 * last. NewRef holds the new reference's id after Insert. Tags are looked up ignoring case, and a
 * repeated tag on the old reference contributes only its first text.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Places a reference to another definition exactly as a given reference is placed: same
    /// space, position, rotation, scale, normal, layer, colour and linetype. Attributes with a
    /// tag the given reference also has take its texts.
    /// </summary>
    public class BlockInserterTheSameAs : IBlockInserter
    {
        private readonly BlockTableRecord _newDef;
        private readonly ObjectId _baseRef;
        private readonly Transaction _tr;

        public BlockInserterTheSameAs(BlockTableRecord newDef, ObjectId baseRef, Transaction tr)
        {
            _newDef = newDef;
            _baseRef = baseRef;
            _tr = tr;
        }

        public ObjectId NewRef { get; private set; }

        public void Insert()
        {
            var model = (BlockReference)_tr.GetObject(_baseRef, OpenMode.ForRead);
            var reference = new BlockReference(model.Position, _newDef.ObjectId);
            reference.Normal = model.Normal;
            reference.Rotation = model.Rotation;
            reference.ScaleFactors = model.ScaleFactors;
            reference.Layer = model.Layer;
            reference.Color = model.Color;
            reference.Linetype = model.Linetype;
            // This gives the new reference its definition's non-constant attributes with their
            // default texts, which the loop below may overwrite.
            NewRef = reference.Insert(model.OwnerId, _tr);

            Dictionary<string, string> texts = attributeTexts(model);
            if (texts.Count == 0)
                return;
            foreach (ObjectId id in reference.AttributeCollection)
            {
                var attribute = (AttributeReference)_tr.GetObject(id, OpenMode.ForWrite);
                string text;
                // Attributes whose tag the old reference lacks keep their default text.
                if (texts.TryGetValue(attribute.Tag, out text))
                    attribute.TextString = text;
            }
        }

        private Dictionary<string, string> attributeTexts(BlockReference model)
        {
            var texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (model.AttributeCollection == null)
                return texts;
            foreach (ObjectId id in model.AttributeCollection)
            {
                var attribute = _tr.GetObject(id, OpenMode.ForRead) as AttributeReference;
                // Checking ContainsKey keeps the first text for a repeated tag, because Add would
                // throw on a duplicate key.
                if (attribute != null && !texts.ContainsKey(attribute.Tag))
                    texts.Add(attribute.Tag, attribute.TextString);
            }
            return texts;
        }
    }
}
