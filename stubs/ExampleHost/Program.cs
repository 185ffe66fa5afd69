// Example host: does the CAD host's part and no more, on the host stand-in. It loads
// _ZWToolbox.dll from its own folder, starts it, runs each line of standard input as a command
// (the command's own prompts read the lines after it) and stops the plug-in at end of input.

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.StandIn;

namespace ExampleHost
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var plugin = Assembly.LoadFrom(Path.Combine(folder, "_ZWToolbox.dll"));
            Host.Load(plugin);

            var start = plugin.GetTypes().First(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract);
            var app = (IExtensionApplication)Activator.CreateInstance(start);
            app.Initialize();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Host.Run(line);
            }

            app.Terminate();
        }
    }
}
