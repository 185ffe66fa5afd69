using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Block definition helpers the host API lacks.
    /// </summary>
    public static class BlockTableRecordExtender
    {
        /// <summary>
        /// The ids of the definition's attribute definitions.
        /// </summary>
        public static ObjectIdCollection GetAttributes(this BlockTableRecord definition, Transaction tr)
        {
            var ids = new ObjectIdCollection();
            foreach (ObjectId id in definition)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is AttributeDefinition)
                    ids.Add(id);
            }
            return ids;
        }

        /// <summary>
        /// The name to show: for an anonymous definition that stands for a dynamic block, the
        /// dynamic block's name, otherwise its own name. Reads in a transaction of its own, since
        /// callers may have none.
        /// </summary>
        public static string EffectiveName(this BlockTableRecord definition)
        {
            if (!definition.IsAnonymous || definition.Database == null)
                return definition.Name;
            using (var tr = definition.Database.TransactionManager.StartTransaction())
            {
                string name = definition.Name;
                foreach (ObjectId id in definition.GetBlockReferenceIds(true, false))
                {
                    var reference = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                    if (reference == null || !reference.IsDynamicBlock)
                        continue;
                    if (reference.DynamicBlockTableRecord.Equals(definition.ObjectId))
                        continue;
                    var dynamic = tr.GetObject(reference.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    if (dynamic != null)
                    {
                        name = dynamic.Name;
                        break;
                    }
                }
                tr.Commit();
                return name;
            }
        }

        /// <summary>
        /// Erases the listed entities that belong to this definition; null ids and entities of
        /// other owners are skipped. Every reference to the definition loses them.
        /// </summary>
        public static void Remove(this BlockTableRecord definition, ObjectIdCollection items, Transaction tr)
        {
            if (items == null)
                return;
            foreach (ObjectId id in items)
            {
                if (!id.IsValid)
                    continue;
                var entity = tr.GetObject(id, OpenMode.ForRead, true) as Entity;
                if (entity == null || entity.IsErased || !entity.OwnerId.Equals(definition.ObjectId))
                    continue;
                if (!entity.IsWriteEnabled)
                    entity.UpgradeOpen();
                entity.Erase();
            }
        }

        /// <summary>
        /// Puts copies of the entities into the definition, at the same coordinates; the
        /// originals stay where they are.
        /// </summary>
        public static void Insert(this BlockTableRecord definition, ObjectIdCollection items)
        {
            if (items == null)
                return;
            var ids = new ObjectIdCollection();
            foreach (ObjectId id in items)
            {
                if (id.IsValid)
                    ids.Add(id);
            }
            clone(definition, ids);
        }

        /// <summary>
        /// Puts copies of the enumerated entities (e.g. another definition's) into the definition.
        /// </summary>
        public static void Insert(this BlockTableRecord definition, IEnumerator<ObjectId> items)
        {
            var ids = new ObjectIdCollection();
            while (items.MoveNext())
            {
                ids.Add(items.Current);
            }
            clone(definition, ids);
        }

        /// <summary>
        /// Erases every entity of the definition, attribute definitions included.
        /// </summary>
        public static void RemoveAllEntities(this BlockTableRecord definition, Transaction tr)
        {
            // The ids are gathered first, so erasing does not change what is being enumerated.
            var ids = new List<ObjectId>();
            foreach (ObjectId id in definition)
            {
                ids.Add(id);
            }
            foreach (ObjectId id in ids)
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
            }
        }

        private static void clone(BlockTableRecord definition, ObjectIdCollection ids)
        {
            if (ids.Count == 0)
                return;
            definition.Database.DeepCloneObjects(ids, definition.ObjectId, new IdMapping(), false);
        }
    }
}
