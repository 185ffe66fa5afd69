using System;

namespace ZWLibrary
{
    /// <summary>
    /// Thrown when the user cancels, so the command can end quietly.
    /// </summary>
    public class UserBreakError : Exception
    {
        public UserBreakError() : base("Cancelled by the user.")
        {
        }
    }
}
