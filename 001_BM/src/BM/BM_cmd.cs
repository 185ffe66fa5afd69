/*
 * Base for the BM commands. Initialize refuses to run without an active license, defines the
 * command's help by cmdName and opens an undo mark, which Finalize closes. License and Helps are
 * dereferenced there, so BM_Module.Initialize must set them before any command runs.
 */
using License;
using Library;
using ZWLibrary;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Runtime;

namespace BM
{
    public abstract class BM_cmd
    {
        public static LicenseStateComponent License;
        public static ITextProvider Texts;
        public static HelpFactory Helps;
        protected BM_cmd() { }

        protected virtual ErrorStatus Initialize()
        {
            if (!License.IsActive())
            { return ErrorStatus.NoLicence; }

            IHelp h = Helps.newCommandHelp(cmdName());
            if (h != null) h.Define();

            Utils.SetUndoMark(true);
            return ErrorStatus.OK;
        }
        protected virtual string cmdName() { return ""; }
        protected virtual void Finalize()
        {
            Utils.SetUndoMark(false);
        }
    }
}
