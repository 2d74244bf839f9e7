/*
 * Starts the Windows Forms main window unless a process with the same name and executable path is
 * already running; then it shows a message captioned with that process's name and exits.
 */
using System;
using System.Windows.Forms;

namespace FB2Duplicates
{
  static class Program
  {
    /// <summary>
    /// Главная точка входа для приложения.
    /// </summary>
    [STAThread]
    static void Main()
    {
      var p = RunningInstance();
      if (p != null)
      {
        MessageBox.Show(Properties.Resources.stAlreadyRun, p.ProcessName);
        return;
      }
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  public static System.Diagnostics.Process RunningInstance()
  {
    System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
    System.Diagnostics.Process[] processesByName = System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName);

    foreach (System.Diagnostics.Process p in processesByName)
    {
      // Skips the current process by Id and matches the executable path, so unrelated programs
      // sharing the process name don't count.
      if ((p.Id != currentProcess.Id)&&(p.MainModule.FileName == currentProcess.MainModule.FileName))
      { 
        return p;
      }
    }
    return null;
  }
  }
}
