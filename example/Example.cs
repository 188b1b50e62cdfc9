using System;
using System.IO;
using System.Threading;

// Does what the program's settings screen does to turn logging on, then logs each argument.
class Example
{
    static void Main(string[] args)
    {
        Cfg.Log.SetValue("isSave_Local", "On");
        Cfg.Log.SetValue("isSave_log", "On");
        Cfg.Log.SetValue("isLog_Time", 7);
        LogManager.Clear();
        foreach (string msg in args)
            LogManager.Add("Now", msg);

        // The writer thread sleeps 3 s when idle and, being a background thread, dies with the process.
        Thread.Sleep(4000);
        Console.WriteLine(LogManager.LogPath);
        string today = LogManager.LogPath + (string)Cfg.Log.GetValue("Name") + ".log";
        if (File.Exists(today))
            foreach (string line in File.ReadAllLines(today))
                Console.WriteLine(line);
    }
}
