/*
 * Stands in for the server on loopback. Two listeners each run an accept loop on a background
 * thread: the version one answers by itself, and the game one queues every client message for
 * tests to Expect, while Send writes to the newest game connection. Both directions use one frame,
 * a 4-byte length followed by the DES ciphertext of the UTF-8 text, which Write builds and Read
 * parses. Stopping the listeners in Dispose makes each blocking accept throw, and that ends both
 * loops.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Holdem.Tests.Harness
{
    /// <summary>
    /// The test's side of the client's two connections on 127.0.0.1: the version port (31211,
    /// answered by itself) and the game port (31324, scripted by the tests), framed and
    /// encrypted as RWConnection frames them.
    /// </summary>
    public sealed class ScriptedServer : IDisposable
    {
        readonly TcpListener versionListener = new TcpListener(IPAddress.Loopback, 31211);
        readonly TcpListener gameListener = new TcpListener(IPAddress.Loopback, 31324);
        /// <summary>
        /// Filled by ServeGame's thread and drained by Expect and Clear on the test thread; it
        /// keeps every message except cs$ in arrival order.
        /// </summary>
        readonly BlockingCollection<string> received = new BlockingCollection<string>();
        readonly object sendLock = new object();
        /// <summary>
        /// Replaced by each newly accepted game connection, so Send and Drop always act on the
        /// latest one; it stays null until the client first connects.
        /// </summary>
        NetworkStream game;

        public ScriptedServer()
        {
            versionListener.Start();
            gameListener.Start();
            new Thread(ServeVersion) { IsBackground = true }.Start();
            new Thread(ServeGame) { IsBackground = true }.Start();
        }

        void ServeVersion()
        {
            try
            {
                while (true)
                {
                    using (TcpClient c = versionListener.AcceptTcpClient())
                    {
                        NetworkStream s = c.GetStream();
                        // Serves one client until Read returns null at end of stream, then goes
                        // back to accept the next; messages other than the two below get no reply.
                        for (string msg; (msg = Read(s)) != null;)
                        {
                            if (msg.StartsWith("gameVer$"))
                                Write(s, "okMatchVer$True");
                            else if (msg.StartsWith("serverList$"))
                                Write(s, "okServerList$test@^Test server@^127.0.0.1@^31324");
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        void ServeGame()
        {
            try
            {
                while (true)
                {
                    // After Drop or a client close, Read returns null and the loop comes back here
                    // for the next connection.
                    TcpClient c = gameListener.AcceptTcpClient();
                    game = c.GetStream();
                    for (string msg; (msg = Read(game)) != null;)
                    {
                        // cs$ messages are never queued, so Expect and Clear never see them.
                        if (msg != "cs$")
                            received.Add(msg);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>Sends one message to the client over the game connection.</summary>
        public void Send(string msg)
        {
            // Keeps the length prefix and body of two concurrent sends from interleaving on the
            // stream.
            lock (sendLock)
                Write(game, msg);
        }

        /// <summary>Waits for the next message the client sends that starts with prefix; earlier ones are passed over.</summary>
        public string Expect(string prefix, int timeoutMs = 10000)
        {
            // The deadline is fixed once, so passed-over messages use up the same budget: with 500
            // ms and a non-matching message after 200 ms, the next wait is about 300 ms, clamped
            // at 0.
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (received.TryTake(out string msg, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (msg.StartsWith(prefix))
                    return msg;
            }
            throw new TimeoutException("the client did not send " + prefix);
        }

        /// <summary>Drops the game connection, as a server that goes away; the next one is accepted.</summary>
        public void Drop()
        {
            // Shutting down both directions ends the client's reads and makes ServeGame's Read
            // return null.
            game.Socket.Shutdown(SocketShutdown.Both);
        }

        /// <summary>Forgets what the client has sent so far.</summary>
        public void Clear()
        {
            // TryTake without a timeout returns false at once on an empty queue, which ends the
            // loop.
            while (received.TryTake(out _)) { }
        }

        static DES Des()
        {
            DES des = DES.Create();
            // Key and IV are the same bytes, and each message gets a fresh instance, so no cipher
            // state carries over between messages.
            des.Key = des.IV = Encoding.ASCII.GetBytes("CHANGEME");
            return des;
        }

        static void Write(Stream s, string msg)
        {
            byte[] body;
            using (DES des = Des())
                body = des.CreateEncryptor().TransformFinalBlock(Encoding.UTF8.GetBytes(msg), 0, Encoding.UTF8.GetByteCount(msg));
            // The prefix is the ciphertext length in BitConverter's machine byte order, which Read
            // decodes the same way.
            s.Write(BitConverter.GetBytes(body.Length), 0, 4);
            s.Write(body, 0, body.Length);
        }

        static string Read(Stream s)
        {
            byte[] len = ReadExactly(s, 4);
            // A stream that ends before the prefix or inside the body yields null, which the serve
            // loops take as a closed connection.
            byte[] body = len == null ? null : ReadExactly(s, BitConverter.ToInt32(len, 0));
            if (body == null)
                return null;
            using (DES des = Des())
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(body, 0, body.Length));
        }

        static byte[] ReadExactly(Stream s, int count)
        {
            byte[] buffer = new byte[count];
            // Stream.Read may return fewer bytes than asked, so this loops until count bytes have
            // arrived or a read returns 0 at end of stream.
            for (int offset = 0, n; offset < count; offset += n)
            {
                if ((n = s.Read(buffer, offset, count - offset)) <= 0)
                    return null;
            }
            return buffer;
        }

        public void Dispose()
        {
            versionListener.Stop();
            gameListener.Stop();
            game?.Close();
        }
    }
}
