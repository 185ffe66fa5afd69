using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWLibrary
{
    /// <summary>
    /// Calls LISP from the plug-in's code.
    /// </summary>
    public static class Lisp
    {
        /// <summary>
        /// Queues the expression at the command line, e.g. "(AutoNrDecrese)". It is queued rather
        /// than run at once, because callers can be database event handlers.
        /// </summary>
        public static void Run(string expression)
        {
            if (string.IsNullOrEmpty(expression))
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            doc.SendStringToExecute(expression + " ", true, false, false);
        }
    }
}
