/*
 * Fills an attribute grid with tag and value pairs read from block references. For each definition
 * id, it walks every reference returned by GetBlockReferenceIds and adds each attribute whose tag
 * is in the requested list. All objects are opened read-only through the caller's transaction,
 * which must stay open for the whole walk.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZWLibrary;

namespace BM { 
    public class Values_Grid : Attributes_Grid
    {

        internal void Add(ObjectIdCollection defIds, List<string> tags, Transaction tr)
        {
            try
            {
                foreach (ObjectId defId in defIds)
                {
                    // Ids that are not block table records yield null, and the next overload
                    // returns at once for them.
                    BlockTableRecord def = tr.GetObject(defId, OpenMode.ForRead) as BlockTableRecord;
                    Add(def, tags, tr);
                }
            }
            catch (Exception ex)
            {
                // The first failure stops the remaining definitions, while rows already added stay
                // in the grid.
                ZWPrinter.Print(ex);
            }
        }

        internal void Add(BlockTableRecord def, List<string> tags, Transaction tr)
        {
            if (def == null) { return; }
            foreach (ObjectId id in def.GetBlockReferenceIds(true, true))
            {
                BlockReference reference = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                Add(reference, tags, tr);
            }
        }



        void Add(BlockReference reference, List<string> tags, Transaction tr)
        {
            // Objects that are not block references arrive as null and are skipped.
            if (reference == null) { return; }
            foreach (ObjectId id in reference.AttributeCollection)
            {
                AttributeReference att = tr.GetObject(id, OpenMode.ForRead) as AttributeReference;
                // List.Contains compares tags with ordinary string equality, so matching is exact
                // and case-sensitive.
                if (tags.Contains(att.Tag))
                {
                    Add(att.Tag, att.TextString);
                }
            }
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // Values_Grid
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
