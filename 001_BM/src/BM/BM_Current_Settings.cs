/*
 * Hands out one shared settings object: the static field is filled with default settings on the
 * first GetSettings call, and every instance then returns that same object.
 */
using System.Windows;

using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    // singleton without singleton syntax

    class BM_Current_Settings
    {
        static BM_Settings _sets;

        internal BM_Settings GetSettings() {

            if (!IsInitialized())
                _sets = new BM_Default_Settings(); 

            return _sets; }

        bool IsInitialized()
        {
            if (_sets is null)
                return false;
            return true;
        }
    }
}
