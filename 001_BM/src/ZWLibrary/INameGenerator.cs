using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Makes a name not yet used in the drawing.
    /// </summary>
    public interface INameGenerator
    {
        string GetName(Transaction tr);
    }
}
