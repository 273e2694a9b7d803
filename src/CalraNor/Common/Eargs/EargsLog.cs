using System;

namespace CalraNor.Common.Eargs
{
    /// <summary>
    /// One line written by Logger, with its level.
    /// </summary>
    public class EargsLog : EventArgs
    {
        public string Level { get; set; }

        public string Message { get; set; }
    }
}
