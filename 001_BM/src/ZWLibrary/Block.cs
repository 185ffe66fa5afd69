using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// One block reference in the active drawing, known by its id.
    /// </summary>
    public class Block
    {
        protected ObjectId _id;

        public Block(ObjectId id)
        {
            _id = id;
        }

        /// <summary>
        /// The id belongs to a block reference that still exists.
        /// </summary>
        public bool IsInitialized()
        {
            if (!_id.IsValid)
                return false;
            using (var tr = database().TransactionManager.StartTransaction())
            {
                var obj = tr.GetObject(_id, OpenMode.ForRead, true);
                bool isBlock = obj is BlockReference && !obj.IsErased;
                tr.Commit();
                return isBlock;
            }
        }

        /// <summary>
        /// Puts the reference's pieces into the space that holds it and adds their ids to
        /// exploded; a null collection is created. The reference itself stays (see Erase).
        /// </summary>
        public void Explode(Transaction tr, ref ObjectIdCollection exploded)
        {
            if (exploded == null)
                exploded = new ObjectIdCollection();
            var reference = (BlockReference)tr.GetObject(_id, OpenMode.ForRead);
            var pieces = new DBObjectCollection();
            reference.Explode(pieces);
            var space = (BlockTableRecord)tr.GetObject(reference.OwnerId, OpenMode.ForWrite);
            foreach (DBObject piece in pieces)
            {
                var entity = piece as Entity;
                if (entity == null)
                    continue;
                exploded.Add(space.AppendEntity(entity));
                tr.AddNewlyCreatedDBObject(entity, true);
            }
        }

        /// <summary>
        /// Same as Explode(tr, ref exploded), in a transaction of its own.
        /// </summary>
        public void Explode(ref ObjectIdCollection exploded)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    Explode(tr, ref exploded);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Erases the reference; nothing happens when the id is not a block reference.
        /// </summary>
        public void Erase()
        {
            if (!_id.IsValid)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var reference = tr.GetObject(_id, OpenMode.ForRead, true) as BlockReference;
                    if (reference != null && !reference.IsErased)
                    {
                        // The caller may already hold it open for write.
                        if (!reference.IsWriteEnabled)
                            reference.UpgradeOpen();
                        reference.Erase();
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// The text of the attribute with the tag (case is ignored, as tags are), or "" when the
        /// reference has none. An erased reference is read too.
        /// </summary>
        protected string GetAttributeValue(string tag, Transaction tr)
        {
            foreach (AttributeReference attribute in attributes(tag, tr, true))
            {
                return attribute.TextString ?? "";
            }
            return "";
        }

        /// <summary>
        /// Sets the text of every attribute with the tag; a reference without the tag is left as
        /// it is.
        /// </summary>
        protected void SetAttributeValue(string tag, string value, Transaction tr)
        {
            foreach (AttributeReference attribute in attributes(tag, tr, false))
            {
                if (!attribute.IsWriteEnabled)
                    attribute.UpgradeOpen();
                attribute.TextString = value;
            }
        }

        private System.Collections.Generic.IEnumerable<AttributeReference> attributes(string tag, Transaction tr, bool openErased)
        {
            if (string.IsNullOrEmpty(tag) || !_id.IsValid)
                yield break;
            var reference = tr.GetObject(_id, OpenMode.ForRead, openErased) as BlockReference;
            if (reference == null || reference.AttributeCollection == null)
                yield break;
            foreach (ObjectId id in reference.AttributeCollection)
            {
                var attribute = tr.GetObject(id, OpenMode.ForRead, openErased) as AttributeReference;
                if (attribute != null && string.Equals(attribute.Tag, tag, StringComparison.OrdinalIgnoreCase))
                    yield return attribute;
            }
        }

        private static Database database()
        {
            return Application.DocumentManager.MdiActiveDocument.Database;
        }
    }
}
