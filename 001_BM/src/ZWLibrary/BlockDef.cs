using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// One block definition of the active drawing, known by its id.
    /// </summary>
    public class BlockDef
    {
        private readonly ObjectId _id;

        public BlockDef(ObjectId definitionId)
        {
            _id = definitionId;
        }

        /// <summary>
        /// Renames the definition. An invalid name, a name another block has, or a layout or
        /// anonymous block is refused with a message on the command line and nothing changes.
        /// </summary>
        public void SetName(string name)
        {
            if (!GroupExpander.NameIsValid(name))
            {
                ZWPrinter.Print("\nInvalid block name: " + name);
                return;
            }
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var definition = (BlockTableRecord)tr.GetObject(_id, OpenMode.ForRead);
                if (definition.Name == name)
                {
                    tr.Commit();
                    return;
                }
                if (definition.IsLayout || definition.IsAnonymous)
                {
                    ZWPrinter.Print("\nThe block " + definition.Name + " cannot be renamed.");
                    tr.Commit();
                    return;
                }
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // A change of letter case only is the same block, not a clash.
                if (table.Has(name) && !table[name].Equals(_id))
                {
                    ZWPrinter.Print("\nA block named " + name + " already exists.");
                    tr.Commit();
                    return;
                }
                definition.UpgradeOpen();
                definition.Name = name;
                tr.Commit();
            }
        }
    }
}
