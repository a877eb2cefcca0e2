/*
 * Appends text to a log file in the user's isolated store, and reads the whole file back as one
 * string. The file name and the string added after each entry both come from StringPool.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;

namespace App
{
    internal sealed class LogFile
    {
        public static string LogFileName = StringPool.ReadPackedString(2708);

        private static void WriteLogFile(string s)
        {
            // FileMode.Append creates the file if it is absent and positions writes at its end, so
            // entries accumulate.
            using(IsolatedStorageFileStream file = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(LogFile.LogFileName, FileMode.Append, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(file))
                {
                    writer.Write(s + StringPool.ReadPackedString(2705));
                    writer.Close();
                }
                file.Close();
            }
        }

        /// <summary>
        /// Returns an empty string when no log file exists yet.
        /// </summary>
        public static string ReadLog()
        {
            string log = "";
            if (IsolatedStorageFile.GetUserStoreForApplication().FileExists(LogFile.LogFileName))
            {
                using (IsolatedStorageFileStream file = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(LogFile.LogFileName, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        while (!reader.EndOfStream)
                            log += reader.ReadLine() + StringPool.ReadPackedString(2705);
                        reader.Close();
                    }
                    file.Close();
                }
            }
            return log;
        }

        public static void LogException(Exception e)
        {
            // Writes the Data dictionary's ToString text, the message, a newline and the stack
            // trace as one entry.
            WriteLogFile(e.Data.ToString() + ' ' + e.Message + '\n' + e.StackTrace);
        }

        public static void LogException(string s)
        {
            WriteLogFile(s);
        }
    }
}
