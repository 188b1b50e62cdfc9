/*
 * Buffers log lines in memory and writes them to disk on one background thread. WriteLog only
 * enqueues an entry under a lock. The static constructor starts a polling thread that drains the
 * queue and appends each entry as a line to a file in the logs folder. Add rotates to a new file
 * name once per day through the registry, and Clear deletes old files; both depend on settings in
 * the Log key.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;

// 日志操作管理类，线程安全
public class LogManager
{
    // 内存缓存队列
    static readonly Queue<Log> ListQueue = new Queue<Log>();
    static readonly object _lock = new object();
    private class Log
    {
        public string Name { get; set; }
        public string Time { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>
    /// A static constructor runs once, before first use, so the first call to any member starts the
    /// writer thread and queues a Startup entry.
    /// </summary>
    static LogManager()
    {
        Start();
    }

    public static void WriteLog(string logFile,string logTime,string logMsg)
    {
        // Passing "Now" stamps the entry with millisecond precision at enqueue time, so the time
        // reflects the call rather than the disk write.
        if (logTime == "Now") logTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
        Log m = new Log
        {
            Name = logFile,
            Time = logTime,
            Msg = logMsg
        };

        lock (_lock)
        {
            ListQueue.Enqueue(m);
        }
    }

    static void Start()
    {
        WriteLog("Startup", "Now", "start");
        // IsBackground means the thread does not keep the process alive on exit.
        Thread th = new Thread(ThreadStart)
        {
            IsBackground = true
        };
        th.Start();
    }

    // 线程要用的方法
    private static void ThreadStart()
    {
        while (true)
        {
            if (ListQueue.Count > 0)
            {
                // 扫描缓存
                try
                {
                    ScanQueue();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // An entry can therefore wait about three seconds before it reaches disk.
                Thread.Sleep(3000); // 缓存中没数据时暂停 3 秒
            }
        }
    }

    private static void ScanQueue()
    {
        while (ListQueue.Count > 0)
        {
            try
            {
                Log m;
                // The lock is taken once per entry and the file write happens outside it, so
                // WriteLog callers are blocked only briefly.
                lock (_lock)
                {
                    m = ListQueue.Dequeue();
                }
                ThreadLog(m.Name, m.Time, m.Msg);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    static string logPath = string.Empty;
    public static string LogPath
    {
        get
        {
            // An empty value means unset, so assigning string.Empty restores the default on the
            // next read; the trailing backslash is required because file names are appended
            // directly.
            if (logPath == string.Empty)
            {
                logPath = Cfg.RoamingPath + "\\logs\\";
                if (!Directory.Exists(logPath))
                    Directory.CreateDirectory(logPath);
            }
            return logPath;
        }
        set { logPath = value; }
    }

    private static void ThreadLog(string FName, string NTime, string msg)
    {

        try
        {
            // Append creates the file if it is missing; each entry opens and closes the file and
            // writes one "time message" line, and any failure drops that entry silently.
            using (FileStream fileStream = new FileStream(LogPath + FName + ".log", FileMode.Append))
            {
                using (StreamWriter theWriter = new StreamWriter(fileStream))
                {
                    theWriter.WriteLine(NTime + " " + msg);
                    theWriter.Close();
                }
            }
        }
        catch
        {
        }
    }

    // 检查日志文件是否为新日志
    public static void TimeVerify()
    {
        // Name holds an 18-digit timestamp in the yyyyMMddHHmmssffff format, and the same string
        // serves as the log file name.
        if (Cfg.Log.GetValue("Name") == null)
            Cfg.Log.SetValue("Name", DateTime.Now.ToString("yyyyMMddHHmmssffff"));
        DateTime RegDate = DateTime.ParseExact((string)Cfg.Log.GetValue("Name"), "yyyyMMddHHmmssffff", null);
        // If the stored value is from a previous day, a new name is stored, giving one file per
        // day that starts at that day's first Add.
        if (RegDate.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
            Cfg.Log.SetValue("Name", DateTime.Now.ToString("yyyyMMddHHmmssffff"));
    }

    public static void Add(string nTime, string Msg)
    {
        TimeVerify();
        // Logging only happens when the value is exactly the string "On"; the name check above
        // still runs either way.
        if ((string)Cfg.Log.GetValue("isSave_Local") == "On")
            WriteLog((string)Cfg.Log.GetValue("Name"), nTime, Msg);
    }

    public static void Clear()
    {
        if ((string)Cfg.Log.GetValue("isSave_log") == "On")
        {
            DirectoryInfo dir = new DirectoryInfo(Cfg.RoamingPath + "\\logs");
            if (!dir.Exists) dir.Create();
            foreach (FileInfo file in dir.GetFiles())
            {
                // isLog_Time must be stored as an integer number of days; with 7, files created
                // more than seven days ago are deleted.
                if (file.CreationTime < DateTime.Now - new TimeSpan((int)Cfg.Log.GetValue("isLog_Time"), 0, 0, 0))
                {
                    file.Delete();
                }
            }
        }
    }
}
