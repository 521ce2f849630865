/*
 * Runs SSH connections end to end against a local sshd. Each test builds a login parameter from
 * the setting files in Dir and passes it to Connect, which starts the connector and blocks until
 * the Client callback fires. The test then attaches a Terminal to the connection's input and types
 * into its output. Terminal gathers received bytes as text under a lock, so the test thread can
 * read Text while reception appends to it. The proxy test changes the shared PEnv.Options and
 * restores them in finally. The last three tests cover the JSON form of a login parameter and the
 * in-memory key and password stores, and need no server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Granados;
using Granados.SSH2;
using Selvotia.Core;
using Selvotia.Protocols;
using Travis.IO;
using Xunit;

namespace Selvotia.Tests {
	// SSHConnector and its connection as WindowCommand joins them (SSHLoginParameter -> AsyncConnect -> the
	// session's RepeatAsyncRead/Transmit), against the loopback sshd of .ci/sshd.sh (127.0.0.1:2222, /tmp/selvotia-ssh).
	[Collection("Connectors")]
	public class SSHConnectorTests {
		/// <summary>
		/// Holds one file per setting ("user", "password", "passphrase") plus the key files id_rsa
		/// and id_ed25519, which Setting and the key tests read.
		/// </summary>
		private const string Dir = "/tmp/selvotia-ssh";

		/// <summary>
		/// The connector code reaches the platform through GEnv, so one is installed if no earlier
		/// test did. It is shared static state and is never reset.
		/// </summary>
		public SSHConnectorTests() {
			if (GEnv.Platform == null)
				GEnv.Platform = new Selvotia.OSX.OSXPlatform();
		}

		/// <summary>
		/// Trim drops a trailing newline the file may end with, which would otherwise become part
		/// of the account or password.
		/// </summary>
		private static string Setting(string name) {
			return File.ReadAllText(Path.Combine(Dir, name)).Trim();
		}

		/// <summary>
		/// SetTerminalSize(100, 30) is the size RunsShell later expects stty to report as "30 100"
		/// (rows first, then columns).
		/// </summary>
		private static SSHLoginParameter Login(AuthenticationType type, string secret) {
			SSHLoginParameter p = new SSHLoginParameter();
			p.Destination = "127.0.0.1";
			p.Port = 2222;
			p.Account = Setting("user");
			p.AuthenticationType = type;
			p.PasswordOrPassphrase = secret;
			p.SetTerminalSize(100, 30);
			return p;
		}

		/// <summary>
		/// Records the connector's outcome. Calls counts both callbacks, so a test can show that
		/// only one of them fired; Done releases Connect's wait on either path.
		/// </summary>
		private class Client : IInterruptableConnectorClient {
			public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
			public ITerminalConnection Connection;
			public string Error;
			public int Calls;
			public void SuccessfullyExit(ITerminalConnection result) { Connection = result; Calls++; Done.Set(); }
			public void ConnectionFailed(string message) { Error = message; Calls++; Done.Set(); }
		}

		/// <summary>
		/// Collects everything the session delivers and marks channel readiness and either kind of
		/// termination with events the tests wait on.
		/// </summary>
		private class Terminal : IByteDataFragmentHandler {
			private readonly StringBuilder _text = new StringBuilder();
			public readonly ManualResetEventSlim Ready = new ManualResetEventSlim();
			public readonly ManualResetEventSlim Ended = new ManualResetEventSlim();
			public string AbnormalMessage;

			public void OnChannelReady() { Ready.Set(); }
			/// <summary>
			/// Only the fragment's slice (Offset, Length) of the shared buffer is decoded; this
			/// lock pairs with the one in Text.
			/// </summary>
			public void OnReception(ByteDataFragment data) {
				lock (_text) _text.Append(Encoding.UTF8.GetString(data.Buffer, data.Offset, data.Length));
			}
			public void OnNormalTermination() { Ended.Set(); }
			public void OnAbnormalTermination(string message) { AbnormalMessage = message; Ended.Set(); }

			public string Text {
				get { lock (_text) return _text.ToString(); }
			}
			/// <summary>
			/// Polls 200 times at 50 ms, giving up after about 10 seconds. It returns false instead
			/// of throwing, so the caller can assert with the collected text as the failure
			/// message.
			/// </summary>
			public bool WaitFor(string s) {
				for (int i = 0; i < 200; i++) {
					if (Text.Contains(s))
						return true;
					Thread.Sleep(50);
				}
				return false;
			}
		}

		/// <summary>
		/// AsyncConnect returns at once and reports through the client; the 30-second wait bounds a
		/// connect that never answers. A null verifier is passed on as given.
		/// </summary>
		private static Client Connect(SSHLoginParameter p, ISSHHostKeyVerifier verifier = null) {
			Client client = new Client();
			new SSHConnector(p, verifier).AsyncConnect(client, p);
			Assert.True(client.Done.Wait(30000), "no answer from the connector");
			return client;
		}

		private static void Send(ITerminalConnection con, string s) {
			byte[] b = Encoding.UTF8.GetBytes(s);
			con.TerminalOutput.Transmit(b, 0, b.Length);
		}

		/// <summary>
		/// The shell turns $((6*7)) into 42 only when it runs the command, so MARK42 proves
		/// execution rather than an echo of the typed line, which shows the literal expression. The
		/// \r is what a terminal's Enter key sends.
		/// </summary>
		private static void RunsShell(ITerminalConnection con, Terminal term) {
			Assert.True(term.Ready.Wait(10000), "OnChannelReady was not called");
			Send(con, "stty size; echo MARK$((6*7))\r");
			Assert.True(term.WaitFor("MARK42"), term.Text);
			Assert.Contains("30 100", term.Text);
		}

		[Fact]
		public void PasswordLoginRunsCommandResizesAndEnds() {
			Client client = Connect(Login(AuthenticationType.Password, Setting("password")));
			Assert.Null(client.Error);
			ITerminalConnection con = client.Connection;
			Terminal term = new Terminal();
			Thread.Sleep(300); // the session starts reading later (at the next idle); nothing may be lost meanwhile
			con.TerminalInput.RepeatAsyncRead(term);
			RunsShell(con, term);

			// Resize must reach the remote pty: the second stty size then prints "40 120". Exiting
			// the shell has to end the channel normally, with no abnormal message, close the
			// connection, and still leave exactly one connector callback.
			con.TerminalOutput.Resize(120, 40);
			Send(con, "stty size; exit\r");
			Assert.True(term.WaitFor("40 120"), term.Text);
			Assert.True(term.Ended.Wait(10000));
			Assert.Null(term.AbnormalMessage);
			Assert.True(con.IsClosed);
			Assert.Equal(1, client.Calls);
		}

		[Fact]
		public void KeyFileLoginWithPassphrase() {
			// id_rsa is an encrypted key, so the passphrase from its setting file is the secret
			// here.
			SSHLoginParameter p = Login(AuthenticationType.PublicKey, Setting("passphrase"));
			p.IdentityFileName = Path.Combine(Dir, "id_rsa");
			Client client = Connect(p);
			Assert.Null(client.Error);
			Terminal term = new Terminal();
			client.Connection.TerminalInput.RepeatAsyncRead(term);
			RunsShell(client.Connection, term);
			client.Connection.Close();
			Assert.True(client.Connection.IsClosed);
		}

		[Fact]
		public void KeyboardInteractivePromptIsShownAndTheTypedLineAnswers() {
			// No secret is given: the server's prompt appears in the terminal and is answered by
			// bytes typed into the session.
			Client client = Connect(Login(AuthenticationType.KeyboardInteractive, null));
			Assert.Null(client.Error);
			Terminal term = new Terminal();
			client.Connection.TerminalInput.RepeatAsyncRead(term);
			Assert.True(term.WaitFor("Password:"), term.Text);
			Send(client.Connection, "x\u007f" + Setting("password") + "\r"); // a typo erased with DEL
			RunsShell(client.Connection, term);
			// The answer is read without echo, so the password must never appear in the received
			// text.
			Assert.DoesNotContain(Setting("password"), term.Text);
			client.Connection.Close();
		}

		[Fact]
		public void FailuresReachTheClientOnce() {
			// wrong password: the code's message, and the connection never reaches the session
			Client client = Connect(Login(AuthenticationType.Password, "not-the-password"));
			Assert.Null(client.Connection);
			Assert.Equal(Common.Granados.strings.AuthenticationFailed, client.Error);

			// a host key the verifier refuses ends the connection before authentication
			RefusingVerifier verifier = new RefusingVerifier();
			// The verifier refuses every host key, so the connector must report an error and hand
			// over no connection.
			client = Connect(Login(AuthenticationType.Password, Setting("password")), verifier);
			Assert.Null(client.Connection);
			Assert.NotNull(client.Error);
			// HostKeyMD5FingerPrint yields an MD5 digest, which is 16 bytes.
			Assert.Equal(16, verifier.FingerPrint.Length);

			// nothing listens on the port
			SSHLoginParameter p = Login(AuthenticationType.Password, "x");
			// Port 1 is expected to have no listener. The error is the code's own format filled
			// with host and port.
			p.Port = 1;
			client = Connect(p);
			Assert.Null(client.Connection);
			Assert.Equal(string.Format(Common.Protocols.strings.Message_FailedToConnectPort, "127.0.0.1", 1), client.Error);
			// The pause gives a stray second callback time to arrive before Calls is checked.
			Thread.Sleep(200);
			Assert.Equal(1, client.Calls);
		}

		[Fact]
		public void ConnectsThroughTheHTTPProxyOfThePreferences() {
			// Port 0 lets the system choose a free port; the test reads it back from LocalEndpoint
			// when it sets the options.
			System.Net.Sockets.TcpListener proxy = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			proxy.Start();
			string request = null;
			Thread t = new Thread(() => {
				// a one-shot CONNECT proxy: reads the request, connects, then copies both ways
				using (System.Net.Sockets.TcpClient c = proxy.AcceptTcpClient()) {
					System.Net.Sockets.NetworkStream cs = c.GetStream();
					StringBuilder head = new StringBuilder();
					// Reads one byte at a time up to the blank line that ends the HTTP header, so
					// no tunnelled SSH bytes are taken into the header.
					while (!head.ToString().EndsWith("\r\n\r\n"))
						head.Append((char)cs.ReadByte());
					request = head.ToString();
					// The request line is "CONNECT host:port HTTP/1.1": field 1 split on ':' gives
					// the host and the port.
					string[] target = request.Split(' ')[1].Split(':');
					using (System.Net.Sockets.TcpClient u = new System.Net.Sockets.TcpClient(target[0], int.Parse(target[1]))) {
						byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
						cs.Write(ok, 0, ok.Length);
						// Server-to-client copying runs as a task while this thread copies
						// client-to-server. When the client closes, CopyTo ends, and an
						// IOException from a reset is swallowed. The using blocks then close both
						// sockets.
						System.Threading.Tasks.Task up = u.GetStream().CopyToAsync(cs);
						try { cs.CopyTo(u.GetStream()); } catch (IOException) { }
					}
				}
			});
			// As a background thread, a proxy still waiting in AcceptTcpClient does not keep the
			// test process alive.
			t.IsBackground = true;
			t.Start();
			try {
				// These are the shared protocol options the connector reads. The fields are
				// socks-named, but proxyType Http selects a CONNECT proxy.
				ProtocolOptions opt = PEnv.Options;
				opt.useSocks = true;
				opt.proxyType = ProxyType.Http;
				opt.socksServer = "127.0.0.1";
				opt.socksPort = ((System.Net.IPEndPoint)proxy.LocalEndpoint).Port;
				Client client = Connect(Login(AuthenticationType.Password, Setting("password")));
				Assert.Null(client.Error);
				// The proxy thread sets request before it answers 200, and the connector succeeds
				// only after that answer, so the value is already there when read here.
				Assert.StartsWith("CONNECT 127.0.0.1:2222 HTTP/1.1\r\n", request);
				Terminal term = new Terminal();
				client.Connection.TerminalInput.RepeatAsyncRead(term);
				RunsShell(client.Connection, term);
				client.Connection.Close();
			}
			finally {
				// Restoring the options makes later connections go direct; Stop frees the
				// listening port.
				PEnv.Init();
				proxy.Stop();
			}
		}

		private class RefusingVerifier : ISSHHostKeyVerifier {
			public byte[] FingerPrint;
			public bool Verify(SSHLoginParameter param, SSHConnectionInfo info) {
				FingerPrint = info.HostKeyMD5FingerPrint();
				return false;
			}
		}

		[Fact]
		public void LoginParameterJSONKeepsTheLoginButNeverThePassword() {
			// WriteTo must leave the passphrase out. Deserialize rebuilds an SSHLoginParameter
			// from the JSON, so the secret comes back as null.
			SSHLoginParameter p = Login(AuthenticationType.PublicKey, "secret-passphrase");
			p.IdentityFileName = "/keys/id_rsa";
			p.Port = 2022;
			StringWriter sw = new StringWriter();
			p.WriteTo(new JSONWriter(sw));
			Assert.DoesNotContain("secret-passphrase", sw.ToString());

			SSHLoginParameter back = (SSHLoginParameter)ConnectionParameter.Deserialize(new JSONObject(sw.ToString()));
			Assert.Equal("127.0.0.1", back.Destination);
			Assert.Equal(2022, back.Port);
			Assert.Equal(p.Account, back.Account);
			Assert.Equal(AuthenticationType.PublicKey, back.AuthenticationType);
			Assert.Equal("/keys/id_rsa", back.IdentityFileName);
			Assert.Null(back.PasswordOrPassphrase);
		}

		[Fact]
		public void PrivateKeyCollectionKeepsPathsAndRetainedPassphrasesOnly() {
			PrivateKeyCollection keys = new PrivateKeyCollection();
			SSH2UserAuthKey key;
			string error, passphrase;
			string rsa = Path.Combine(Dir, "id_rsa"), ed = Path.Combine(Dir, "id_ed25519");

			// id_rsa is encrypted, so PassphraseRequired; id_ed25519 loads without a passphrase; a
			// missing file gives FileError together with a message.
			Assert.Equal(VerifyPathResult.PassphraseRequired, keys.VerifyPath(rsa, out key, out error, out passphrase));
			Assert.Equal(VerifyPathResult.OK, keys.VerifyPath(ed, out key, out error, out passphrase));
			Assert.NotNull(key);
			Assert.Equal(VerifyPathResult.FileError, keys.VerifyPath(Path.Combine(Dir, "no-such-key"), out key, out error, out passphrase));
			Assert.False(string.IsNullOrEmpty(error));

			string pass = Setting("passphrase");
			// With ShortPeriod retention the passphrase is kept in the collection, so the next
			// VerifyPath succeeds and returns it.
			keys.AddVerifiedPassphrase(rsa, pass, SSH2UserAuthKey.FromFile(File.ReadAllLines(rsa), pass), RetainPassphraseType.ShortPeriod);
			Assert.Equal(VerifyPathResult.OK, keys.VerifyPath(rsa, out key, out error, out passphrase));
			Assert.Equal(pass, passphrase);

			StringWriter sw = new StringWriter();
			JSONWriter jw = new JSONWriter(sw);
			jw.beginObject();
			jw.key("privatekeys");
			// The second argument caps how many entries are written: 1 gives the one-element
			// "privatekeys" array, 20 writes both keys. Neither output may contain the passphrase.
			keys.WriteToJSONWriter(jw, 1);
			jw.key("all");
			keys.WriteToJSONWriter(jw, 20);
			jw.endObject();
			Assert.DoesNotContain(pass, sw.ToString());

			JSONObject jo = new JSONObject(sw.ToString());
			Assert.Equal(1, jo.optJSONArray("privatekeys").length());
			PrivateKeyCollection back = new PrivateKeyCollection();
			back.Fill(jo.optJSONArray("all"));
			// Fill does not restore the passphrase, so id_rsa asks for it again in the new
			// collection.
			Assert.Equal(new List<string> { rsa, ed }, back.ToPathList()); // the most recent first
			Assert.Equal(VerifyPathResult.PassphraseRequired, back.VerifyPath(rsa, out key, out error, out passphrase));

			keys.Clear();
			Assert.Empty(keys.ToPathList());
		}

		[Fact]
		public void PasswordCollectionKeepsOnlyWhatTheUserRetains() {
			// Retention None stores nothing, while UntilTerminate keeps the password under host
			// and account. Another account on the same host finds nothing, and RemovePassword
			// drops the entry.
			PasswordCollection pwds = new PasswordCollection();
			string pw;
			pwds.AddPassword("host", "alice", "pw1", RetainPassphraseType.None);
			Assert.Equal(VerifyPathResult.PassphraseRequired, pwds.VerifyPassword("host", "alice", out pw));
			pwds.AddPassword("host", "alice", "pw2", RetainPassphraseType.UntilTerminate);
			Assert.Equal(VerifyPathResult.OK, pwds.VerifyPassword("host", "alice", out pw));
			Assert.Equal("pw2", pw);
			Assert.Equal(VerifyPathResult.PassphraseRequired, pwds.VerifyPassword("host", "bob", out pw));
			pwds.RemovePassword("host", "alice");
			Assert.Equal(VerifyPathResult.PassphraseRequired, pwds.VerifyPassword("host", "alice", out pw));
		}
	}
}
