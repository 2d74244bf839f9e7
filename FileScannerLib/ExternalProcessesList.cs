/*
 * Starts external programs on one or two temporary files and keeps each launch as an ExtProcess in
 * a shared list until it exits. Add hashes the temporary files and builds the command line. It
 * also hooks the exit handler and lists the entry before starting the process. On exit,
 * proc_Exited passes the matching entry to the procclosed callback, then Remove disposes the
 * Process and drops it. Every list change locks on the list itself.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace FileScannerLib
{
    public class ExternalProcessesList
    {
        public delegate void ProcessClosed(ExtProcess ep);

        /// <summary>
        /// Also the lock object for Add, Clear, Remove and proc_Exited.
        /// </summary>
        public List<ExtProcess> processes = new List<ExtProcess>();
        /// <summary>
        /// Invoked while the list lock is held; a handler that calls Remove on the same thread
        /// re-enters that lock.
        /// </summary>
        public ProcessClosed procclosed = null;

        public ExtProcess Add(string cmd, string zipname1, string filename1, string tempfilename1, int bookid1, DBDataMode modef1,
           string zipname2, string filename2, string tempfilename2, int bookid2, DBDataMode modef2)
        {
            ExtProcess ep = new ExtProcess();

            ep.zipname1 = zipname1;
            ep.zipname2 = zipname2;
            ep.filename1 = filename1;
            ep.filename2 = filename2;
            ep.tempfilename1 = tempfilename1;
            ep.tempfilename2 = tempfilename2;
            ep.bookid1 = bookid1;
            ep.bookid2 = bookid2;
            ep.modef1 = modef1;
            ep.modef2 = modef2;
            ep.cmd = cmd;

            // Each hash is taken before Start; an empty name stores "" instead of a hash.
            if (tempfilename1 != String.Empty)
            {
                ep.f1MD5 = FileScanner.getMd5HashFile(tempfilename1);
            }
            else
            {
                ep.f1MD5 = "";
            }
            if (tempfilename2 != String.Empty)
            {
                ep.f2MD5 = FileScanner.getMd5HashFile(tempfilename2);
            }
            else
            {
                ep.f2MD5 = "";
            }

            ep.process = new System.Diagnostics.Process();

            // если путь к запускаемому файлу содержит пробелы, тогда добавляем кавычки спереди и сзади
            if (cmd.Contains(" "))
            {
                ep.process.StartInfo.FileName = "\"" + cmd + "\"";
            }
            else
            {
                ep.process.StartInfo.FileName = cmd;
            }

            // если запускается не сам временный файл, тогда первым параметром даем командной строке временный файл
            if (cmd != tempfilename1)
            {
                // если внешний процесс запускается с двумя входящими файлами, передаем оба
                if (tempfilename2 == String.Empty)
                {
                    ep.process.StartInfo.Arguments = "\"" + tempfilename1 + "\"";
                }
                else
                {
                    ep.process.StartInfo.Arguments = "\"" + tempfilename1 + "\" \"" + tempfilename2 + "\"";
                }
            }

            // Without this the Exited event is not raised.
            ep.process.EnableRaisingEvents = true;
            ep.process.Exited += new EventHandler(proc_Exited);
            // Listed before Start, so an Exited event raised right after launch finds its entry.
            lock (processes)
                processes.Add(ep);
            try
            {
                ep.process.Start();
                return ep;
            }
            catch (Exception exc)
            {
                // A failed Start leaves no entry behind, and its Process is disposed before the
                // exception is rethrown.
                Remove(ep.process);
                throw exc;
            }
        }

        public void Clear()
        {
            lock (processes)
            {
                // Disposes each Process object but does not stop the program it started.
                foreach (ExtProcess ep in processes)
                    ep.process.Dispose();
                processes.Clear();
            }
        }

        /// <summary>
        /// Scans from the end, disposes and removes the first matching entry, then stops; an
        /// unknown Process changes nothing.
        /// </summary>
        public void Remove(Process p)
        {
            lock (processes)
                for (int i = processes.Count - 1; i >= 0; i--)
                {
                    if (p == processes[i].process)
                    {
                        processes[i].process.Dispose();
                        processes.RemoveAt(i);
                        return;
                    }
                }
        }

        /// <summary>
        /// Exited is raised on a thread-pool thread, so the callback runs off the UI thread and the
        /// list is changed from there, under the lock that Add, Clear and Remove take too.
        /// </summary>
        void proc_Exited(object sender, EventArgs e)
        {
            lock (processes)
            {
                if (procclosed != null)
                {
                    for (int i = processes.Count - 1; i >= 0; i--)
                    {
                        if ((sender as Process) == processes[i].process)
                        {
                            if (procclosed == null)
                            {
                                break;
                            }
                            procclosed(processes[i]);
                            break;
                        }
                    }
                }
                // Runs whether or not a callback is set, so an exited process never stays listed;
                // the nested lock in Remove is re-entered on this thread.
                Remove(sender as Process);
            }
        }

    }
}
