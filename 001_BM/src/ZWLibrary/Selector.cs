using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Base of the selectors that gather object ids by some rule.
    /// </summary>
    public abstract class Selector
    {
        /// <summary>
        /// The ids the rule gives.
        /// </summary>
        protected abstract ObjectIdCollection GetIds();
    }
}
