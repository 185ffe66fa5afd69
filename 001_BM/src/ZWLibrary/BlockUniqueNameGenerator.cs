using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Block names made of a prefix and the first free number, e.g. "Block1", then "Block2".
    /// </summary>
    public class BlockUniqueNameGenerator : INameGenerator
    {
        private readonly string _prefix;

        public BlockUniqueNameGenerator(string prefix)
        {
            _prefix = prefix ?? "";
        }

        public string GetName(Transaction tr)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            int number = 1;
            while (table.Has(_prefix + number.ToString()))
            {
                number++;
            }
            return _prefix + number.ToString();
        }
    }
}
