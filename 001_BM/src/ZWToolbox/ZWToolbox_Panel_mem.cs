using System;

namespace ZWToolbox
{
    public class ZWToolbox_Panel_mem
    {
        private static string DISABLED_MEM_NAME = "ZWToolbox_Panel_disabled";
        private static string DISABLED_MEM_SIGN = "+";
        private static bool _isDisabled = false;

        /// <summary>
        /// Zakaže zobrazení panelu Toolboxu
        /// </summary>
        internal static void Disable() => _isDisabled = true;

        /// <summary>
        /// Povolí zobrazení panelu Toolboxu
        /// </summary>
        internal static void Enable() => _isDisabled = false;

        /// <summary>
        /// Zakaže (true) nebo povolí (false) zobrazení panelu Toolboxu
        /// </summary>
        public static bool IsDisabled { get => _isDisabled; }

        /// <summary>
        /// Povolí (true) nebo zakáže (false) zobrazení panelu Toolboxu
        /// </summary>
        public bool IsEnabled 
        { 
            get { return !_isDisabled; } 
        }

        /// <summary>
        /// Each new instance re-reads the stored state and overwrites the static flag.
        /// </summary>
        public ZWToolbox_Panel_mem()
        {
            Initialize();
        }

        /// <summary>
        /// Persists the flag in the user's environment: "+" when disabled, otherwise an empty
        /// value, which deletes the variable.
        /// </summary>
        public static void Terminate()
        {
            string valToSet = "";
            if (_isDisabled) valToSet = DISABLED_MEM_SIGN;

            Environment.SetEnvironmentVariable(DISABLED_MEM_NAME, valToSet, EnvironmentVariableTarget.User);
        }

        /// <summary>
        /// Resets to enabled, then re-reads what Terminate stored. Only an exact "+" disables.
        /// </summary>
        public static void Initialize()
        {
            _isDisabled = false;
            var cDisabled = Environment.GetEnvironmentVariable(DISABLED_MEM_NAME, EnvironmentVariableTarget.User);
            if (!string.IsNullOrEmpty(cDisabled) && cDisabled.Equals(DISABLED_MEM_SIGN)) _isDisabled = true;
        }
    }
}
