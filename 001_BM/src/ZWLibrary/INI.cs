using System.Collections.Generic;
/// <summary>
/// Чтение/редактирование конфигурационных файлов
/// в тектовом формате ini.
/// </summary>
namespace ZWLibrary
{


    /// <summary>
    /// Конфигурация - список секций файла конфигурации
    /// любое редактирование проводится только в памяти
    /// для сохранения необходимо вызвать метод из соответствующей фабрики
    /// </summary>
    public class INI
    {
        private List<INI_Section> _sections = new List<INI_Section>();

        /// <summary>
        /// Добавить секцию в конфигурацию
        /// </summary>
        internal void Add(INI_Section section)
        {
            if (_sections == null)
                _sections = new List<INI_Section>();
            _sections.Add(section);
        }

        /// <summary>
        /// Количество секций
        /// </summary>
        public int Length
        {
            get
            {
                return _sections.Count;
            }
        }

        /// <summary>
        /// Получить секцию по имени
        /// </summary>
        /// <param name="key">Имя секции</param>
        /// <returns></returns>
        internal INI_Section Get(string key)
        {
            // Section names are matched case-sensitively.
            var index = _sections.FindIndex(ind => ind.Name.Equals(key));
            if (index < 0)
                return null;
            return _sections[index];
        }

        /// <summary>
        /// Заменить параметр в секции
        /// </summary>
        /// <param name="sectionName">Имя секции</param>
        /// <param name="paramName">Имя параметра</param>
        /// <param name="val">Новое значение параметра</param>
        internal void Set(string sectionName, string paramName, string val )
        {
            //такой секции может не быть
            
                var section = Get(sectionName);
                // A missing section is added with the parameter.
                if (section == null)
                {
                    section = new INI_Section(sectionName);
                    section.Add(paramName,val);
                    _sections.Add(section);
                    return;
                }
                //заменить параметр
                section.Set(paramName, val);
                Update(section);
            
        }

        /// <summary>
        /// Обновить секцию конфигурации
        /// </summary>
        /// <param name="section"></param>
        internal void Update(INI_Section section)
        {
            // Sections are equal when their names match, so this replaces the section with the
            // same name; a section not here yet is added.
            int index = _sections.FindIndex(ind => ind.Equals(section));
            if (index < 0)
                _sections.Add(section);
            else
                _sections[index] = section;
        }

        /// <summary>
        /// Прочитать значение параметра
        /// </summary>
        /// <param name="section">Имя секции</param>
        /// <param name="param">Имя параметра</param>
        /// <returns></returns>
        internal string Get(string section, string param)
        {
            // The first section with a matching name wins; an unknown section gives an empty
            // string.
            foreach (var s in _sections)
            {
                if (s.Name.Equals(section))
                {
                    return s.Get(param);
                }
            }
            return "";
        }

        /// <summary>
        /// Обновить конфигурацию
        /// </summary>
        /// <param name="ini"></param>
        internal void Update(INI ini)
        {
            // Sections of the other INI replace those of the same name or are added.
            foreach (var section in ini._sections)
            {
                Update(section);
            }
        }
    }
}
