/*
 * Captures the device's warning-level logcat output into a log file in the app's Personal folder,
 * and keeps a separate file of key;value diagnostic flags. StartLogging runs on a background task:
 * it trims an oversized log, opens an appending writer, then blocks while logcat streams lines
 * into it. ReadLog and ReadFlags set the shared _reading flag, so logcat lines and new flags that
 * arrive during a read are dropped. ReadLog also swaps in a fresh writer afterwards. CleanLog
 * deletes both files, and failures everywhere are traced through Mvx rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Cirrious.CrossCore;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Droid.Utils
{
    public class LoggingDroidService : ILoggingService
    {
        /// <summary>
        /// Both names are appended directly to the Personal folder path, so they begin with the
        /// slash that separates folder and file.
        /// </summary>
        private const string FileLogLocation = "/log.txt";
        private const string FileFlagLocation = "/flag.txt";
        private StreamWriter _logWriter;
        private StreamWriter _flagWriter;
        /// <summary>
        /// Shared by the logcat callbacks, both readers and AddFlag; while it is true, incoming log
        /// lines and flags are discarded instead of written.
        /// </summary>
        private bool _reading;
        private readonly object _logLock = new object();

        public void StartLogging()
        {
            // Exec blocks until logcat exits, so the whole capture runs on a background task
            // rather than on the caller's thread.
            Task.Factory.StartNew(() =>
            {
                // Runs before the writer is opened, so an over-limit file is removed and the
                // append below starts a new one.
                CheckFile();
                var logLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileLogLocation;

                try
                {
                    _logWriter = new StreamWriter(logLocation, true);
                    // Lines from stdout and stderr go to the same writer and are flushed one by
                    // one, so a later ReadLog sees everything written so far.
                    Exec(new[] { "/system/bin/logcat", "*:W", "-v", "long" }, (o, e) =>
                    {
                        lock (_logLock)
                        {
                            if (!_reading)
                            {
                                _logWriter.WriteLine(e.Data);
                                _logWriter.Flush();
                            }
                        }
                    },
                    (o, e) =>
                    {
                        lock (_logLock)
                        {
                            if (!_reading)
                            {
                                _logWriter.WriteLine(e.Data);
                                _logWriter.Flush();
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    Mvx.Trace("Error when write log file {0}", ex.Message);
                }
            });
        }


        public string ReadLog()
        {
            var logLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileLogLocation;
            string result = string.Empty;
            StreamReader l_reader = null;
            bool l_writerClosed = false;
            try
            {
                // Closing flushes the writer and releases the file before it is opened for
                // reading.
                lock (_logLock)
                {
                    _logWriter.Close();
                    l_writerClosed = true;
                    _reading = true;
                }
                l_reader = new StreamReader(logLocation);
                string l_line = l_reader.ReadLine();

                // Reading continues to end of file, so lines after a blank one are returned too.
                while (l_line != null)
                {
                    result += l_line + Environment.NewLine;
                    l_line = l_reader.ReadLine();
                }

                l_reader.Close();
                // Reopened without append, so the file is truncated and capture continues into an
                // empty log after each read.
                lock (_logLock)
                {
                    _logWriter = new StreamWriter(logLocation);
                    l_writerClosed = false;
                    _reading = false;
                }
            }
            catch (Exception ex)
            {
                Mvx.Trace("Error when read log file {0}", ex.Message);
            }
            finally
            {
                if (l_reader != null) l_reader.Close();
                if (l_writerClosed)
                {
                    lock (_logLock)
                    {
                        try
                        {
                            _logWriter = new StreamWriter(logLocation, true);
                            _reading = false;
                        }
                        catch (Exception ex)
                        {
                            Mvx.Trace("Error when write log file {0}", ex.Message);
                        }
                    }
                }
            }

            return result;
        }

        public Dictionary<string, string> ReadFlags()
        {
            var flagLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileFlagLocation;
            Dictionary<string, string> result = new Dictionary<string, string>();
            StreamReader l_readerFlags = null;
            try
            {
                _reading = true;
                l_readerFlags = new StreamReader(flagLocation);
                string l_line = l_readerFlags.ReadLine();

                while (!string.IsNullOrEmpty(l_line))
                {
                    // Only the first two ';'-separated pieces are used: "a;b;c" yields key "a" and
                    // value "b". A duplicate key or a line with no ';' throws into the catch,
                    // which returns the entries read so far.
                    string[] l_values = l_line.Split(';');
                    result.Add(l_values[0], l_values[1]);
                    l_line = l_readerFlags.ReadLine();
                }

                l_readerFlags.Close();
                _reading = false;
            }
            catch (Exception ex)
            {
                Mvx.Trace("Error when read flag file {0}", ex.Message);
            }
            finally
            {
                if (l_readerFlags != null) l_readerFlags.Close();
                _reading = false;
            }

            return result;
        }

        public void CleanLog()
        {
            var l_fileLog = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileLogLocation);
            var l_fileFlags = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileFlagLocation);

            try
            {
                l_fileLog.Delete();
                l_fileFlags.Delete();
            }
            catch (Exception ex)
            {
                Mvx.Trace("Error when delete log file {0}", ex.Message);
            }
        }

        public void AddFlag(string key, bool value)
        {
            // bool.ToString writes "True" or "False" into the flag file.
            AddFlag(key, value.ToString());
        }

        public void AddFlag(string key, string value)
        {
            var flagLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileFlagLocation;

            try
            {
                if (!_reading)
                {
                    // The writer is opened and closed on each call, so the flag file is not held
                    // open between writes.
                    _flagWriter = new StreamWriter(flagLocation, true);
                    _flagWriter.WriteLine("{0};{1}", key, value);
                    _flagWriter.Close();
                }
            }
            catch (Exception ex)
            {
                Mvx.Trace("Don't add new flag {0}", ex.Message);
            }
        }

        private void CheckFile()
        {
            var file = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileLogLocation);
            // 1048576 bytes is 1 MiB; a smaller file is kept and appended to.
            if (file.Exists && file.Length > 1048576)
            {
                try
                {
                    file.Delete();
                }
                catch (Exception ex)
                {
                    Mvx.Trace("Error when delete log file {0}", ex.Message);
                }
            }
        }

        private static int Exec(string[] command, EventHandler<DataReceivedEventArgs> stdout, EventHandler<DataReceivedEventArgs> stderr)
        {
            // Every argument after the program is quoted and joined: { "/system/bin/logcat", "*:W",
            // "-v", "long" } gives the argument string "\"*:W\" \"-v\" \"long\"".
            var info = new ProcessStartInfo(command[0], '"' + string.Join("\" \"", command.Skip(1)) + '"')
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            var process = new Process { StartInfo = info, EnableRaisingEvents = true };
            if (stdout != null) process.OutputDataReceived += stdout.Invoke;
            if (stderr != null) process.ErrorDataReceived += stderr.Invoke;
            using (process)
            {
                process.Start();
                if (stdout != null) process.BeginOutputReadLine();
                if (stderr != null) process.BeginErrorReadLine();
                // Blocks until the process exits, then returns its exit code, which StartLogging
                // ignores.
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
