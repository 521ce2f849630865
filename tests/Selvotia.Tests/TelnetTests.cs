using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Selvotia;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;

namespace Selvotia.Tests
{
    /// <summary>
    /// The Telnet rules through TelnetConnector and the TelnetTerminalConnection it builds, against a
    /// Telnet peer in the test that checks the bytes on the wire.
    /// </summary>
    [Collection("Connectors")]
    public class TelnetTests
    {
        /// <summary>
        /// Telnet command bytes. IAC opens every command, and 255 as data must be sent as IAC IAC.
        /// </summary>
        private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;

        [Fact]
        public void AnswersTheServersOptionsAndRefusesTheOthers()
        {
            using (FakeServer server = new FakeServer())
            {
                TelnetLoginParameter param = new TelnetLoginParameter("127.0.0.1", server.Port);
                param.SetTerminalName("vt100");
                param.SetTerminalSize(80, 255);
                ITerminalConnection con = Connect(param);
                Handler h = new Handler();
                con.TerminalInput.RepeatAsyncRead(h);
                try
                {
                    // The server's requests in one write, ending with a subnegotiation that asks
                    // for the terminal type (option 24, value 1).
                    server.Send(IAC, DO, 39, IAC, WILL, 37, IAC, DO, 24, IAC, DO, 31, IAC, WILL, 1, IAC, WILL, 3, IAC, DO, 3,
                        IAC, SB, 24, 1, IAC, SE);
                    // Answers come in request order. Refused options get WONT or DONT, and
                    // accepted ones get WILL or DO. The size follows right after WILL 31. Width 80
                    // is sent as 0,80 and height 255 as 0,255,255, because its 255 byte is
                    // doubled. The terminal name comes last, after the value 0.
                    List<byte> expected = new List<byte> { IAC, WONT, 39, IAC, DONT, 37, IAC, WILL, 24,
                        IAC, WILL, 31, IAC, SB, 31, 0, 80, 0, 255, 255, IAC, SE, IAC, DO, 1, IAC, DO, 3, IAC, WILL, 3,
                        IAC, SB, 24, 0 };
                    expected.AddRange(Encoding.ASCII.GetBytes("vt100"));
                    expected.AddRange(new byte[] { IAC, SE });
                    Assert.Equal(expected.ToArray(), server.Receive(expected.Count));

                    // a request for what is already agreed gets no answer: the next bytes are the resize
                    server.Send(IAC, DO, 24, IAC, WILL, 1, (byte)'z');
                    // 'z' arriving as data proves the client has processed the two repeated
                    // requests. The next bytes the server gets must therefore be the resize.
                    h.WaitForData(1);
                    con.TerminalOutput.Resize(132, 50);
                    // The new size goes out at once as an option-31 subnegotiation: 132 becomes
                    // 0,132 and 50 becomes 0,50.
                    Assert.Equal(new byte[] { IAC, SB, 31, 0, 132, 0, 50, IAC, SE }, server.Receive(9));

                    // When the server withdraws both options, the client acknowledges each one
                    // with the matching negative.
                    server.Send(IAC, DONT, 31, IAC, WONT, 1);
                    Assert.Equal(new byte[] { IAC, WONT, 31, IAC, DONT, 1 }, server.Receive(6));
                }
                finally
                {
                    // Closed in finally so that a failed assertion doesn't leave the reading
                    // thread and socket open.
                    con.Close();
                }
            }
        }

        [Fact]
        public void EscapesIACAndCRBothWaysAndEndsWhenTheServerCloses()
        {
            using (FakeServer server = new FakeServer())
            {
                TelnetLoginParameter param = new TelnetLoginParameter("127.0.0.1", server.Port);
                ITerminalConnection con = Connect(param);
                Handler h = new Handler();
                con.TerminalInput.RepeatAsyncRead(h);

                // IAC IAC is one 0xFF data byte, also when split between two reads
                server.Send((byte)'a', IAC, IAC, (byte)'b', IAC);
                h.WaitForData(3);
                // IAC 241 is a two-byte command, so it is removed from the data and only 'c' and
                // 'd' remain.
                server.Send(IAC, (byte)'c', IAC, 241, (byte)'d');
                h.WaitForData(5);
                Assert.Equal(new byte[] { (byte)'a', 255, (byte)'b', 255, (byte)'c', (byte)'d' }, h.Data(6));

                byte[] data = { (byte)'x', 255, 13, (byte)'y', 13, 10 };
                // Outgoing 255 is doubled. A lone CR followed by 'y' gets a 0 after it, and CR LF
                // passes unchanged, so 6 bytes become 8.
                con.TerminalOutput.Transmit(data, 0, data.Length);
                Assert.Equal(new byte[] { (byte)'x', 255, 255, 13, 0, (byte)'y', 13, 10 }, server.Receive(8));

                // The server's shutdown must end the read loop through OnNormalTermination rather
                // than the abnormal path.
                server.Close();
                Assert.True(h.Ended.WaitOne(10000));
                Assert.True(h.Normal);
                Assert.True(con.IsClosed);
            }
        }

        /// <summary>
        /// Installs a platform only when none is set, since GEnv.Platform is static and other tests
        /// may already have set it. Blocks for up to 10 seconds until the connector reports through
        /// Client, and fails with the connector's message if no connection came back.
        /// </summary>
        internal static ITerminalConnection Connect(TelnetLoginParameter param)
        {
            if (GEnv.Platform == null)
                GEnv.Platform = new Selvotia.OSX.OSXPlatform();
            TelnetConnector connector = new TelnetConnector(param);
            Client client = new Client();
            connector.AsyncConnect(client, param);
            Assert.True(client.Done.WaitOne(10000), "connect timed out");
            Assert.True(client.Result != null, client.Error);
            return client.Result;
        }

        /// <summary>
        /// Takes the connector's outcome from another thread. Done is set on success and on
        /// failure, so Connect's wait ends either way.
        /// </summary>
        private class Client : IInterruptableConnectorClient
        {
            public ITerminalConnection Result;
            public string Error;
            public ManualResetEvent Done = new ManualResetEvent(false);

            public void SuccessfullyExit(ITerminalConnection result)
            {
                Result = result;
                Done.Set();
            }
            public void ConnectionFailed(string message)
            {
                Error = message;
                Done.Set();
            }
        }

        /// <summary>
        /// Locks _data because OnReception runs on the connection's reading thread while the test
        /// thread calls Data.
        /// </summary>
        private class Handler : IByteDataFragmentHandler
        {
            private List<byte> _data = new List<byte>();
            public ManualResetEvent Ended = new ManualResetEvent(false);
            /// <summary>
            /// True only after OnNormalTermination. Ended is set on either termination path.
            /// </summary>
            public bool Normal;

            public void OnChannelReady()
            {
            }
            public void OnReception(ByteDataFragment data)
            {
                lock (_data)
                {
                    for (int i = 0; i < data.Length; i++)
                        _data.Add(data.Buffer[data.Offset + i]);
                }
            }
            public void OnNormalTermination()
            {
                Normal = true;
                Ended.Set();
            }
            public void OnAbnormalTermination(string message)
            {
                Ended.Set();
            }

            /// <summary>
            /// Returns at most count bytes, and fewer when fewer have arrived.
            /// </summary>
            public byte[] Data(int count)
            {
                lock (_data)
                    return _data.GetRange(0, Math.Min(count, _data.Count)).ToArray();
            }

            /// <summary>
            /// Polls every 20 ms for up to 10 seconds and doesn't fail on timeout. The assertion
            /// that follows reports the shortfall.
            /// </summary>
            public void WaitForData(int count)
            {
                DateTime end = DateTime.Now.AddSeconds(10);
                while (Data(count).Length < count && DateTime.Now < end)
                    Thread.Sleep(20);
            }
        }

        /// <summary>
        /// A Telnet peer on a free loopback port that takes one connection.
        /// </summary>
        private class FakeServer : IDisposable
        {
            private TcpListener _listener;
            private Socket _socket;

            public FakeServer()
            {
                // Port 0 lets the system pick a free port. Port reads back the one it bound.
                _listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
                _listener.Start();
            }

            public int Port
            {
                get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
            }

            private Socket Socket
            {
                get
                {
                    // Accepted lazily, so the constructor returns before the client connects. The
                    // first Send or Receive blocks until the connection exists.
                    if (_socket == null)
                    {
                        _socket = _listener.AcceptSocket();
                        // Without this timeout, a client that never answers would hang Receive
                        // instead of making it throw.
                        _socket.ReceiveTimeout = 10000;
                    }
                    return _socket;
                }
            }

            public void Send(params byte[] data)
            {
                Socket.Send(data);
            }

            public byte[] Receive(int count)
            {
                byte[] buf = new byte[count];
                int n = 0;
                // Loops because one Receive may return fewer bytes than asked. It stops early when
                // the peer closes (0 bytes), and the result is then trimmed to what came.
                while (n < count)
                {
                    int r = Socket.Receive(buf, n, count - n, SocketFlags.None);
                    if (r == 0)
                        break;
                    n += r;
                }
                Array.Resize(ref buf, n);
                return buf;
            }

            public void Close()
            {
                // Shutting down both directions lets the client see end of stream, not an error.
                Socket.Shutdown(SocketShutdown.Both);
                Socket.Close();
            }

            public void Dispose()
            {
                // The socket is closed only if a connection was ever accepted.
                if (_socket != null)
                    _socket.Close();
                _listener.Stop();
            }
        }
    }

    /// <summary>
    /// A Telnet session as the program runs one: the program started in a home of its own, the
    /// connection from TelnetConnector handed to a TerminalSession as WindowCommand's
    /// AsyncConnectResult does, typing through the session's TerminalTransmission, and the output
    /// read from the terminal's document. Needs the loopback telnetd of .ci/telnetd.sh on
    /// 127.0.0.1:2323. It starts the program, so it runs with the other tests that do.
    /// </summary>
    [Collection("Program")]
    public class TelnetSessionTests
    {
        private static void StartProgram()
        {
            // A fresh HOME and config folder per run keep this program start from reading or
            // writing any earlier preferences. They must be set before SelvotiaRoot.Init.
            string home = Path.Combine(Path.GetTempPath(), "selvotia-telnet-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Selvotia.OSX.SelvotiaRoot.Init();
        }

        [Fact]
        public void LogsInToTelnetdAndRunsACommand()
        {
            // Credentials are read from files in /tmp/selvotia-telnet next to the telnetd.
            string user = File.ReadAllText("/tmp/selvotia-telnet/user").Trim();
            string password = File.ReadAllText("/tmp/selvotia-telnet/password").Trim();
            TelnetLoginParameter param = new TelnetLoginParameter("127.0.0.1", 2323);
            // stty size prints rows then columns, so this size shows up as "30 100".
            param.SetTerminalSize(100, 30);
            StartProgram();
            TerminalSettings settings = new TerminalSettings();
            settings.EnableShellAssist = false;
            TerminalSession session = new TerminalSession(param, settings);

            ITerminalConnection con = TelnetTests.Connect(param);
            // Hands the already-connected connection to the session, which then reads from it into
            // its terminal document.
            session.InternalStart(con, DateTime.Now);
            try
            {
                WaitForScreen(session, "login:");
                Type(session, user + "\r");
                WaitForScreen(session, "Password:");
                Type(session, password + "\r");
                WaitForScreen(session, "$ "); // login discards what is typed before the shell starts
                // One line checks three things: the shell evaluates the expansion, the negotiated
                // size, and the TERM the server ended up with.
                Type(session, "echo out-$((6*7)); stty size; echo $TERM\r");
                WaitForScreen(session, "out-42");
                WaitForScreen(session, "30 100");
                WaitForScreen(session, "xterm");

                // A resize through the session must reach the server's pty, which shows as "40
                // 120".
                session.TerminalTransmission.Resize(120, 40);
                Type(session, "stty size\r");
                WaitForScreen(session, "40 120");

                Type(session, "exit\r");
                WaitForScreen(session, "logout");
                // After logout the server closes the connection. The poll waits up to 10 seconds
                // for the client to notice.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!con.IsClosed && DateTime.Now < end)
                    Thread.Sleep(50);
                Assert.True(con.IsClosed);
            }
            finally
            {
                // Closes even when an assertion failed, so the connection doesn't outlive the
                // test.
                con.Close();
            }
        }

        private static void Type(TerminalSession session, string text)
        {
            session.TerminalTransmission.Transmit(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Rebuilds the text of every document line from first to last every 50 ms for up to 15
        /// seconds. It locks the document because reception updates it from another thread, and the
        /// failure message shows the last text seen.
        /// </summary>
        private static void WaitForScreen(TerminalSession session, string text)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            string screen;
            do
            {
                TerminalDocument doc = session.Terminal.GetDocument();
                StringBuilder b = new StringBuilder();
                lock (doc)
                {
                    for (int i = doc.FirstLineNumber; i <= doc.LastLineNumber; i++)
                        b.Append(doc.FindLine(i).ToNormalString()).Append('\n');
                }
                screen = b.ToString();
                if (screen.Contains(text))
                    return;
                Thread.Sleep(50);
            } while (DateTime.Now < end);
            Assert.Fail("\"" + text + "\" did not reach the terminal; it shows:\n" + screen);
        }
    }
}
