/*
 * Appends timestamped lines to a log file in logFolder, but only while NeedWriteLog is true.
 * logFolder starts empty, and Directory.Exists returns false for an empty path, so AddToLog writes
 * nothing until Clear has set the folder. Clear deletes the default log, sets logFolder to that
 * log's directory, records the folder there, then deletes the main log. Every file error is
 * swallowed.
 */
using System;
using System.IO;

namespace AG
{
    public static class Loger
    {
        /// <summary>
        /// Gates both AddToLog and Clear; the static constructor sets it false.
        /// </summary>
        public static bool NeedWriteLog;
        static string logFolder;
        static readonly string fileLogName = Hashing.ResourceStrings.QuITZc9km(2742);
        static readonly string dafaultFileLog = Hashing.ResourceStrings.QuITZc9km(2800);
        static Loger()
        {
            NeedWriteLog = false;
            logFolder = "";
        }
        public static void AddToLog(string s)
        {
            if (NeedWriteLog)
            {
                if (!Directory.Exists(logFolder)) return;
                try
                {
                    // The path is the folder, a separator string from resources, then the file
                    // name.
                    File.AppendAllText(logFolder + Hashing.ResourceStrings.QuITZc9km(2508) + fileLogName, string.Format(Hashing.ResourceStrings.QuITZc9km(2672), DateTime.Now, s));
                }
                catch { }
            }
        }
        public static void Clear()
        {
            if (NeedWriteLog)
            {

                // This order matters: the default log is deleted before GetPathFromArguments
                // appends to it, so afterwards it holds only the folder line.
                WriteListinFile();
                GetPathFromArguments();
                try
                {
                    if (File.Exists(logFolder + Hashing.ResourceStrings.QuITZc9km(2508) + fileLogName)) File.Delete(logFolder + Hashing.ResourceStrings.QuITZc9km(2508) + fileLogName);
                }
                catch { }
            }
        }
        static void GetPathFromArguments()
        {
            // Only the directory part of the default path is kept; the file name is dropped.
            logFolder = Path.GetDirectoryName(dafaultFileLog);
            AddToList(Hashing.ResourceStrings.QuITZc9km(2634) + logFolder + Hashing.ResourceStrings.QuITZc9km(2550));
        }
        static void AddToList(string logLine)
        {
            try
            {
                // Writes only if that directory already exists; none is created.
                if (Directory.Exists(Path.GetDirectoryName(dafaultFileLog)))
                {
                    File.AppendAllText(dafaultFileLog, string.Format(Hashing.ResourceStrings.QuITZc9km(2672), DateTime.Now, logLine));
                }
            }
            catch { }
        }
        static void WriteListinFile()
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(dafaultFileLog)) && File.Exists(dafaultFileLog))
                {
                    File.Delete(dafaultFileLog);
                }
            }
            catch { }
        }
    }
}
