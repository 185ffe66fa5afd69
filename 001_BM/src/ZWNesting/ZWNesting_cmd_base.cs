/*
 * Base class for nesting commands. It holds the shared license, text and help objects set by
 * ZWNestingModule.Initialize. Initialize returns ApplicationError when the license is inactive;
 * otherwise it defines help for cmdName when one exists and sets an undo mark.
 */
using License;
using Library;
using ZWLibrary;
using Z=ZwSoft.ZwCAD;

namespace ZWNesting
{
  public abstract class ZWNesting_cmd_base
  {
    public static LicenseStateComponent License;
    public static ITextProvider Texts;
    public static HelpFactory Helps;

    protected abstract string cmdName();
    protected virtual Z.Runtime.ErrorStatus Initialize()
    {
      if (!License.IsActive())
      {
        return Z.Runtime.ErrorStatus.ApplicationError;
      }
      IHelp help = Helps.newCommandHelp(cmdName());
      if (help!=null)
        help.Define();
      // Reached only once the license check has passed, so an unlicensed run leaves no undo mark.
      Z.Internal.Utils.SetUndoMark(true);
      return Z.Runtime.ErrorStatus.OK;
    }
  }
}
