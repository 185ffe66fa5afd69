using ZWLibrary;

namespace ZWMetric
{
    /// <summary>
    /// Управление текущими настройками плагина.
    /// </summary>
    public class CurentSettings
    {
        //текущие настройки
        Settings _sets;

        public CurentSettings()
        {
            // _sets is a per-instance field, so each new instance always loads the defaults from
            // the INI file.
            if (!isInitialized())
            {
                init();
            }
            //чертежные настройки всегда индивидуальны
            initFromThisDrawing();
        }

        private bool isInitialized()
        {
            if (_sets == null)
                return false;
            return _sets.SectionsCount() > 0;
        }

        private void init()
        {
            initFromDefaults();
        }

        private void initFromDefaults()
        {
            var reader = new SettingsINIReader(ZWMetricApp.Path + "\\ZWMetric.ini");
            _sets = reader.Get();
        }

        private void initFromThisDrawing()
        {
            var reader = new SettingsDWGReader();
            var sets = reader.Get();
            if (_sets == null)
                _sets = new Settings();
            // Drawing sections replace the defaults' sections of the same name or are added.
            _sets.Update(sets);
        }
        /// <summary>
        /// Прочитать счтройки
        /// </summary>
        /// <returns></returns>
        public Settings Get()
        {
            return _sets;
        }
    }
    /// <summary>
    /// Работа с настройками плаигна.
    /// </summary>
    public class Settings
    {
        public Settings(INI _cfg)
        {
            this._cfg = _cfg;
        }

        public Settings()
        {
            // An empty configuration, which Set and Update fill.
            this._cfg = new INI();
        }

        private INI _cfg;

        /// <summary>
        /// Прочитать значение параметра настроек
        /// </summary>
        /// <param name="section">название секции</param>
        /// <param name="param">параметр</param>
        /// <returns>значение параметра</returns>
        public  string Get(string section, string param)
        {
            return _cfg.Get(section, param);
        }

   
        /// <summary>
        /// Прочитать шаблон с именем файла плоской номенклатуры
        /// </summary>
        public string ArealDescription
        {
            get
            {
                return Description(Get("ArealDescription", "Template"));
            }
        }

        /// <summary>
        /// Прочитать шаблон с именем файла линейной номенклатуры
        /// </summary>
        public string LinearDescription
        {
            get
            {
                return Description(Get("LinearDescription", "Template"));
            }
        }

        /// <summary>
        /// Прочитать шаблон с именем файла поинтовой номенклатуры
        /// </summary>
        public string CountDescription
        {
            get
            {
                return Description(Get("CountDescription", "Template"));
            }
        }

        private string Description(string templatePath)
        {
            // The block name is the template file name without folder or extension:
            // "C:\\t\\Areal.dwg" gives "Areal".
            return System.IO.Path.GetFileNameWithoutExtension(templatePath);
        }

        /// <summary>
        /// Задать новое значение
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="paramName"></param>
        /// <param name="val"></param>
        public void Set(string sectionName, string paramName, string val)
        {
            _cfg.Set(sectionName, paramName, val);
        }
        /// <summary>
        /// Количество сохраненных видов условных обозначений
        /// </summary>
        /// <returns></returns>
        public int SectionsCount()
        {
            // Throws if the configuration passed in was null.
            return _cfg.Length;
        }

        /// <summary>
        /// Обновить настройки на основании иного источника
        /// </summary>
        /// <param name="section"></param>
        internal void Update(ZWLibrary.INI_Section section)
        {
            _cfg.Update(section);
        }
        /// <summary>
        /// Обновить настройки на основании иного источника
        /// </summary>
        /// <param name="sets"></param>
        internal void Update(Settings sets)
        {
            if (sets == null)
                return;
            _cfg.Update(sets._cfg);
        }
    }

}
