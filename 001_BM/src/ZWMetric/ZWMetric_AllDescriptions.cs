#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;

namespace ZWMetric
{
    public class ZWMetric_AllDescriptions
    {
        internal ObjectIdCollection Get()
		{
			Settings settings = new CurentSettings().Get();
			SelectorByBlocks selector = new SelectorByBlocks();
			selector.Add(settings.ArealDescription);
			selector.Add(settings.LinearDescription);
			selector.Add(settings.CountDescription);
			return selector.Select();
		}
	}
}
