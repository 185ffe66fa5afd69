using System.Collections.Generic;
using System.IO;

/// <summary>
/// Чтение/редактирование конфигурационных файлов в тексте формата ini.
/// </summary>
namespace ZWLibrary
{


    /// <summary>
    /// фабрика чтения файла конфигурации
    /// любое редактирование в памяти до сохранения
    /// вызывается методом ReadFromFile()
    /// </summary>
    public class INI_Factory
    {
        static string SEPARATOR = "=";
        static string SECTIONBEGIN = "[";
        static string SECTIONEND = "]";

        static string COMMENTSYMBOL = ";";


        /// <summary>
        /// Прочитать настройки из файла
        /// </summary>
        /// <param name="path"></param>
        internal void ReadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                ZWPrinter.Print(path + "! ");
                ZWPrinter.Print(new FileNotFoundException());
                return;
            }
            var uireader = new UI_File(path);
            // A failed read leaves the configuration null; Get then returns null.
            if (!uireader.ANSIReadByLines(out _content))
                return;

            Load();
        }

        private void Load()
        {
            Load(_content);
        }
        private void AddParam(string line)
        {
            // Parameters before the first section header are dropped.
            if (_InBuild == null)
                return;

            // Splitting on every separator keeps only the text up to a second one, so "a=b=c"
            // stores "b" for "a".
            var sep = line.Split(SEPARATOR.ToCharArray());
            // Lines without a separator are skipped; keys and values are not trimmed.
            if (sep.Length < 2)
                return;

            _InBuild.Add(sep[0], sep[1]);

        }

        private bool IsParamLine(string line)
        {
            // A separator at position zero means an empty key, so such a line is not a parameter.
            if (line.IndexOf(SEPARATOR) > 0)
                return true;

            return false;
        }

        private void SectionBegin(string line)
        {
            //Если предыдущая секция не закончена, добавить ее в конфигурацию
            FinalizeSection();
            //создать новую секцию
            var name = line.Substring(line.IndexOf(SECTIONBEGIN) + 1,
                                    line.IndexOf(SECTIONEND) - line.IndexOf(SECTIONBEGIN) - 1);
            _InBuild = new INI_Section(name);
        }

        /// <summary>
        /// Добавить секцию в конфигурацию, если она есть
        /// </summary>
        private void FinalizeSection()
        {
            if (_InBuild == null)
                return;
            if (_cfg == null)
                _cfg = new INI();

            _cfg.Add(_InBuild);
            _InBuild = null;
        }

        private bool IsSectionBegin(string line)
        {
            var begin = line.IndexOf(SECTIONBEGIN);
            var end = line.IndexOf(SECTIONEND);

            if (begin < 0)
                return false;
            if (end < 0)
                return false;
            // The header test runs before the parameter test, so a line with "[" before "]" counts
            // as a header even if it contains "=".
            if (end < begin)
                return false;

            return true;
        }

        private string CutComment(string line)
        {
            //отрезать комментарии ;...
            if (line.IndexOf(COMMENTSYMBOL) > -1)
            {
                // Everything from the first ";" on is cut, including inside values.
                line = line.Substring(0, line.IndexOf(COMMENTSYMBOL));
            }
            return line;
        }

        /// <summary>
        /// Прочитать настроки из файла
        /// </summary>
        /// <returns></returns>
        internal INI Get()
        {
            return _cfg;
        }

        /// <summary>
        /// Прочитать конфигурацию из контейнера строк.
        /// </summary>
        /// <param name="content">Конфигурация</param>
        internal void Load(List<string> content)
        {
            foreach (var raw in content)
            {
                string line = CutComment(raw);
                //пропустить пустые строки
                if (string.IsNullOrEmpty(line))
                    continue;

                //парсинг строки
                if (IsSectionBegin(line))
                {
                    SectionBegin(line);
                    continue;
                }

                if (IsParamLine(line))
                {
                    AddParam(line);
                    continue;
                }

            }
            //закончить инициализацию получившейся конфигурации
            FinalizeSection();
        }

        private INI _cfg;
        private INI_Section _InBuild;
        private List<string> _content;
    }
}
