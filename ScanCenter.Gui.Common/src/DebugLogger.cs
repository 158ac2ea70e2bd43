/*
 * Sends tagged, timestamped lines to the Windows debug output through OutputDebugString, where an
 * attached debugger can read them. Nothing is written unless the static enablelogging_ flag is
 * true.
 */
using System;
using System.Runtime.InteropServices;

namespace Calterel.Gui.Common
{
    public class DebugLogger
    {
        private static bool enablelogging_;

        [DllImport("kernel32.dll", EntryPoint = "OutputDebugString")]
        private static extern void OutputDebugString(string lpOutputString);

        public static void Log(string cmp, string msg)
        {
            if (enablelogging_)
            {
                // Produces lines of the form "[CALTEREL] : <short time> :: <cmp> >>> <msg>".
                string logLine = string.Concat(new string[]
                {
                    "[CALTEREL] : ",
                    DateTime.Now.ToShortTimeString(),
                    " :: ",
                    cmp,
                    " >>> ",
                    msg
                });
                OutputDebugString(logLine);
            }
        }
    }
}
