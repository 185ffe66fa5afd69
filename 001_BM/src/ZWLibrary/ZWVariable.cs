using System;

using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWLibrary
{
    /// <summary>
    /// Reads and writes one system variable by its name.
    /// </summary>
    public class ZWVariable
    {
        /// <summary>
        /// Manages CAD System Variables
        /// </summary>
        private string _name;
        public ZWVariable(string name)
        {
            _name = name;
        }
        /// <summary>
        /// Gets the Variable as an int
        /// </summary>
        /// <returns>int</returns>
        internal int GetAsInt()
        {
            // Parses through the value's text form, so only values within the Int16 range succeed;
            // anything else throws.
            return Int16.Parse(Application.GetSystemVariable(_name).ToString());
        }
        /// <summary>
        /// Sets the Variable with int value
        /// </summary>
        /// <param name="val">int</param>
        internal void Set(int val)
        {
            Application.SetSystemVariable(_name, val);
        }
    }
}
