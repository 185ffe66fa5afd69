/*
 * Returns the folder of the executing assembly's file, which is the base for the add-in's
 * neighbouring files.
 */
using System.Reflection;
using System.IO;

namespace ZWToolbox
{
    public class ZWToolboxApp
    {
        public static string Path()
        {
            return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
