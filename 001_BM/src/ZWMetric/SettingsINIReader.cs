/*
 * Parses the file into a static field, so every instance's Get wraps the last-loaded file.
 */
using ZWLibrary;

namespace ZWMetric
{
	internal class SettingsINIReader
	{
		private string _path;
		private static INI _cfg;

		public SettingsINIReader(string path)
		{
			_path = path;
			INI_Factory factory = new INI_Factory();
			factory.ReadFromFile(_path);
			_cfg = factory.Get();
		}

		internal Settings Get()
		{
			return new Settings(_cfg);
		}
	}
}
