/*
 * Replaces attribute texts in the active drawing. The setters only store the blocks, tags, old
 * text and new text, and Run then applies them in one transaction under a document lock. Each id
 * is either a block reference, handled directly, or a definition whose direct references are each
 * handled. modify rewrites every attribute whose tag is in the list and whose text equals the old
 * value. Run does nothing until SetBlocks and SetAttributes have been given non-empty input.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Replaces one attribute text with another in a set of blocks: in the attributes with the
    /// chosen tags whose text is the old value.
    /// </summary>
    public class AttributeModificator
    {
        private ObjectIdCollection _blocks;
        private List<string> _tags;
        private string _oldValue = "";
        private string _value = "";

        /// <summary>
        /// Block references, or block definitions standing for all their references.
        /// </summary>
        public void SetBlocks(ObjectIdCollection blocks)
        {
            _blocks = blocks;
        }

        /// <summary>
        /// Tags are matched exactly.
        /// </summary>
        public void SetAttributes(List<string> tags)
        {
            _tags = tags;
        }

        public void SetOldValue(string oldValue)
        {
            _oldValue = oldValue ?? "";
        }

        public void SetValue(string value)
        {
            _value = value ?? "";
        }

        public void Run()
        {
            if (_blocks == null || _blocks.Count == 0 || _tags == null || _tags.Count == 0)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in _blocks)
                    {
                        if (!id.IsValid)
                            continue;
                        var obj = tr.GetObject(id, OpenMode.ForRead);
                        if (obj is BlockTableRecord)
                        {
                            // The first argument limits this to direct references of the
                            // definition.
                            foreach (ObjectId refId in ((BlockTableRecord)obj).GetBlockReferenceIds(true, true))
                            {
                                modify(tr.GetObject(refId, OpenMode.ForRead) as BlockReference, tr);
                            }
                        }
                        else
                        {
                            // Any object that is not a block reference arrives as null, and modify
                            // skips it.
                            modify(obj as BlockReference, tr);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        private void modify(BlockReference reference, Transaction tr)
        {
            if (reference == null || reference.AttributeCollection == null)
                return;
            foreach (ObjectId id in reference.AttributeCollection)
            {
                var attribute = tr.GetObject(id, OpenMode.ForRead) as AttributeReference;
                if (attribute == null || !_tags.Contains(attribute.Tag))
                    continue;
                // A null attribute text counts as "" and so matches an empty old value. The
                // comparison is case-sensitive, so an old value of "a" leaves "A" unchanged.
                if ((attribute.TextString ?? "") != _oldValue)
                    continue;
                // The attribute was opened for read, so it is upgraded before the write unless it
                // is already writable.
                if (!attribute.IsWriteEnabled)
                    attribute.UpgradeOpen();
                attribute.TextString = _value;
            }
        }
    }
}
