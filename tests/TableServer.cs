// A local HTTP server on 127.0.0.1 that serves one stage table, for the stage-settings URL.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class TableServer : IDisposable
{
    /// <summary>
    /// Url ends in '/' because HttpListener prefixes must end with a slash.
    /// </summary>
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;

    /// <summary>
    /// Binding to port 0 lets the system pick a free loopback port, which is read back and then
    /// released for the listener.
    /// </summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Answers each request with the text, or never answers when text is null.
    public TableServer(string text)
    {
        Url = "http://127.0.0.1:" + FreePort() + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        // A background thread, so a listener blocked in GetContext does not keep the process
        // alive.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // With null text the request is never answered, so the client waits until its
                    // own timeout.
                    if (text == null) continue;
                    byte[] body = Encoding.UTF8.GetBytes(text);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Closing the listener makes GetContext throw, which the empty catch turns into the end of the
    /// serving loop.
    /// </summary>
    public void Dispose() { listener.Close(); }
}

public static class StageTable
{
    /// <summary>
    /// Reads the bundled StageSettings.csv from the Resources folder under the base directory,
    /// again on every access.
    /// </summary>
    public static string Text { get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "StageSettings.csv")); } }
}
