// Stand-in for the activation server the mod's activation check asks (not the real one, and not
// its address): a local HTTP listener that refuses every request with 403 and an empty body. The
// runner compiles it in (its `server` command starts it; the tests use it from there); it keeps
// the request lines it refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn.ActivationServer
{
    public sealed class RefusingServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private int refused;
        private readonly List<string> requests = new List<string>();

        public RefusingServer()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>An address of this server (any path is refused alike).</summary>
        public string Address => "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";

        public int Refused => Volatile.Read(ref refused);

        /// <summary>The request lines refused ("GET /path HTTP/1.1"), in order.</summary>
        public string[] Requests { get { lock (requests) return requests.ToArray(); } }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string first = reader.ReadLine(), line = first;
                        while (!string.IsNullOrEmpty(line)) line = reader.ReadLine();
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                        lock (requests) requests.Add(first);
                        Interlocked.Increment(ref refused);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        public void Dispose() { listener.Stop(); }
    }
}
