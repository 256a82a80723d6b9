/*
 * Runs a small SMTP server on a loopback port so mail can be sent to it and the received messages
 * read back. The constructor starts listening and starts a background thread that serves clients
 * one after another. For each client, the lines between DATA and a lone "." are joined and added
 * to Messages, QUIT ends the session, and every other command gets 250. Dispose stops the
 * listener, and the serving thread ends when the resulting exception is caught.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// An SMTP listener on 127.0.0.1 that takes one connection at a time and keeps each message it
/// is sent.
/// </summary>
class SmtpListener : IDisposable
{
    /// <summary>
    /// Port 0 lets the OS pick a free port, which Server reads back.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public readonly List<string> Messages = new List<string>();

    public SmtpListener()
    {
        listener.Start();
        // Background, so this thread does not keep the process alive.
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public string Server => "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

    void Serve()
    {
        try
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    var data = new StringBuilder();
                    bool inData = false;
                    string line;
                    writer.WriteLine("220 ready");
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (inData && line == ".")
                        {
                            inData = false;
                            // Locked because Messages is public and is filled on this serving
                            // thread.
                            lock (Messages) Messages.Add(data.ToString());
                            writer.WriteLine("250 ok");
                        }
                        else if (inData) data.AppendLine(line);
                        else if (line.StartsWith("DATA")) { inData = true; data.Clear(); writer.WriteLine("354 go on"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    public void Dispose() => listener.Stop();
}
