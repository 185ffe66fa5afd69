using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    /// <summary>
    /// Block reference helpers the host API lacks.
    /// </summary>
    public static class BlockReferenceExtender
    {
        /// <summary>
        /// The name the user knows the block by: for a dynamic block the name of its dynamic
        /// definition rather than of the anonymous one it shows (e.g. "Door" not "*U12").
        /// </summary>
        public static string EffectiveName(this BlockReference reference, Transaction tr)
        {
            if (reference.IsDynamicBlock)
            {
                var dynamic = tr.GetObject(reference.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                if (dynamic != null)
                    return dynamic.Name;
            }
            return reference.Name;
        }

        /// <summary>
        /// Changes the X scale; the attributes are placed again to follow the new scale.
        /// </summary>
        public static void SetXScale(this BlockReference reference, double value, Transaction tr)
        {
            Scale3d scale = reference.ScaleFactors;
            reference.ScaleFactors = new Scale3d(value, scale.Y, scale.Z);
            placeAttributes(reference, tr);
        }

        public static void SetYScale(this BlockReference reference, double value, Transaction tr)
        {
            Scale3d scale = reference.ScaleFactors;
            reference.ScaleFactors = new Scale3d(scale.X, value, scale.Z);
            placeAttributes(reference, tr);
        }

        /// <summary>
        /// Changes the Z scale, placing the attributes again in a transaction of its own.
        /// </summary>
        public static void SetZScale(this BlockReference reference, double value)
        {
            Scale3d scale = reference.ScaleFactors;
            reference.ScaleFactors = new Scale3d(scale.X, scale.Y, value);
            using (var tr = reference.Database.TransactionManager.StartTransaction())
            {
                placeAttributes(reference, tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Appends the new reference to the space and gives it the attributes of its definition
        /// (constant ones excepted), with their default texts. Returns its id.
        /// </summary>
        public static ObjectId Insert(this BlockReference reference, ObjectId ownerSpaceId, Transaction tr)
        {
            var space = (BlockTableRecord)tr.GetObject(ownerSpaceId, OpenMode.ForWrite);
            ObjectId id = space.AppendEntity(reference);
            tr.AddNewlyCreatedDBObject(reference, true);

            var definition = (BlockTableRecord)tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
            if (!definition.HasAttributeDefinitions)
                return id;
            foreach (AttributeDefinition attDef in attributeDefinitions(definition, tr))
            {
                var attribute = new AttributeReference();
                attribute.SetAttributeFromBlock(attDef, reference.BlockTransform);
                reference.AttributeCollection.AppendAttribute(attribute);
                tr.AddNewlyCreatedDBObject(attribute, true);
            }
            return id;
        }

        /// <summary>
        /// Puts each attribute where its definition says for the reference's current transform,
        /// keeping its text.
        /// </summary>
        private static void placeAttributes(BlockReference reference, Transaction tr)
        {
            if (reference.AttributeCollection == null || reference.AttributeCollection.Count == 0)
                return;
            var definition = (BlockTableRecord)tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
            var definitions = new Dictionary<string, AttributeDefinition>(System.StringComparer.OrdinalIgnoreCase);
            foreach (AttributeDefinition attDef in attributeDefinitions(definition, tr))
            {
                // For a repeated tag the first definition counts.
                if (!definitions.ContainsKey(attDef.Tag))
                    definitions.Add(attDef.Tag, attDef);
            }
            foreach (ObjectId id in reference.AttributeCollection)
            {
                var attribute = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;
                AttributeDefinition attDef;
                if (attribute == null || !definitions.TryGetValue(attribute.Tag, out attDef))
                    continue;
                string text = attribute.TextString;
                attribute.SetAttributeFromBlock(attDef, reference.BlockTransform);
                attribute.TextString = text;
            }
        }

        /// <summary>
        /// The non-constant attribute definitions, in the definition's order.
        /// </summary>
        private static List<AttributeDefinition> attributeDefinitions(BlockTableRecord definition, Transaction tr)
        {
            var definitions = new List<AttributeDefinition>();
            foreach (ObjectId id in definition)
            {
                var attDef = tr.GetObject(id, OpenMode.ForRead) as AttributeDefinition;
                if (attDef == null || attDef.Constant)
                    continue;
                definitions.Add(attDef);
            }
            return definitions;
        }
    }
}
