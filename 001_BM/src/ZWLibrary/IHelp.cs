namespace ZWLibrary
{
    /// <summary>
    /// The F1 help of one command.
    /// </summary>
    public interface IHelp
    {
        /// <summary>
        /// Hands the help to the host, so F1 during the command opens it.
        /// </summary>
        void Define();
    }
}
