using System;
using ZwSoft.ZwCAD.Runtime;
using ZWLibrary;
using Library;

#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

namespace ZWToolbox
{
	public class ZWToolbox_Panel_cmd
	{
		[CommandMethod("ZWToolbox:Panel")]
		public static void Run()
		{
			ZWToolbox_Panel_mem.Enable();
			ZWToolbox_Panel.Start();
		}
	}
}
