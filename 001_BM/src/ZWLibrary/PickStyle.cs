/*
 * Reads and writes the PICKSTYLE system variable through ZWVariable. The value read at
 * construction is kept, so Restore can write it back after SetMode has changed it.
 */
using System;

using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWLibrary
{
    public class PickStyle
    {
        private static string _NAME = "PICKSTYLE";
        internal enum modes
        {
            Single=0,
            Group=1,
            AssociatedHatch = 2
        }
        PickStyle.modes _mem;
        internal PickStyle()
        {
            _mem = (modes)new ZWVariable(_NAME).GetAsInt();
        }
        internal void SetMode(PickStyle.modes mode)
        {
            new ZWVariable(_NAME).Set((int)mode);
        }
        internal void Restore()
        {
            SetMode(_mem);
        }    
        internal PickStyle.modes GetMode()
        {
            // Reads the current value, not the one kept at construction.
            return (modes)new ZWVariable(_NAME).GetAsInt();
        }}
}
