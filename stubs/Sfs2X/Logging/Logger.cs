// Stands in for the SmartFox 2X C# client: the client's own log of connection happenings.
using System;

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG, INFO, WARN, ERROR }

    public class Logger
    {
        public LogLevel LoggingLevel = LogLevel.INFO;

        internal void Log(LogLevel level, string message)
        {
            if (level >= LoggingLevel) Console.WriteLine("[SFS2X] " + level + ": " + message);
        }
    }
}
