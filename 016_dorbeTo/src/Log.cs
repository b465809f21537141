/*
 * Appends timestamped lines, each tagged with the calling source file and line, to a log file
 * under the local application data folder. Init creates the folder and empties the file. WriteLine
 * serialises appends through a shared lock and catches write failures.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace _dorbeTo
{
    class Log
    {
        static readonly string logFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"dravaNo\obviRoWare\dorbeTo.log");
        static readonly object lockObj = new object();

        public static void Init()
        {
            //this create the obviRoWare dir under app data local folder
            var dir = Path.GetDirectoryName(logFileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            var fileInfo = new FileInfo(logFileName);
            if (fileInfo.Exists)
            {
                fileInfo.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden);
            }

            // File.Create truncates any earlier log, and Close releases the handle so later
            // appends can open the file.
            File.Create(logFileName).Close();
        }


        public static void WriteLine(string msg)
        {
            var time = DateTime.Now;
            var trace = new StackFrame(1, true);
            var str = $"{Path.GetFileName(trace.GetFileName())}({trace.GetFileLineNumber()}): {msg}";
            try
            {
                lock (lockObj)
                {
                    // The time prints to whole seconds, then milliseconds padded to three digits,
                    // so 7 ms appears as .007.
                    File.AppendAllText(logFileName, string.Format("{0}.{1:D3} ", time, time.Millisecond) + str + Environment.NewLine);
                }
            }
            catch (Exception e)
            {                
                var error = e.Message;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod()
        {
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }
    }
}
