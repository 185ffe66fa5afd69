using ZwSoft.ZwCAD.Geometry;
using Library;

#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

namespace ZWToolbox
{
	class Vernum_cmd : ZWToolbox_cmd
	{
		[CommandMethod("ZWToolbox:Vernum")]
		public static void Vernum()
		{
			using (Vernum_dlg dlg = new Vernum_dlg(Texts))
			{
				dlg.ShowDialog();
			}

		}


	}
}
