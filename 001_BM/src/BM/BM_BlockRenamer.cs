/*
 * Holds the inputs and result of a block swap for the subclasses, which implement Evaluate inside
 * a caller's transaction.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    internal abstract class BM_BlockRenamer
    {
        public ObjectId BaseRef { get; set; }
        public string NewName { get; set; }
        public ObjectId NewRef { get; set; }
        protected Transaction _tr;               
        internal abstract void Evaluate(Transaction tr);
    }
}
