using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

/// <summary>
/// Заготовки для выбора объектов
/// </summary>
namespace ZWLibrary
{
    /// <summary>
    /// Селектор по имени, с учетом форматов
    /// </summary>
    public class SelectorByBlocks : Selector
    {
        /// <summary>
        /// conntructor 
        /// </summary>
        public SelectorByBlocks()
        {
        }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="blockName">имя блока.</param>
        public SelectorByBlocks(string blockName)
        {
            Add(blockName);
        }

        /// <summary>
        /// Получить id выбранных блоков.
        /// </summary>
        /// <returns></returns>
        protected override ObjectIdCollection GetIds()
        {
            ObjectIdCollection returns = new ObjectIdCollection();

            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // Start transaction

            using (Transaction tr = db.TransactionManager.StartTransaction())

            {


                // Open Blocks table for read

                foreach (var blockname in _blocknames)
                {
                    // The block table indexer throws for a name not in the table.
                    ObjectId blockId = (tr.GetObject(db.BlockTableId,

                                                     OpenMode.ForRead) as BlockTable)[blockname];

                    // Open Block Table Record for read

                    BlockTableRecord block = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;
                    // A record that is not a block stops the whole selection; the transaction is
                    // committed before the throw.
                    if (block == null)
                    {
                        tr.Commit();
                        throw new KeyNotFoundException();
                    }

                    // Both nested and direct references are included, so references inside other
                    // blocks are returned too.
                    returns.Add(block.GetBlockReferenceIds(true, true));


                }
                tr.Commit();

            }
            return returns;

        }
        /// <summary>
        /// Выполнить запрос выборки.
        /// </summary>
        /// <returns>подходящие под условия объекты</returns>
        public ObjectIdCollection Select()
        {
            return GetIds();
        }

        internal void Add(string blockName)
        {
            if (_blocknames == null)
                _blocknames = new List<string>();

            _blocknames.Add(blockName);
           
        }

        private List<string> _blocknames = new List<string>();
    }
}
