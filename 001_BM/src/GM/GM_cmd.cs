/*
 * Base of the group commands. The shared license, text and help objects sit in static fields, and
 * Initialize gates each command on an active license and defines the help entry under the name
 * from cmdName.
 */
using License;
using ZwSoft.ZwCAD.Runtime;
using Library;
using ZWLibrary;

namespace GM
{
    public abstract class GM_cmd
    {
        static public LicenseStateComponent License;
        static public ITextProvider Texts;
        static public HelpFactory Helps;

        virtual protected ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize()
        {
            if (!License.IsActive())
            {
                // Stops the command before any help entry is defined; subclasses go on only when
                // the result is OK.
                return ZwSoft.ZwCAD.Runtime.ErrorStatus.NotApplicable;
            }

            Helps.newCommandHelp(cmdName()).Define();
            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        virtual protected string cmdName() { return ""; }
    }
}
