// Stand-in for the licence library's UserPC and Aktywator namespaces. The reader always refuses:
// GetState() is never active and never null. No key, flag, setting or date passes it.

using License;

namespace UserPC
{
    /// <summary>
    /// Reads this PC's licence for an application; the stand-in has none to read.
    /// </summary>
    public class LicenseReader
    {
        private readonly Apka _app;
        private LicenseStateComponent _state = new InactiveState();

        public LicenseReader(Apka app)
        {
            _app = app;
        }

        /// <summary>
        /// There is no licence store behind the stand-in, so the check always ends inactive.
        /// </summary>
        public void Check()
        {
            _state = new InactiveState();
        }

        public LicenseStateComponent GetState()
        {
            return _state;
        }
    }
}

namespace Aktywator
{
    public class ZWNesting2027 : Apka
    {
        public ZWNesting2027() : base(new Product("ZWNesting"), new Ver2027()) { }
    }
}
