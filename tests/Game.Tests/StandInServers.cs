using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;

// Starts the stand-in servers (stubs/Servers) with their own data file, as the README's start command does,
// for the tests that talk to them (or with another data file); the code's host names resolve here through /etc/hosts.
public sealed class StandInServers : IDisposable
{
    readonly Process m_Process;

    public StandInServers(string dataFile = null)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Servers.dll") + "\""
            + (dataFile != null ? " --data \"" + dataFile + "\"" : ""))
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        m_Process = Process.Start(start);
        string first = m_Process.StandardOutput.ReadLine();
        if (first == null || !first.StartsWith("stand-in servers"))
            throw new InvalidOperationException("the stand-in servers did not start: " + first);
        Task.Run(() =>
        {
            string line;
            while ((line = m_Process.StandardOutput.ReadLine()) != null)
                lock (m_Log)
                    m_Log.AppendLine(line);
        });
    }

    readonly StringBuilder m_Log = new StringBuilder();

    // The servers' lines so far: one for each request and each message sent.
    public string Log
    {
        get { lock (m_Log) return m_Log.ToString(); }
    }

    public void Dispose()
    {
        m_Process.Kill();
        m_Process.WaitForExit();
    }
}
