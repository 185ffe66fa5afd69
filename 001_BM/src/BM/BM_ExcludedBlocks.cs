/*
 * Decides whether a block definition or reference should be left out, using a lazily built list of
 * excluded names. For definitions, layout records are excluded as well.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BM
{
    class BM_ExcludedBlocks
    {
        private static List<string> _excluded;

        internal static bool Has(string name)
        {
            // The list is built on the first call to any Has overload.
            if (_excluded == null) { Initialize(); }
            return _excluded.Contains(name);
        }

        private static void Initialize()
        {
            _excluded = new List<string>();
            _excluded.Add("_ZCAD_DYNDIM_ARROWDOT_ZCAD");
        }

        internal static bool Has(BlockTableRecord block)
        {
            // Layout records are excluded whatever their name.
            if (block.IsLayout) { return true; }
            if (Has(block.Name)) { return true; }
            return false;
        }

        internal static bool Has(BlockReference block)
        {
            if (Has(block.Name)) { return true; }
            return false;
        }
    }
}
