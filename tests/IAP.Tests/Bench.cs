using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace IAP.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair in a folder of its own and, unless the arguments are null, the
    /// virtual controller on its far end; both are ended on Dispose.
    /// </summary>
    class Bench : IDisposable
    {
        public string AppPort;
        public string EscPort;
        public string Store;

        private string m_Folder = Path.Combine(Path.GetTempPath(), "iap-" + Guid.NewGuid().ToString("N"));
        private Process m_Socat;
        private Process m_Esc;

        public Bench(params string[] esc_args)
        {
            Directory.CreateDirectory(m_Folder);
            AppPort = Path.Combine(m_Folder, "app");
            EscPort = Path.Combine(m_Folder, "esc");
            Store = Path.Combine(m_Folder, "firmware.bin");
            m_Socat = Process.Start("socat", "pty,raw,echo=0,link=" + AppPort + " pty,raw,echo=0,link=" + EscPort);
            while (!File.Exists(AppPort) || !File.Exists(EscPort))
            {
                Thread.Sleep(50);
            }
            if (esc_args != null)
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VirtualEsc.exe");
                ProcessStartInfo start = new ProcessStartInfo("mono", exe + " --port " + EscPort + " --store " + Store + " " + string.Join(" ", esc_args));
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                m_Esc = Process.Start(start);
                // The controller prints one line once its port is open.
                m_Esc.StandardOutput.ReadLine();
            }
        }

        /// <summary>
        /// Communication as mainForm sets it up, on the program's end of the pair.
        /// </summary>
        public Communication.Communication Connect()
        {
            Communication.Communication communication = new Communication.Communication();
            communication.InitSerialPort();
            communication.SetSerialPortName(AppPort);
            return communication;
        }

        /// <summary>
        /// True while this process still has the program's end of the pair open.
        /// </summary>
        public bool AppPortHeldOpen()
        {
            string command = "find /proc/" + Process.GetCurrentProcess().Id + "/fd -lname $(readlink -f " + AppPort + ")";
            ProcessStartInfo start = new ProcessStartInfo("sh", "-c \"" + command + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            return Process.Start(start).StandardOutput.ReadToEnd().Trim() != "";
        }

        public void Dispose()
        {
            foreach (Process process in new[] { m_Esc, m_Socat })
            {
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
            Directory.Delete(m_Folder, true);
        }
    }
}
