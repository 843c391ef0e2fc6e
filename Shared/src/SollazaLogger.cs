/*
 * Static logger that echoes all text to the console. When file logging is enabled, it also
 * collects the text into complete lines and appends each one, with a timestamp, to a text file.
 * The public Write and WriteLine methods take one shared lock; InternalWrite then buffers
 * fragments until a newline arrives. Each finished line goes through LogFileEntry, which opens the
 * file, writes the stamped line and closes it again. Because the file is reopened per entry,
 * SetVersion and SetFileLogDirectory take effect on the next logged line.
 */
using System;
using System.IO;

namespace Shared
{
    public static class SollazaLogger
    {
        /// <summary>
        /// Checked in both InternalWrite and Open. While it is false, nothing is buffered and no
        /// file is touched.
        /// </summary>
        private static bool _fileLogEnabled = false;
        private static String _filename = "SollazaLog";
        private static String _vers = String.Empty;
        /// <summary>
        /// Joined to the file name by Path.Combine. An empty value leaves a bare file name,
        /// resolved against the process's current directory.
        /// </summary>
        private static String _directory = String.Empty;
        private static Object syncLock = new Object();

        /// <summary>
        /// Holds the text after the last newline until a later write completes the line.
        /// </summary>
        private static String _msgBuffer = String.Empty;
        private static StreamWriter _streamWriter = null;
        /// <summary>
        /// Set on every InternalWrite call. A logged line therefore carries the time of the
        /// fragment that completed it, not the time of its first part.
        /// </summary>
        private static DateTime _timestamp;

        public static void SetVersion(String vers)
        {
            // Example: "1.2 beta" becomes "1_2_beta", giving the file name
            // SollazaLog_1_2_beta.txt. A null argument throws here.
            _vers = vers.Replace(" ", "_").Replace(".", "_");
        }

        public static void SetFileLogDirectory(String path)
        {
            _directory = path;
        }

        /// <summary>
        /// obj must not be null, since ToString is called on it.
        /// </summary>
        public static void Write(object obj)
        {
            Write(obj.ToString());
        }

        public static void WriteLine(object obj)
        {
            WriteLine(obj.ToString());
        }

        public static void WriteLine(string value)
        {
            lock (syncLock)
            {
                InternalWrite(value);
                // Both parts are written under one lock, so another thread cannot insert text in
                // the middle of the line.
                InternalWrite("\r\n");
            }
        }

        public static void Write(string value)
        {
            lock (syncLock)
            {
                InternalWrite(value);
            }
        }

        private static void InternalWrite(string value)
        {
            _timestamp = DateTime.Now;

            const bool outputLogMsg = true;
            if (outputLogMsg)
            {
                Console.Write(value);
            }

            if (_fileLogEnabled)
            {
                // create an output buffer and log it when a Carriage Return is detected
                _msgBuffer += value;

                if (_msgBuffer.Contains("\n"))
                {
                    var crIndex = _msgBuffer.IndexOf("\n");
                    while (crIndex != -1)
                    {
                        // Carriage returns become spaces and trailing whitespace is trimmed, so
                        // "abc\r\n" is logged as "abc".
                        LogFileEntry(_msgBuffer.Substring(0, crIndex).Replace('\r', ' ').TrimEnd());
                        // If the newline was the last character, the buffer empties and the loop
                        // stops. Otherwise the remainder is searched again, so one write holding
                        // several lines logs each line in turn.
                        if (crIndex+1 < _msgBuffer.Length)
                        {
                            _msgBuffer = _msgBuffer.Substring(crIndex + 1);
                            crIndex = _msgBuffer.IndexOf("\n");
                        }
                        else
                        {
                            _msgBuffer = String.Empty;
                            crIndex = -1;
                        }
                    }
                }
            }
        }

        private static void LogFileEntry(String value)
        {
            try
            {
                // Exceptions from opening or writing are swallowed, so a logging failure does not
                // reach the caller.
                Open();
                LogTimeStamp();
                _streamWriter.Write(value);
                _streamWriter.Write("\r\n");
                // Closing after each entry flushes it to disk at once and releases the file
                // between writes.
                Close();
            }
            catch (Exception) { }
        }

        private static void LogTimeStamp()
        {
            _streamWriter.Write(_timestamp.ToString("MM-dd HH:mm:ss.fff") + ":  ");
        }

        private static bool IsOpen()
        {
            return _streamWriter != null;
        }

        private static void Open()
        {
            if (_fileLogEnabled && !IsOpen())
            {
                String myString;

                if (String.IsNullOrEmpty(_vers))
                {
                    myString = _filename + ".txt";
                }
                else
                {
                    myString = _filename + "_" + _vers + ".txt";
                }

                _streamWriter = new StreamWriter(Path.Combine(_directory, myString), append: true);
            }
        }

        private static void Close()
        {
            if (_streamWriter != null)
            {
                _streamWriter.Flush();
                _streamWriter.Close();
                _streamWriter = null;
            }
        }
    }
}
