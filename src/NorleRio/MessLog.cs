/*
 * Buffers timestamped text lines in memory and appends them to a log file in batches. The
 * constructors resolve the target path through startMessL. Add and AddToLast queue lines, and
 * every Flush overload ends in iFlush, which writes the whole queue and clears it only after the
 * write succeeds. Before each write, checkDateChange may switch files when per-day naming is on;
 * it shares LDayOfWeek and OpenFile with GetDtFileName. A version header is written once to a
 * fresh file, and the finalizer writes whatever is still queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace NorleRio
{
    /// <summary>
    /// The class derives from List&lt;string&gt;, so the queued lines are the list's own items, and
    /// Count, indexing and Clear act on the pending batch.
    /// </summary>
    public class MessLog : List<string>
    {
        private const string DATEFORMAT = "HH:mm:ss.fff dd/MM/yy";
        /// <summary>
        /// Starts as the constructor's argument and is turned into an absolute path by startMessL.
        /// Per-day names are built from its directory, base name and extension.
        /// </summary>
        private string fLogFileName;
        private string fLogPath;
        private string OpenFile;
        private bool OverWrite;
        private bool OnePerDay;
        /// <summary>
        /// Holds the day number in the current per-day file name and stays -1 until GetDtFileName
        /// first runs. With FullMonth it holds the day of the month instead of the weekday.
        /// </summary>
        private int LDayOfWeek = -1;
        private bool FullMonth;
        private bool AddVersion = true;
        /// <summary>
        /// Queue length at which Add triggers an automatic flush. Zero or less turns the automatic
        /// flush off.
        /// </summary>
        public int maxItems = 250;

        private bool noStartMsg;

        /// <summary>
        /// A relative name such as logs\run.log is joined to ApplicationPath(). Only names that
        /// start with a backslash or have a colon as their second character are taken as already
        /// rooted.
        /// </summary>
        private void startMessL()
        {
            if (fLogFileName.Length == 0)
            {
                fLogFileName = "Messages.log";
            }

            // must be a full Pathname
            if (!(fLogFileName.StartsWith("\\") || fLogFileName.IndexOf(':') == 1))
            {
                // prepend Executable Directory as Base
                fLogFileName = ApplicationPath() + fLogFileName;
            }

            // expand meaning of ".." if any here
            fLogFileName = Path.GetFullPath(fLogFileName);
            fLogPath = Path.GetDirectoryName(fLogFileName);

            // In per-day mode nothing is deleted here, so an existing file with today's number is
            // appended to. OverWrite only acts on a later day change in checkDateChange.
            if (OnePerDay)
            {
                OpenFile = GetDtFileName();
            }
            else
            {
                OpenFile = fLogFileName;
                if (OverWrite)
                {
                    if (myFile.Exists(OpenFile))
                    {
                        myFile.Delete(OpenFile);
                    }
                }
            }

            // Failures are ignored here; a missing folder shows up later as a failed write in
            // iFlush, which keeps the lines queued.
            try
            {
                if (!myDirectory.Exists(Path.GetDirectoryName(OpenFile)))
                {
                    myDirectory.Create(Path.GetDirectoryName(OpenFile));
                }
            }
            catch { }

            if (!noStartMsg)
            {
                this.Add("Start Log");
            }
            // Suppressing the start message also suppresses the version header.
            AddVersion = !noStartMsg;

        }



        public MessLog(string FileName)
        {
            fLogFileName = FileName;
            OverWrite = true;
            OnePerDay = true;
            FullMonth = false;
            noStartMsg = false;
            startMessL();
        }

        public MessLog(string FileName, bool noLeadMsg)
        {
            fLogFileName = FileName;
            OverWrite = true;
            OnePerDay = true;
            FullMonth = false;
            noStartMsg = noLeadMsg;
            startMessL();
        }

        /// <summary>
        /// KeepMonth chooses day-of-month numbering (1 to 31) over weekday numbering (1 to 7) for
        /// per-day files.
        /// </summary>
        public MessLog(string FileName, bool OverWr, bool OnePD, bool KeepMonth)
        {
            fLogFileName = FileName;
            FullMonth = KeepMonth;
            OverWrite = OverWr;
            OnePerDay = OnePD;
            noStartMsg = false;
            startMessL();
        }

        public MessLog(string FileName, bool OverWr, bool OnePD, bool KeepMonth, bool noLeadMsg)
        {
            fLogFileName = FileName;
            FullMonth = KeepMonth;
            OverWrite = OverWr;
            OnePerDay = OnePD;
            noStartMsg = noLeadMsg;
            startMessL();
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the object, at a time the code does not
        /// control. It writes any lines still queued and adds End Log unless the start message was
        /// suppressed.
        /// </summary>
        ~MessLog()
        {
            if (!noStartMsg)
            {
                Flush("End Log");
            }
            else
            {
                Flush("");
            }
        }

        /// <summary>
        /// Appends text to the newest queued line without a new timestamp and returns the queue
        /// length. Once a flush has emptied the queue, it falls back to Add, which does stamp the
        /// text.
        /// </summary>
        public int AddToLast(string mess)
        {
            if (this.Count > 0)
            {
                try
                {
                    this[this.Count - 1] = this[this.Count - 1] + mess;
                }
                catch
                { }
            }
            else
            {
                Add(mess);
            }
            return Count;
        }

        /// <summary>
        /// This hides List&lt;string&gt;.Add rather than overriding it, so calls made through a
        /// List&lt;string&gt; reference skip the timestamp and the size check. With maxItems at
        /// 250, the 250th line triggers a write of all 250.
        /// </summary>
        public new void Add(string mess)
        {
            try
            {
                base.Add(DateTime.Now.ToString(DATEFORMAT) + " - " + mess);
            }
            catch { }
            if (maxItems > 0 && this.Count >= maxItems)
            {
                iFlush ( String.Empty );
            }
        }

        /// <summary>
        /// msg is a composite format string, so any literal braces in it must be doubled.
        /// </summary>
        public void Flush(string msg, params object[] args)
        {
            iFlush(String.Format(msg, args));
        }

        public void Flush(string msg)
        {
            iFlush(msg);
        }

        public void Flush()
        {
            iFlush(String.Empty);
        }

        /// <summary>
        /// Every flush path ends here. A non-empty msg is queued with a timestamp first so it goes
        /// out in the same batch, and an empty queue opens no file.
        /// </summary>
        private void iFlush(string msg)
        {
            try
            {
                if (msg != String.Empty)
                {
                    try
                    {
                        base.Add(DateTime.Now.ToString(DATEFORMAT) + " - " + msg);
                    }
                    catch { }
                }
                string[] saMsg;

                // The batch is copied before checkDateChange runs, so all queued lines go to
                // whichever file is current at flush time.
                if (this.Count > 0)
                {
                    // get messages
                    saMsg = this.ToArray();

                    // see if new day
                    checkDateChange();

                    /* force CLOSED during WRITE */
                    try
                    {
                        // OpenOrCreate plus the seek to the end gives append behaviour, and the
                        // using blocks close the file after every batch.
                        using (FileStream fsTmp = new FileStream(OpenFile, FileMode.OpenOrCreate))
                        {
                            using (StreamWriter fOutFile = new StreamWriter(fsTmp))
                            {
                                fsTmp.Seek(0, SeekOrigin.End);
                                if (AddVersion)
                                {
                                    try
                                    {
                                        fOutFile.WriteLine(".....................  Version - " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                                    }
                                    catch { }
                                    // Cleared even if writing the header failed, so the header is
                                    // tried only once per file.
                                    AddVersion = false;
                                }
                                for (int x = 0; x < saMsg.Length ; x++ )
                                {
                                    fOutFile.WriteLine(saMsg[x]);
                                }
                            }
                        }
                        // Kept when the write fails, so the batch is tried again at the next flush.
                        this.Clear();   // empty message queue
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// For C:\app\Messages.log on a Tuesday, DayOfWeek 2 plus 1 gives Messages3.log; with
        /// FullMonth on the 17th it gives Messages17.log. The method also records the number in
        /// LDayOfWeek for checkDateChange.
        /// </summary>
        public string GetDtFileName()
        {
            string LFileExt = Path.GetExtension(fLogFileName);
            if (FullMonth)
            {
                LDayOfWeek = DateTime.Now.Day;
            }
            else
            {
                LDayOfWeek = ((int)DateTime.Now.DayOfWeek) + 1;  // 1= Sunday
            }
            return (fLogPath + "\\" + Path.GetFileNameWithoutExtension(fLogFileName) + LDayOfWeek.ToString() + LFileExt);
        }

        /// <summary>
        /// When today's number differs from LDayOfWeek, OpenFile switches to the new name. With
        /// OverWrite, that day's old file from a previous week or month is deleted first and the
        /// version header is re-armed.
        /// </summary>
        private void checkDateChange()
        {
            int iTmpDay;

            if (OnePerDay)
            {
                if (FullMonth)
                {
                    iTmpDay = DateTime.Now.Day;
                }
                else
                {
                    iTmpDay = ((int)DateTime.Now.DayOfWeek) + 1;  // 1= Sunday
                }
                if (LDayOfWeek != iTmpDay)
                {
                    OpenFile = GetDtFileName();
                    if (OverWrite)
                    {
                        if (myFile.Exists(OpenFile))
                        {
                            myFile.Delete(OpenFile);
                        }
                        AddVersion = !noStartMsg;
                    }
                }
            }

        }

        public static string ApplicationPath()
        {
            string apPth;
            int pos;


            apPth = Assembly.GetExecutingAssembly().GetName().CodeBase;
            pos = apPth.LastIndexOf("/");
            if (pos >= 0)
            {
                apPth = apPth.Replace('/', '\\');
            }
            if (apPth.ToLower().StartsWith("file:"))
            {
                apPth = apPth.Substring(5);
                pos = apPth.IndexOf(":");
                if (pos >= 0)
                {
                    // Keeps everything from one character before the first colon, which is the
                    // drive letter.
                    apPth = apPth.Substring(pos - 1);
                }
            }

            pos = apPth.LastIndexOf("\\");
            if (pos == -1)
            {
                // With no separator the base is empty, so GetFullPath resolves the log name
                // against the current directory.
                apPth = "";
            }
            else
            {
                apPth = apPth.Remove(pos + 1, apPth.Length - pos - 1);
            }
            // The counts 6, 8 and 4 are the lengths of Debug\, Release\ and bin\, so the backslash
            // before each one stays.
            if (apPth.ToLower().EndsWith("\\debug\\"))
            {
                apPth = apPth.Substring(0, apPth.Length - 6);
            }
            if (apPth.ToLower().EndsWith("\\release\\"))
            {
                apPth = apPth.Substring(0, apPth.Length - 8);
            }
            if (apPth.ToLower().EndsWith("\\bin\\"))
            {
                apPth = apPth.Substring(0, apPth.Length - 4);
            }
            return apPth;
        }
    }
}
