#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

using ZwSoft.ZwCAD.DatabaseServices;
using License;
using Library;

namespace ZWMetric
{
	public class ZWMetric_Module
	{
		private static LicenseStateComponent Lic;
		private static ITextProvider Txts;

		public static void Initialize(LicenseStateComponent lic, ITextProvider txts)
		{
			Txts = txts;
			Lic = lic;

			OnEraseReactor.InitThisDrawing();
			OnEraseReactor.InitDrawingNewOrOpen();
		}

		public static void Terminate()
		{
			OnEraseReactor.Terminate();
		}

	}
}
