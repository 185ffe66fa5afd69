/*
 * Builds the help factory from Help.chm and help.cfg, both beside the executing assembly, and
 * passes both paths to the base.
 */
using ZWLibrary;

namespace ZWToolbox
{
    public class ZWToolboxHelpFactory : ZWLibrary.HelpFactory
    {
        public static string HelpPath { get { return ZWToolboxApp.Path() + "\\Help.chm"; } }
        public static string cfgPath { get { return ZWToolboxApp.Path() + "\\help.cfg"; } }
        public ZWToolboxHelpFactory() : base(HelpPath, cfgPath)
        {
        }
    }
}
