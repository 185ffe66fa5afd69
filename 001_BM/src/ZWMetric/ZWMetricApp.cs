/*
 * Exposes ZWToolboxApp.Path() as a static property, re-evaluated on each read.
 */
using ZWLibrary;

namespace ZWMetric
{
	public class ZWMetricApp
	{
		public static string Path => ZWToolbox.ZWToolboxApp.Path();
	}
}
