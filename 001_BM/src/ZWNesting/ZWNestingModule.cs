/*
 * Wires up the module: license, texts and help go into the static fields of ZWNesting_cmd_base
 * before the panel is set up and the selection reactor is started; Terminate stops the reactor.
 */
using License;
using Z=ZwSoft.ZwCAD;
using Library;
using ZWLibrary;

namespace ZWNesting
{
  public class ZWNestingModule
  {
    public static void Initialize(LicenseStateComponent lic,ITextProvider Txts,ref HelpFactory helps, ref Z.Windows.PaletteSet _Panel, string helpPath)
    {
      // These statics must be set before any command calls ZWNesting_cmd_base.Initialize, which
      // reads them.
      ZWNesting_cmd_base.License = lic;
      ZWNesting_cmd_base.Texts = Txts;
      ZWNesting_cmd_base.Helps = helps;
      ZWNesting_Panel.Initialize(lic,Txts,ref _Panel, helpPath);
      SelectionChangedReactor.Start();
    }

    /// <summary>
    /// Detaches the selection reactor from every open document.
    /// </summary>
    public static void Terminate()
    {
      SelectionChangedReactor.Stop();
    }
  }
}
