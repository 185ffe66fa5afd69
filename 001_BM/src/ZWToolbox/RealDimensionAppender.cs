#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD;
using Library;
using System.Globalization;

namespace ZWToolbox
{
	class RealDimensionAppender : RealDimensionFormater
	{
		public RealDimensionAppender() : base() { }
		public RealDimensionAppender(ObjectIdCollection Items) : base(Items) { }
		protected override void Format(Dimension dim)
		{
			dim.DimensionText = dim.DimensionText + Marker;
		}

		protected override bool NeedToEvaluate(Dimension dim)
		{
			string text = dim.DimensionText;
			if(string.IsNullOrEmpty(text)) return false;
			if(text.Contains("<>")) return false;

			IFormatProvider format = formatOf(dim);
			// "N" keeps the dimension's decimal digits; the general format would drop them.
			string sDim = dim.Measurement.ToString("N", format);
			sDim = dim.Prefix + sDim + dim.Suffix;

			if (sDim == text) return false;

			return true;
		}

		private IFormatProvider formatOf(Dimension dim)
		{
			NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			format.NumberDecimalDigits = dimdec(dim);
			format.NumberDecimalSeparator = dim.Dimdsep.ToString();
			format.NumberGroupSeparator = "";
			return format;
		}

		private int dimdec(Dimension dim)
		{
			int digits = dim.Dimdec;
			if (digits == 0) digits = HostApplicationServices.WorkingDatabase.Dimdec;
			return digits;
		}




	}


}
