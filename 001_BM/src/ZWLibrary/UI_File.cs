using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZWLibrary
{
    /// <summary>
    /// Чтение данных с помощью System.
    /// </summary>
    public class UI_File
    {
        private string _path;

        /// <summary>
        /// Работа с файлом по определённому пути
        /// </summary>
        /// <param name="path"></param>
        public UI_File(string path)
        {
            _path = path;
        }

        /// <summary>
        /// File.OpenText reads as UTF-8, while ANSIReadByLines uses the system code page.
        /// </summary>
        internal bool UnicodeReadByLines(out List<string> content)
        {
            content = new List<string>();
            try
            {
                // A missing file gives false and an empty list, same as a read error.
                if (!File.Exists(_path))
                    return false;
                //прочитать строки из файла
                using (StreamReader sr = File.OpenText(_path))
                {
                    string s = "";
                    while ((s = sr.ReadLine()) != null)
                    {
                        content.Add(s);
                    }
                }
            }
            catch (Exception Ex)
            {
                ZWPrinter.Print(Ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Прочитать все строки из файла.
        /// </summary>
        /// <param name="content">контейнер строк.</param>
        /// <returns>true, если прочитано.</returns>
        internal bool ANSIReadByLines(out List<string> content)
        {
            content = new List<string>();
            try
            {
                if (!File.Exists(_path))
                    return false;
                //прочитать строки из файла
                var lines = File.ReadAllLines(_path, Encoding.Default);
                foreach (var line in lines)
                {
                    content.Add(line);
                }
            }
            catch (Exception Ex)
            {
                ZWPrinter.Print(Ex);
                return false;
            }
            return true;
        }
    }
}
