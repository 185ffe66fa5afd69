using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Places a new block reference by some rule.
    /// </summary>
    public interface IBlockInserter
    {
        void Insert();

        /// <summary>
        /// The reference Insert made.
        /// </summary>
        ObjectId NewRef { get; }
    }
}
