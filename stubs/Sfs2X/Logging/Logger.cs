// Stands in for the SmartFox 2X C# client: the client's own log of connection happenings.
using System;

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG, INFO, WARN, ERROR }

    internal class Logger
    {
        internal void Log(LogLevel level, string message)
        {
            Console.WriteLine("[SFS2X] " + level + ": " + message);
        }
    }
}
