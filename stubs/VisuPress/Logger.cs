// Stand-in for the maker's logging library (VisuPress.Logging), which no package registry serves:
// writes one line per entry to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace VisuPress.Logging
{
    public static class Logger
    {
        public static void LogException(string message, Exception ex)
        {
            Trace.WriteLine("EXCEPTION: " + message + " " + ex);
        }

        public static void LogError(string message)
        {
            Trace.WriteLine("ERROR: " + message);
        }

        public static void LogWarn(string message)
        {
            Trace.WriteLine("WARN: " + message);
        }
    }
}
