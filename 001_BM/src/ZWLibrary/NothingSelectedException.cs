using System;

namespace ZWLibrary
{
    /// <summary>
    /// Thrown when a command gets no objects to work on.
    /// </summary>
    public class NothingSelectedException : Exception
    {
        public NothingSelectedException() : base("Nothing selected.")
        {
        }
    }
}
