using ZwSoft.ZwCAD.Runtime;

namespace GM
{
    /// <summary>
    /// The host's progress meter for a known number of steps. It lives in GM, where its caller
    /// is, because System.Windows.Forms has a ProgressBar too.
    /// </summary>
    public class ProgressBar
    {
        private readonly ProgressMeter _meter;
        private bool _running;

        public ProgressBar(string label, int count)
        {
            _meter = new ProgressMeter();
            _meter.Start(label);
            _meter.SetLimit(count);
            _running = true;
        }

        /// <summary>
        /// One step done.
        /// </summary>
        public void Step()
        {
            if (_running)
                _meter.MeterProgress();
        }

        /// <summary>
        /// Ends the meter; later calls do nothing.
        /// </summary>
        public void Stop()
        {
            if (!_running)
                return;
            _running = false;
            _meter.Stop();
            _meter.Dispose();
        }
    }
}
