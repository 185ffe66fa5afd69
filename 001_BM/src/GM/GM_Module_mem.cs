/*
 * Keeps the module's disabled state in a static flag and carries it across sessions in a
 * user-level environment variable: Initialize reads the variable and Terminate writes it back.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using System;

namespace GM
{
    public class GM_Module_mem
    {
        static private bool _isDisabled = false;

        static private string DISABLED_MEM_NAME = "GM_Module_disabled";
        static private string DISABLED_MEM_SIGN = "+";

        static public void Initialize()
        {
            _isDisabled = false;
            string disabled = Environment.GetEnvironmentVariable(DISABLED_MEM_NAME,EnvironmentVariableTarget.User);
            // Only the exact value "+" disables the module; any other value, or none, leaves it
            // enabled.
            if (!String.IsNullOrEmpty(disabled))
            {
                if (disabled.Equals(DISABLED_MEM_SIGN))
                {
                    _isDisabled = true;
                }
            }
        }

        static public void Terminate()
        {
            string env = "";
            if (_isDisabled)
            {
                env = DISABLED_MEM_SIGN;
            }
            // Writing an empty value removes the user variable, which Initialize then reads as
            // enabled.
            Environment.SetEnvironmentVariable(DISABLED_MEM_NAME, env, EnvironmentVariableTarget.User);
        }

        public static bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
        }

        internal static void Disable()
        {
            _isDisabled = true;
        }

        internal static void Enable()
        {
            _isDisabled = false;
        }
    }
}
