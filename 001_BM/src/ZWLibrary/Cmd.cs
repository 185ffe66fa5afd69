using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// Runs host commands from the plug-in's code.
    /// </summary>
    public static class Cmd
    {
        /// <summary>
        /// Queues the text at the active document's command line; it runs once the current code
        /// returns to the host. A trailing space acts as Enter, e.g. "_BCOUNT ".
        /// </summary>
        public static void Execute(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine))
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            doc.SendStringToExecute(commandLine, true, false, true);
        }

        /// <summary>
        /// Runs the command and its answers held in the buffer (one value per item, the command
        /// name first) and returns only when the command has ended.
        /// </summary>
        public static void ExecuteSynchronously(ResultBuffer args)
        {
            if (args == null)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var values = new List<object>();
            foreach (TypedValue value in args.AsArray())
            {
                values.Add(value.Value);
            }
            if (values.Count == 0)
                return;
            doc.Editor.Command(values.ToArray());
        }
    }
}
