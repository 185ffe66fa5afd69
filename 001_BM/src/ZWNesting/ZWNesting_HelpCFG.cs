/*
 * Maps help tags to text from a tab-separated help.cfg in the plugin folder. The file is loaded
 * once into a static table shared by all instances. Get triggers that load and returns "" for an
 * unknown tag.
 */
using System;
using System.Collections;
using System.IO;


namespace ZWNesting
{
    /// <summary>
    /// чтение help.cfg
    /// </summary>
    class ZWNesting_HelpCFG
    {
        static Hashtable _cfg;
        internal ZWNesting_HelpCFG()
        {
            if (_cfg == null)
            {
                // The table is created before load runs, so a failed read still leaves it non-null
                // and the file is never read again.
                _cfg = new Hashtable();
                load();
            }
        }

        protected void load()
        {
            try
            {
                var lines = System.IO.File.ReadAllLines(path());
                // Прочитать по сторокам. Добавить
                foreach (var line in lines)
                {
                    var wrds = line.Split('\t');
                    // Lines without exactly one tab are skipped.
                    if (wrds.Length == 2)
                    {
                        // Hashtable.Add throws on a repeated tag, and the catch below then ends
                        // the load, keeping the entries read so far.
                        _cfg.Add(wrds[0], wrds[1]);
                    }
                }
            }
            catch (Exception Ex) //IO
            {
                ZWLibrary.ZWPrinter.Print(Ex.Message);
            }
        }
        string path()
        {
            return ZWNestingApp.Path() + "\\help.cfg";
           
        }
        public static string Get(string cfgname)
        {
            //узнать текстовое содержание тэга файла Help
            new ZWNesting_HelpCFG();
            if (_cfg == null)
                return "";
            var content = _cfg[cfgname];
            if (content == null)
                return "";
            return content.ToString();

        }
    }
}
