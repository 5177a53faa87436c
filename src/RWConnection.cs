/*
 * Connects the client to the server through the shared static NetworkStream Ns, which must be
 * assigned before any call. Each message is DES-encrypted and sent as a 4-byte length prefix
 * followed by the ciphertext. Read takes messages apart the same way. Writes are serialized by
 * writeLock. A failure on either side sets the disconnect flags and raises CloseGame only while no
 * login code is set; a failed write also keeps the unsent message and its wait flag.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography;
using Holdem.Controls;

namespace Holdem
{
    class RWConnection
    {
        // 연결해제
        public static event Action CloseGame;

        public static bool IsDisRead = false;
        public static bool IsDisWrtie = false;
        /// <summary>
        /// Serializes Write across threads so a length prefix and its payload never interleave with
        /// another message.
        /// </summary>
        static readonly object writeLock = new object();

        public static string DisConMsg;
        public static bool DisConWait;
        public static bool IsDiscon = false;
        public static NetworkStream Ns;
        
        public static void Write(string msg, bool isWait = false)
        {

            lock (writeLock)
            {
                // Chat traffic is left out of the log; every other outgoing message is logged.
                if (!msg.StartsWith("roomChat$") && !msg.StartsWith("lobbyAllChat$") && !msg.StartsWith("cs$"))
                {
                    Manager.WriteLine("보냄 : " + msg);
                }

                try
                {
                    // 암호화
                    MemoryStream ms = new MemoryStream();
                    DES des = new DESCryptoServiceProvider();
                    CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(Encoding.Default.GetBytes("CHANGEME"), Encoding.Default.GetBytes("CHANGEME")), CryptoStreamMode.Write);
                    StreamWriter sw = new StreamWriter(cs);
                    sw.Write(msg);
                    sw.Flush();
                    // Closing the writer closes the crypto stream, which writes the final padded
                    // block. Only then is the ciphertext complete, and ToArray still works on the
                    // closed MemoryStream.
                    sw.Close();

                    ms.Close();

                    byte[] output = ms.ToArray();
                    // The prefix is the ciphertext length as a 4-byte Int32 in the machine's byte
                    // order, the same layout Read decodes.
                    byte[] len = BitConverter.GetBytes(output.Length);

                    // 길이 보내기
                    Ns.Write(len, 0, 4);
                    Ns.Flush();

                    // 내용 보내기
                    Ns.Write(output, 0, output.Length);
                    Ns.Flush();
                }
                catch (Exception)
                {
                    // Only the first write failure is handled: it may raise CloseGame, records the
                    // message and wait flag, and sets IsDiscon. Later failures are swallowed while
                    // IsDisWrtie stays true.
                    if(!IsDisWrtie)
                    {
                        IsDisWrtie = true;
                        if(string.IsNullOrEmpty(UserInfo.LoginCode))
                        {
                            if (CloseGame != null)
                                CloseGame();
                        }
                        DisConMsg = msg;
                        DisConWait = isWait;
                        IsDiscon = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 컨트롤 버튼의 로딩을 시작함.
        /// </summary>
        public static void Write(string msg, bool isWait, Window win)
        {
            Write(msg, isWait);
            // The window is marked as loading only for waited messages, after the send has been
            // attempted.
            if (isWait && win != null)
            {
                win.IsLoading = true;
            }

        }

        /// <summary>
        /// 서버로부터 메시지를 읽는다.
        /// </summary>
        public static string Read()
        {
            string msg = string.Empty;

            try
            {
                // 읽는다
                byte[] len = new byte[4];
                // Reads the 4-byte length first, then exactly that many bytes of ciphertext.
                ReadExactly(len, 4);
                int count = BitConverter.ToInt32(len, 0);

                byte[] data = new byte[count];
                ReadExactly(data, count);

                // 복호화
                MemoryStream ms = new MemoryStream(data);
                DES des = new DESCryptoServiceProvider();
                CryptoStream rs = new CryptoStream(ms, des.CreateDecryptor(Encoding.Default.GetBytes("CHANGEME"), Encoding.Default.GetBytes("CHANGEME")), CryptoStreamMode.Read);
                StreamReader sr = new StreamReader(rs);
                msg = sr.ReadToEnd();
                sr.Close();
                rs.Close();
            }
            catch(Exception)
            {
                // The first read failure may raise CloseGame, sets IsDiscon and returns an empty
                // string; later failures are not reported again.
                if (!IsDisRead)
                {
                    IsDisRead = true;
                    if (string.IsNullOrEmpty(UserInfo.LoginCode))
                    {
                        if (CloseGame != null)
                            CloseGame();
                    }
                    IsDiscon = true;
                    return string.Empty;
                }
            }

            return msg;
        }

        private static void ReadExactly(byte[] buffer, int count)
        {
            int offset = 0;
            // A stream read may return fewer bytes than asked, so this loops. A result of zero or
            // less means the stream ended, and it becomes an IOException for Read's catch.
            while (offset < count)
            {
                int read = Ns.Read(buffer, offset, count - offset);
                if (read <= 0)
                    throw new IOException();
                offset += read;
            }
        }

        /// <summary>
        /// 에러 문자열 상대방에게 전송
        /// </summary>
        public static void SendError(string msg)
        {
            // Error reports use the err$ prefix and never wait for a reply.
            Write("err$" + msg, false);
        }

        public static bool IsWaiting = false;
    }
}
