using System;
using Library;
using License;
using Exception = System.Exception;

#if CLASSIC
#else
using ZwSoft.ZwCAD.Runtime;
#endif

namespace ZWToolbox 
{
	public abstract class ZWToolbox_cmd 
	{
		public static LicenseStateComponent License;
		public static ITextProvider Texts;
		public static ZWLibrary.HelpFactory Helps;

		protected virtual ErrorStatus Initialize()
		{
			if (License == null) {
				NoLicenseMessage();
				return ErrorStatus.NoLicense;
			}

			if (!License.IsActive())
			{
				NoLicenseMessage();
				return ErrorStatus.NoLicense;
			}

			Helps.newCommandHelp(cmdName()).Define();
			return ErrorStatus.OK;
			
		}

		protected virtual void NoLicenseMessage()
		{
			System.Windows.Forms.MessageBox.Show(Texts.get("IDS_NoLicense"), "ZWCAD", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
		}


		protected virtual string cmdName()
		{
			return "";
		}
	}
}
