using System;
using System.Collections.Generic;
using System.IO;

namespace ZWLibrary
{
    /// <summary>
    /// Finds each command's topic in the help file. The topics come from a configuration file of
    /// "command&lt;TAB&gt;topic" lines; a command without a line gets its own name as the topic.
    /// </summary>
    public class HelpFactory
    {
        private readonly string _helpFile;
        private readonly Dictionary<string, string> _topics =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public HelpFactory(string helpFilePath, string cfgFilePath)
        {
            _helpFile = helpFilePath;
            load(cfgFilePath);
        }

        /// <summary>
        /// Never null: a command missing from the configuration still gets a help.
        /// </summary>
        public IHelp newCommandHelp(string commandName)
        {
            string topic;
            if (commandName == null || !_topics.TryGetValue(commandName, out topic))
            {
                topic = commandName;
            }
            return new CommandHelp(commandName, _helpFile, topic);
        }

        /// <summary>
        /// Only lines with exactly one tab count; for a repeated command the first line wins.
        /// A missing or unreadable file leaves every command on its default topic.
        /// </summary>
        private void load(string cfgFilePath)
        {
            if (string.IsNullOrEmpty(cfgFilePath) || !File.Exists(cfgFilePath))
                return;
            try
            {
                foreach (string line in File.ReadAllLines(cfgFilePath))
                {
                    string[] words = line.Split('\t');
                    if (words.Length != 2)
                        continue;
                    string command = words[0].Trim();
                    string topic = words[1].Trim();
                    if (command.Length == 0 || topic.Length == 0)
                        continue;
                    if (!_topics.ContainsKey(command))
                        _topics.Add(command, topic);
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException) && !(ex is UnauthorizedAccessException))
                    throw;
                ZWPrinter.Print(ex.Message);
            }
        }
    }
}
