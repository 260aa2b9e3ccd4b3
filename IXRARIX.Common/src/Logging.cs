/*
 * Appends timestamped, scope-tagged lines to LogData.txt in a caller-given directory. Ordinary
 * entries are switched on by a Log.config marker file in that same directory. The constructor
 * reads the marker once and deletes an oversized log, LogEntry checks that cached flag, and
 * LogError writes regardless. The directory string is joined to the file names directly, so it
 * must end with a path separator.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace IXRARIX.Common
{
    public class Logging
    {
        public Logging(Scope applicationScope, string loggingDirectory)
        {
            _scope = Scope.none;
            _loggingDirectory = loggingDirectory;
            string filePath = _loggingDirectory + "LogData.txt";
            _filePath = filePath;
            _scope = applicationScope;
            _enabled = EnableLogging;
            // FileInfo.Length throws when the log does not exist yet; the empty catch absorbs that
            // on a first run. A log over 1,000,000 bytes is deleted whole, not truncated.
            try
            {
                if (_enabled)
                {
                    FileInfo fi = new FileInfo(filePath);
                    long fs = fi.Length;
                    if (fs > 1000000 && File.Exists(filePath)) //1 m
                        File.Delete(filePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The getter rereads the marker each time and refreshes the cache; the setter creates or
        /// deletes the marker so the choice persists for later instances, and file errors are
        /// ignored.
        /// </summary>
        public bool EnableLogging
        {
            get
            {
                _enabled = File.Exists(LogConfigFile);
                return _enabled;
            }
            set
            {
                _enabled = value;
                try
                {
                    if (_enabled)
                    {
                        if (!File.Exists(LogConfigFile))
                            FileIO.WriteTextToFile(LogConfigFile, "");
                    }
                    else
                    {
                        if (File.Exists(LogConfigFile))
                            File.Delete(LogConfigFile);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public string LogConfigFile
        {
            get
            {
                return _loggingDirectory + "Log.config";
            }
        }

        public string LogFile
        {
            get
            {
                return _filePath;
            }
        }

        public void LogEntry(string message, string message2, string message3)
        {
            LogEntry(message + ", " + message2 + ", " + message3);
        }

        public void LogEntry(string message, string message2)
        {
            LogEntry(message + ", " + message2);
        }

        public void LogEntry(string message)
        {
            // Uses the flag cached at construction or at the last EnableLogging read or write, so
            // a marker created elsewhere is not noticed until then.
            if (!_enabled)
                return;

            try
            {
                string message2 = string.Format("{0}: {1} - {2}", _scope.ToString(), DateTime.Now.ToString(), message);
                message2 += Environment.NewLine;
                FileIO.AppendTextToFile(_filePath, message2);
            }
            catch (Exception ex)
            {
                // The fallback line has no trailing newline, and a failure of this second append
                // is not caught.
                FileIO.AppendTextToFile(_filePath, "Log error. " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike LogEntry, this writes whether or not logging is enabled, and it prefixes the line
        /// with "ERROR:".
        /// </summary>
        public void LogError(string message)
        {
            try
            {
                string message2 = string.Format("ERROR: {0}: {1} - {2}", _scope.ToString(), DateTime.Now.ToString(), message);
                message2 += Environment.NewLine;
                FileIO.AppendTextToFile(_filePath, message2);
            }
            catch (Exception ex)
            {
                FileIO.AppendTextToFile(_filePath, "Log error. " + ex.Message);
            }
        }

        private void WriteEntry(string message)
        {
            string message2 = string.Format("{0} - {1}", DateTime.Now.ToString(), message);
            FileIO.AppendTextToFile(_filePath, message2);
        }

        private bool _enabled;
        private Scope _scope;
        private string _filePath;
        private string _loggingDirectory;

        public enum Scope
        {
            Visual,
            PrintEditor,
            ProdSelection,
            Activation,
            ErrorHandler,
            DesignSurface,
            none
        }
    }
}
