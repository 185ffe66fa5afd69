/*
 * Reports whether the plugin licence is active. State runs the licence check once per instance and
 * caches the result, but IsActive builds a new instance, so every call checks again.
 */
using License;

namespace ZWNesting
{
    /// <summary>
    /// Лицензия на плагин
    /// </summary>
    class ZWNesting_License
    {
        public LicenseStateComponent State
        {
            get
            {
                if (_state == null)
                {
                    var reader = new UserPC.LicenseReader(new Aktywator.ZWNesting2027());
                    reader.Check();
                    _state = reader.GetState();
                }
                return _state;
            }
        }
        private LicenseStateComponent _state;
        public static bool IsActive()
        {
            var lic = new ZWNesting_License();
            return lic.State is ActiveState;
        }


    }
}
