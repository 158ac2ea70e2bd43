/*
 * Writes diagnostic lines to a per-day file in isolated storage, gated by a flag file in the same
 * store. InitializeLogger builds the file names, creates the CALTEREL_UI_LOG directory and reads
 * or creates UILog.flag, which sets the shared bLogEnabled switch. Start and End write indented +
 * and - markers. Every write goes through a WriteLine overload, which appends the calling class
 * and method found on the stack, and then through WriteToFile, which adds a timestamp. The
 * storage, paths, switch and indentation depth are static and shared by all instances.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;

namespace Calterel.Gui.Common
{
    #region Log Class
    public class Log : IDisposable
    {
        #region Properties
        /// <summary>
        /// Shared by every Log instance. It must refer to an open isolated store before
        /// InitializeLogger or any write runs, because each of them uses it without a null check.
        /// </summary>
        private static IsolatedStorageFile storage;
        private static bool bIsLoggerInitialized = false;
        private static string combinedPath;
        private static string combinedFlagPath;
        private static bool bLogEnabled;
        /// <summary>
        /// This is the indentation depth in spaces, shared by all instances, so Start calls on
        /// different Log objects indent against the same counter.
        /// </summary>
        private static int nIndentationCount = 0;
        private String strIndent = "";
        private static string LogFilename { get; set; }
        private static string LogFlagFile { get; set; }
        /// <summary>
        /// When this is false, GetClassAndMethodName returns an empty string and lines carry no
        /// caller name. InitializeLogger sets it to true.
        /// </summary>
        private static bool UseStackFrame { get; set; }
        #endregion


        #region Constructors/Destructors
        /// <summary>
        /// Disposing the log object
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here; the call only tells the runtime not to run a finalizer for
            // this object.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Initializing Log instance
        /// </summary>
        /// <returns></returns>
        private static bool InitializeLogger()
        {
            // The day-month-year name gives each calendar day its own file. The name is fixed when
            // initialization runs, and later writes reuse it.
            LogFilename = string.Format("{0}.log", DateTime.Today.ToString("dd-MM-yyyy"));
            LogFlagFile = "UILog.flag";
            storage.CreateDirectory("CALTEREL_UI_LOG");
            // Paths are relative to the isolated store and joined with a backslash, giving a path
            // of the form CALTEREL_UI_LOG\<day>.log.
            combinedPath = string.Format("{0}{1}{2}", "CALTEREL_UI_LOG", "\\", LogFilename);
            UseStackFrame = true ;

            bool bResult = true;

            combinedFlagPath = string.Format("{0}{1}{2}", "CALTEREL_UI_LOG", "\\", LogFlagFile);
            // An existing flag file decides the switch. A missing flag file is created as
            // disabled, so logging stays off until its value is changed to true.
            if (storage.FileExists(combinedFlagPath))
            {
                bLogEnabled = IsLogEnabled();
            }
            else
            {
                try
                {

                    using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(combinedFlagPath, FileMode.OpenOrCreate, storage))
                    {
                        using (StreamWriter writer = new StreamWriter(isfs))
                        {
                            // Written in the same key=value form that IsLogEnabled reads back.
                            writer.WriteLine("{0}", "Logger=false");
                            writer.Close();
                            isfs.Close();
                            bLogEnabled = false;
                        }
                    }
                }
                catch (IOException e)
                {
                    // no error
                    bResult = false;
                }
            }

            // The result is false only when creating the flag file raised an IOException. An
            // exception from IsLogEnabled is not caught here and propagates to the caller.
            return bResult;
        }

        /// <summary>
        /// Checks if logging is enbaled or not
        /// </summary>
        /// <returns></returns>
        private static bool IsLogEnabled()
        {
            String readstr = "";



            // FileMode.Open requires the flag file to exist, which InitializeLogger checks before
            // calling this method.
            using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(combinedFlagPath, FileMode.Open, storage))
            {
                using (StreamReader reader = new StreamReader(isfs))
                {
                    readstr = reader.ReadToEnd();
                }
            }

            // Takes the text after the first '=' and strips a trailing line break. For example,
            // "Logger=true\r\n" splits to "true\r\n", loses '\n' and then '\r', and compares equal
            // to "true". Content without '=' makes strarr[1] throw IndexOutOfRangeException. Any
            // other value, including "True", disables logging.
            String[] strarr = readstr.Split('=');
            String strval = strarr[1];
            strval = strval.TrimEnd('\n');
            strval = strval.TrimEnd('\r');
            if (strval.CompareTo("true") == 0)
            {
                return true;
            }
            return false;
        }

        #region Public APIs
        private void Start()
        {
            if (bLogEnabled == true)
            {
                // The depth grows before the marker is written, so the first Start writes "   +"
                // with three spaces.
                nIndentationCount += 3;
                strIndent = new string(' ', nIndentationCount);
                string markupStr = string.Format("{0}{1}", strIndent, "+");
                // The level counts stack frames upward from GetClassAndMethodName: 0 is that
                // method, 1 is WriteLine, 2 is Start and 3 is Start's caller, so 4 names the
                // method one above Start's caller. JIT inlining can shift these positions.
                WriteLine(markupStr, 4);
            }
        }

        private void End()
        {
            if (bLogEnabled == true)
            {
                // End writes at the current depth before reducing it, so a matching Start and End
                // line up. If End runs more often than Start, the depth goes negative and a later
                // End throws ArgumentOutOfRangeException from new string.
                strIndent = new string(' ', nIndentationCount);

                string markupStr = string.Format("{0}{1}", strIndent, "-");
                WriteLine(markupStr, 4);

                nIndentationCount -= 3;
            }
        }
        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void Info(string format, params object[] args)
        {
        }

        /// <summary>
        /// Logs warning
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void Warn(string format, params object[] args)
        {
        }

        /// <summary>
        /// Logs error
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void Error(string format, params object[] args)
        {
        }

        /// <summary>
        /// Logs fatal error
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void Fatal(string format, params object[] args)
        {
        }

        #endregion


        #region Private APIs


        /// <summary>
        /// Writes a line followed by the calling class and method name
        /// </summary>
        /// <param name="str"></param>
        /// <param name="methodLevel"></param>
        private void WriteLine(string str, int methodLevel)
        {
            // get the class and method name
            String appendStr = GetClassAndMethodName(methodLevel);
            // The caller name follows the marker with no separator; for example, "   +" plus "Foo
            // : Bar()" gives "   +Foo : Bar()".
            appendStr = string.Format("{0}{1}", str, appendStr);
            WriteToFile(appendStr);
        }

        /// <summary>
        /// Writes to file
        /// </summary>
        /// <param name="level"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        private void WriteLine(LoggingLevel level, string format, params object[] args)
        {
            string message = string.Format(format, args);

            // get the class and method name
            String funcStr = GetClassAndMethodName(3);
            // Builds a prefix of tab, level and caller, such as "\tError - Foo : Bar() -> ", and
            // then formats the prefix together with the caller's format string so that args fill
            // the original placeholders. Level 3 names the method above this overload's caller.
            string markUpStr = string.Format("\t{0} - {1} -> ", level, funcStr);
            message = string.Format(markUpStr + format, args); 
            WriteToFile(message);
        }

        private static String GetClassAndMethodName(Int32 methodLevel)
        {
            // get the class and method 
            string name = "";
            if (UseStackFrame == true)
            {
                // GetFrame returns null when the level is deeper than the stack, which leaves the
                // name empty.
                StackFrame frame = new StackTrace().GetFrame(methodLevel);
                if (frame != null)
                {

                    String function = frame.GetMethod().Name;
                    String declaringType = frame.GetMethod().DeclaringType.FullName;

                    // Keeps only the text after the last dot of the full type name, so "A.B.Foo"
                    // becomes "Foo", and a nested type keeps its "Outer+Inner" form.
                    declaringType = declaringType.Split('.')[declaringType.Split('.').Length - 1];
                    // Reflection names constructors ".ctor" or ".cctor", so the type name is shown
                    // instead, giving "Foo : Foo()".
                    if (frame.GetMethod().IsConstructor)
                    {
                        function = declaringType;
                    }

                    String funcStr = function + "()";
                    name = string.Format("{0} : {1}", declaringType, funcStr);
                }
            }
            return name;
        }

        /// <summary>
        /// Writes to isolated storage
        /// </summary>
        /// <param name="message"></param>
        private void WriteToFile(string message)
        {
            // Only IOException is swallowed, so a write that fails that way is silently lost,
            // while other exceptions reach the caller.
            try
            {
                storage.FileExists(combinedPath);

                // Append mode creates the file when it does not exist and otherwise adds to its
                // end.
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(combinedPath, FileMode.Append, storage))
                {
                    using (StreamWriter writer = new StreamWriter(isfs))
                    {
                        // append time to string, the milliseconds after the seconds
                        DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
                        // Milliseconds are inserted after the seconds of the culture's long time
                        // pattern; for example, "h:mm:ss tt" becomes "h:mm:ss.fff tt". A pattern
                        // without "ss" gets no milliseconds.
                        String timeStamp = DateTime.Now.ToString(format.ShortDatePattern + " " + format.LongTimePattern.Replace("ss", "ss.fff"));
                        writer.WriteLine("[{0}]\t{1}", timeStamp, message);

                        // close the stream
                        writer.Close();
                        isfs.Close();
                    }
                }
            }
            catch (IOException e)
            {
                // no error
            }
        }
        #endregion
    }
    #endregion
}
