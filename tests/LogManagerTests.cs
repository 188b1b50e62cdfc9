using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// One class, so its tests run one after another: they share LogManager's static state.
public class LogManagerTests
{
    // Read at Cfg.RoamingPath, not through LogManager.LogPath: a first read of LogPath here would
    // race the writer thread's first write.
    static readonly string Logs;

    static LogManagerTests()
    {
        Cfg.RoamingPath = Path.Combine(Path.GetTempPath(), "Panel.Tests-" + Guid.NewGuid().ToString("N"));
        Logs = Cfg.RoamingPath + "\\logs\\";
    }

    // Polls for at least count lines, up to about 10 s; shares the file with the writer thread.
    static string[] Lines(string file, int count)
    {
        string path = Logs + file + ".log";
        string[] lines = new string[0];
        for (int i = 0; i < 100 && lines.Length < count; i++)
        {
            Thread.Sleep(100);
            if (File.Exists(path))
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    lines = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
        return lines.Select(line => line.TrimEnd('\r')).ToArray();
    }

    [Fact]
    public void WriteLogAppendsStampedEntriesInOrder()
    {
        LogManager.WriteLog("job", "Now", "first");
        LogManager.WriteLog("job", "2020-01-02 03:04:05 678", "second");

        string[] lines = Lines("job", 2);
        Assert.Equal(2, lines.Length);
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \d{3} first$", lines[0]);
        Assert.Equal("2020-01-02 03:04:05 678 second", lines[1]);
        Assert.EndsWith(" start", Lines("Startup", 1).Single());
    }

    [Fact]
    public void AddKeepsOneLogADayAndWritesOnlyWhenSaveLocalIsOn()
    {
        string today = DateTime.Now.ToString("yyyyMMdd");
        Cfg.Log.DeleteValue("Name", false);
        LogManager.TimeVerify();
        Assert.StartsWith(today, (string)Cfg.Log.GetValue("Name"));

        Cfg.Log.SetValue("Name", DateTime.Now.AddDays(-1).ToString("yyyyMMddHHmmssffff"));
        Cfg.Log.DeleteValue("isSave_Local", false);
        LogManager.Add("Now", "dropped");
        string name = (string)Cfg.Log.GetValue("Name");
        Assert.StartsWith(today, name);

        Cfg.Log.SetValue("isSave_Local", "On");
        LogManager.Add("Now", "one");
        LogManager.Add("Now", "two");
        string[] lines = Lines(name, 2);
        Assert.Equal(2, lines.Length);
        Assert.EndsWith(" one", lines[0]);
        Assert.EndsWith(" two", lines[1]);
    }

    [Fact]
    public void ClearDeletesOldLogsOnlyWhenSaveLogIsOn()
    {
        Cfg.Log.SetValue("isLog_Time", 7);
        Directory.CreateDirectory(Logs);
        string old = Logs + "old.log", fresh = Logs + "fresh.log";
        File.WriteAllText(old, "");
        File.WriteAllText(fresh, "");
        // Under Mono on Linux CreationTime follows the last write time, so both are set.
        File.SetCreationTime(old, DateTime.Now.AddDays(-10));
        File.SetLastWriteTime(old, DateTime.Now.AddDays(-10));

        Cfg.Log.DeleteValue("isSave_log", false);
        LogManager.Clear();
        Assert.True(File.Exists(old));

        Cfg.Log.SetValue("isSave_log", "On");
        LogManager.Clear();
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(fresh));
    }
}
