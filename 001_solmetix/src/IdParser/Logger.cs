using System.Collections.Generic;

namespace IdParser
{
    /// <summary>
    /// The dispatcher's debug log: the messages of the parsers, kept in order for GetLog and the
    /// debug log file.
    /// </summary>
    class Logger
    {
        private readonly List<string> messages = new List<string>();

        internal void AddMessageToLog(string message)
        {
            lock (messages)
            {
                messages.Add(message);
            }
        }

        internal List<string> GetLog()
        {
            lock (messages)
            {
                return new List<string>(messages);
            }
        }
    }
}
