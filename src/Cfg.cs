/*
 * Holds the application's shared settings as static members. The registry keys are opened or
 * created under the current user when the class is first used, and the keys under the WNMP subtree
 * store UI, log and per-server settings. Static flags hold run, install and UI state. File paths
 * are built from the executable's own folder and from the machine-wide common application data
 * folder.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

class Cfg
{
    /// <summary>
    /// CreateSubKey opens the key if it exists and creates it otherwise, so every field is usable
    /// as soon as Cfg is first touched, and each key stays open for the life of the process.
    /// </summary>
    public static readonly RegistryKey Ixvifen = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen");
    public static readonly RegistryKey WNMP = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP");
    public static readonly RegistryKey UI = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP\UI");
    public static readonly RegistryKey Log = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP\Log");
    public static readonly RegistryKey Nginx = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP\App\Nginx");
    public static readonly RegistryKey Php = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP\App\Php");
    public static readonly RegistryKey MySQL = Registry.CurrentUser.CreateSubKey(@"Software\Ixvifen\WNMP\App\MySQL");
    /// <summary>
    /// This is the per-user Run key, whose values Windows launches at logon.
    /// </summary>
    public static readonly RegistryKey Startup = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");

    /// <summary>
    /// LogManager keeps its logs subfolder under this path.
    /// </summary>
    public static string RoamingPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Ixvifen\WNMP";

    public static bool status_nginx = false;
    public static bool status_php = false;
    public static bool status_mysql = false;

    public static bool close_save = false;
    public static bool isShowHide = false;
    public static bool isRoll = false;

    public static bool install_nginx = false;
    public static bool install_php = false;
    public static bool install_mysql = false;

    /// <summary>
    /// The following paths are relative to the folder of the running executable; for a folder X,
    /// Pnginx becomes X\nginx\Yi_nginx.exe.
    /// </summary>
    public static string MD = Application.StartupPath;
    public static string Pnginx = MD + @"\nginx\Yi_nginx.exe";
    public static string Pphp = MD + @"\php\Yi_php.exe";
    public static string Pmysql = MD + @"\mysql\bin\Yi_mysqld.exe";
    public static string myini = MD + @"\mysql\data\my.ini";
}
