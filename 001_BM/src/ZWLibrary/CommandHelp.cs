namespace ZWLibrary
{
    /// <summary>
    /// The help topic of one command in a help file, as HelpFactory finds it.
    /// </summary>
    public class CommandHelp : IHelp
    {
        private readonly string _command;
        private readonly string _helpFile;
        private readonly string _topic;

        public CommandHelp(string command, string helpFile, string topic)
        {
            _command = command;
            _helpFile = helpFile;
            _topic = topic;
        }

        public void Define()
        {
            // A command without a name has nothing the host could key the help by.
            if (string.IsNullOrEmpty(_command))
                return;
            ZwSoft.ZwCAD.Internal.Utils.SetFunHelp(_command, _helpFile, _topic, 1);
        }
    }
}
