/*
 * Writes timestamped, encrypted log entries to a file while logging is switched on, and keeps a
 * separate plain-text trace file. The log folder stays empty until Clear runs with logging
 * enabled, since Clear calls InitErrorFile to take the trace file's folder. Callers must therefore
 * set NeedWriteLog to true and call Clear before AddToLog writes anything. Every file operation
 * swallows its exceptions.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Nautilus
{
/// <summary>
/// Utils for Log SolmeTix 
/// </summary>
[LicenseProvider(typeof(TALNOZO.jBN))]
    public static class Loger
    {
        
        #region Werite data to log
        
        #region Fields
        
        //logging is on
        private static bool _needWriteLog = false;
        /// <summary>
        /// Directory.Exists on this empty string is false, so AddToLog writes nothing until
        /// InitErrorFile fills it.
        /// </summary>
        private static string logFilePath = "";

        /// <summary>
        /// Appended after logFilePath and a backslash, so with folder C:\ the path is C:\ + \ +
        /// .\Nautilus.log.c.
        /// </summary>
        private static string _Log_File_Name = ".\\Nautilus.log.c";

        private static string _Log_File_NameT = @"C:\Nautilus.trace";
        
        #endregion

        static Loger()
        {
            // Throws a LicenseException on first use of the class if no valid license is granted.
            LicenseManager.Validate(typeof(Loger));
        }

        #region Properties
        
        public static bool NeedWriteLog
        {
            get { return _needWriteLog; }
            set { _needWriteLog = value; }
        }
        
        #endregion

        #region Functions

        //Add logging msg to file 
        public static void AddToLog(string msg)
        {
            string EncryptedLogMsg = "";
            // With logging off the message is dropped silently.
            if (_needWriteLog==true)
            {
                 //Look if the directory exists
                  if (Directory.Exists(logFilePath == null ? "" : logFilePath))
                  {
                      //Write to file
                      try
                      {
                          //we encrypt it
                          SELVARIA.Encryption Encr = new SELVARIA.Encryption();
                          // The entry gets the local time before encryption, and only a successful
                          // encryption is written, followed by a blank line to separate entries.
                          Encr.Encrypt(string.Format(@"[{0}] {1}",DateTime.Now,msg));

                          if (Encr.Success == true)
                          {
                              EncryptedLogMsg = Encr.EncryptedString + "\r\n\r\n";
                             
                              File.AppendAllText(logFilePath + @"\" + _Log_File_Name, EncryptedLogMsg);
                             
                          }

                          
                      }
                      catch
                      {
                          
                      }
                  }
            }
        }

        //Clear the logfile.
        public static void Clear()
        {
            if (_needWriteLog == true)
            {
                // The old trace is removed first, then InitErrorFile sets the log folder and
                // records it as the new trace's first line, so the log path below can be built.
                DeleteErrorFile();
                InitErrorFile();

                try
                {
                    if (File.Exists(logFilePath + @"\" + _Log_File_Name))
                    {
 
                    File.Delete(logFilePath + @"\" + _Log_File_Name);
                    }

                }
                catch
                {
                    
                }

                
                
                
            }
        
        }

        //Use the directory of the trace file as log directory
        private static void InitErrorFile()
        {
            // For C:\Nautilus.trace this yields C:\.
            logFilePath = Path.GetDirectoryName(_Log_File_NameT);
            WriteTrace("Log path: [" + logFilePath + "]");
        }

        //Add a line to the trace file
        private static void WriteTrace(string msg)
        {
            try
            {
                // A missing trace folder means nothing is written, while AppendAllText creates the
                // file itself if it is absent.
                if (Directory.Exists(Path.GetDirectoryName(_Log_File_NameT)))
                {
                    File.AppendAllText(_Log_File_NameT, string.Format("[{0}] {1}\r\n", DateTime.Now, msg));
                }
            }
            catch
            {

            }
        }

        //Delete the trace file
        private static void DeleteErrorFile()
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(_Log_File_NameT)) && File.Exists(_Log_File_NameT))
                {
                    File.Delete(_Log_File_NameT);
                }
            }
            catch
            {

            }
        }

        #endregion
        #endregion
    }
}
