/*
 * Tests of the Granados SSH2 client against a loopback sshd, with the user, password and
 * passphrase read from files in Dir. Param turns those files into connection parameters, and
 * Connect opens a TCP socket and hands it to SSHConnection.Connect. RunShell opens a shell channel
 * whose Handler collects the output, sends the commands and waits for the channel to close, then
 * returns the text and exit status. The tests cover algorithm agreement on single-algorithm ports,
 * password, keyboard-interactive and key-file logins, failures, host key checks, pty resize,
 * window adjust with rekey counted by a tracer, and agent forwarding.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Granados;
using Granados.SSH;
using Granados.SSH2;
using Granados.SSHC;
using Xunit;

namespace Selvotia.Tests {
	// The SSH2 library against the loopback sshd that .ci/sshd.sh starts (127.0.0.1:2222, keys in /tmp/selvotia-ssh;
	// ports 2223-2226 each allow only one key exchange).
	public class GranadosTests {
		private const string Dir = "/tmp/selvotia-ssh";

		/// <summary>
		/// Trim drops the newline that ends each setting file.
		/// </summary>
		private static string Setting(string name) {
			return File.ReadAllText(Path.Combine(Dir, name)).Trim();
		}

		private static SSHConnectionParameter Param(AuthenticationType type) {
			return new SSHConnectionParameter {
				UserName = Setting("user"), AuthenticationType = type, Password = Setting("password"),
				TerminalWidth = 80, TerminalHeight = 24
			};
		}

		private static SSHConnection Connect(SSHConnectionParameter param, int port = 2222) {
			var socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.Connect("127.0.0.1", port);
			return SSHConnection.Connect(socket, param);
		}

		/// <summary>
		/// The lock on _text lets the test read Text while OnData is appending.
		/// </summary>
		private class Handler : ISSHChannelEventHandler {
			private readonly StringBuilder _text = new StringBuilder();
			public readonly ManualResetEventSlim Closed = new ManualResetEventSlim();
			public bool Ready;
			public Exception Error;

			public void OnChannelReady() { Ready = true; }
			public void OnData(byte[] data, int offset, int length) {
				lock (_text) _text.Append(Encoding.UTF8.GetString(data, offset, length));
			}
			public void OnChannelEOF() { }
			public void OnChannelClosed() { Closed.Set(); }
			/// <summary>
			/// An error also sets Closed, so a waiter wakes at once instead of timing out; Error is
			/// checked afterwards.
			/// </summary>
			public void OnError(Exception error) { Error = error; Closed.Set(); }

			public string Text { get { lock (_text) return _text.ToString(); } }

			/// <summary>
			/// Polls at most 200 times at 50 ms, about 10 s, then lets Assert.Contains fail and
			/// show the text.
			/// </summary>
			public void WaitFor(string s) {
				for (int i = 0; i < 200 && !Text.Contains(s); i++)
					Thread.Sleep(50);
				Assert.Contains(s, Text);
			}
		}

		// runs the commands in a shell and returns the output up to the end of the channel
		private static (string output, int exitStatus) RunShell(SSHConnection con, string commands) {
			var h = new Handler();
			SSHChannel ch = con.OpenShell(h);
			// The test requires OnChannelReady to have been called by the time OpenShell returns.
			Assert.True(h.Ready);
			byte[] b = Encoding.UTF8.GetBytes(commands);
			ch.Send(b, 0, b.Length);
			// Each command string ends with exit, so the server closes the channel; 20 s is the
			// limit.
			Assert.True(h.Closed.Wait(20000), "the shell did not end: " + h.Text);
			Assert.Null(h.Error);
			return (h.Text, ch.ExitStatus);
		}

		/// <summary>
		/// Each port pins one key exchange and host key pair, and the connection must report
		/// exactly that pair.
		/// </summary>
		[Theory]
		[InlineData(2223, "diffie-hellman-group1-sha1", "rsa-sha2-256")]
		[InlineData(2224, "diffie-hellman-group14-sha1", "rsa-sha2-512")]
		[InlineData(2225, "ecdh-sha2-nistp256", "ecdsa-sha2-nistp256")]
		[InlineData(2226, "curve25519-sha256@libssh.org", "ssh-ed25519")]
		public void KeyExchangeAgreesWithServer(int port, string kex, string hostKey) {
			using (SSHConnection con = Connect(Param(AuthenticationType.Password), port)) {
				Assert.Equal(kex, con.ConnectionInfo.KexAlgorithm);
				Assert.Equal(hostKey, con.ConnectionInfo.HostKeyAlgorithm);
				// $((40+2)) is expanded by the shell, so "kex42" appears only if the command ran;
				// an echo of the typed line would show the raw text.
				var (output, status) = RunShell(con, "echo kex$((40+2))\nexit\n");
				Assert.Contains("kex42", output);
				Assert.Equal(0, status);
			}
		}

		[Fact]
		public void WithoutECDHOnlyTheDHGroupsAreOffered() {
			SSHConnectionParameter p = Param(AuthenticationType.Password);
			p.EnableECDH = false;
			using (SSHConnection con = Connect(p))
				Assert.Equal("diffie-hellman-group14-sha1", con.ConnectionInfo.KexAlgorithm);
			// Port 2226 offers only curve25519, so no algorithm is common and Connect throws.
			Assert.Throws<SSHException>(() => Connect(p, 2226));
		}

		[Fact]
		public void PasswordLoginRunsCommand() {
			using (SSHConnection con = Connect(Param(AuthenticationType.Password))) {
				// TERM shows the pty type the client requested; "exit 3" must come back as
				// ExitStatus 3.
				var (output, status) = RunShell(con, "echo $TERM; echo pw$((6*7))\nexit 3\n");
				Assert.Contains("xterm", output);
				Assert.Contains("pw42", output);
				Assert.Equal(3, status);
			}
		}

		[Fact]
		public void WrongPasswordIsRefused() {
			SSHConnectionParameter p = Param(AuthenticationType.Password);
			p.Password = "not-the-password";
			SSHException e = Assert.Throws<SSHException>(() => Connect(p));
			Assert.Equal(Common.Granados.strings.AuthenticationFailed, e.Message);
		}

		[Fact]
		public void KeyboardInteractiveAnswersThePrompt() {
			SSHConnectionParameter p = Param(AuthenticationType.KeyboardInteractive);
			var seen = new System.Collections.Generic.List<string>();
			// Each prompt gets the password and the prompts are recorded. The later check for
			// "assword" matches "Password" or "password".
			p.KeyboardInteractivePrompt = (name, instruction, prompts, echo) => {
				seen.AddRange(prompts);
				return prompts.Select(x => Setting("password")).ToArray();
			};
			using (SSHConnection con = Connect(p))
				Assert.Contains("kbd", RunShell(con, "echo kbd\nexit\n").output);
			Assert.Contains(seen, s => s.Contains("assword"));
			// Answering with null must fail authentication with an SSHException.
			p.KeyboardInteractivePrompt = (name, instruction, prompts, echo) => null;
			Assert.Throws<SSHException>(() => Connect(p));
		}

		[Theory]
		[InlineData("id_ed25519", false)]
		[InlineData("id_rsa", true)]
		[InlineData("id_ecdsa.ppk", true)]
		public void KeyFileLoginRunsCommand(string file, bool withPassphrase) {
			string[] lines = PlatformSpecific.OpenPrivateKeyFile(Path.Combine(Dir, file));
			SSHConnectionParameter p = Param(AuthenticationType.PublicKey);
			// Password is cleared so that only the key can authenticate; just the encrypted files
			// get the passphrase.
			p.Password = null;
			p.UserAuthKey = SSH2UserAuthKey.FromFile(lines, withPassphrase ? Setting("passphrase") : null);
			using (SSHConnection con = Connect(p))
				Assert.Contains("key42", RunShell(con, "echo key$((6*7))\nexit\n").output);
		}

		[Fact]
		public void KeyFileWithWrongPassphraseThrows() {
			string[] lines = PlatformSpecific.OpenPrivateKeyFile(Path.Combine(Dir, "id_rsa"));
			string format;
			Assert.True(SSH2UserAuthKey.GuessFormat(lines, out format));
			Assert.Equal("PEM (RSA)", format);
			SSHException e = Assert.Throws<SSHException>(() => SSH2UserAuthKey.FromFile(lines, "wrong passphrase"));
			Assert.Equal(Common.Granados.strings.WrongPassphrase, e.Message);
			// Lines that are not a key in any format give BrokenKeyFile, not a passphrase error.
			e = Assert.Throws<SSHException>(() => SSH2UserAuthKey.FromFile(new[] { "not a key" }, null));
			Assert.Equal(Common.Granados.strings.BrokenKeyFile, e.Message);
		}

		[Fact]
		public void HostKeyVerifierSeesTheServerKey() {
			// A .pub line is "type base64 comment". Field 1 decoded is the key blob, and its MD5
			// is the fingerprint the verifier should report.
			string[] pub = File.ReadAllText(Path.Combine(Dir, "host_ed25519.pub")).Split(' ');
			byte[] expected = MD5.HashData(Convert.FromBase64String(pub[1]));
			SSHConnectionParameter p = Param(AuthenticationType.Password);
			byte[] seen = null;
			p.VerifySSHHostKey = info => { seen = info.HostKeyMD5FingerPrint(); return true; };
			using (Connect(p))
				Assert.Equal(expected, seen);
			// Rejecting the host key must abort Connect with an SSHException.
			p.VerifySSHHostKey = info => false;
			Assert.Throws<SSHException>(() => Connect(p));
		}

		[Fact]
		public void PtySizeFollowsResize() {
			using (SSHConnection con = Connect(Param(AuthenticationType.Password))) {
				var h = new Handler();
				SSHChannel ch = con.OpenShell(h);
				byte[] b = Encoding.UTF8.GetBytes("stty size\n");
				ch.Send(b, 0, b.Length);
				// "stty size" prints rows then columns, so 24 80 comes from Param's 80×24.
				h.WaitFor("24 80");
				// ResizeTerminal takes the width first: (100, 30) must show up as "30 100".
				ch.ResizeTerminal(100, 30);
				ch.Send(b, 0, b.Length);
				h.WaitFor("30 100");
				ch.Close();
				Assert.True(h.Closed.Wait(10000));
			}
		}

		// more output than the window holds, and more than the server's RekeyLimit: window adjust and rekey
		[Fact]
		public void LargeOutputNeedsWindowAdjustAndRekey() {
			SSHConnectionParameter p = Param(AuthenticationType.Password);
			// seq 1 200000 prints about 1.5 MB with CRLF line ends, many times the 32768-byte
			// window, so the window has to be adjusted again and again.
			p.WindowSize = 32768;
			var tracer = new CountingTracer();
			p.EventTracer = tracer;
			using (SSHConnection con = Connect(p)) {
				string output = RunShell(con, "seq 1 200000; echo done\nexit\n").output;
				// The pty turns each newline into CRLF.
				Assert.Contains("199999\r\n200000\r\ndone", output);
			}
			// The first key exchange counts as one KEXINIT, so two or more means at least one
			// rekey happened.
			Assert.True(tracer.KexInits >= 2, "no rekey: " + tracer.KexInits);
		}

		private class CountingTracer : ISSHEventTracer {
			public int KexInits;
			public void OnTranmission(string type, string detail) { }
			public void OnReception(string type, string detail) {
				if (type == "KEXINIT")
					Interlocked.Increment(ref KexInits);
			}
		}

		// the hop: the server's own ssh authenticates through the forwarded agent
		[Fact]
		public void ForwardedAgentSignsForTheHop() {
			SSHConnectionParameter p = Param(AuthenticationType.Password);
			// The agent holds the decrypted id_rsa key. The server's own ssh, run with BatchMode
			// so it cannot prompt, can log in to 2222 only by having the agent sign.
			p.AgentForward = new SimpleAgentForward(SSH2UserAuthKey.FromFile(
				PlatformSpecific.OpenPrivateKeyFile(Path.Combine(Dir, "id_rsa")), Setting("passphrase")));
			using (SSHConnection con = Connect(p)) {
				// -n gives ssh no stdin, and the two host key options keep it from stopping at an
				// unknown host key; "hop2" proves the remote echo ran.
				string output = RunShell(con, "ssh -n -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null -o BatchMode=yes -p 2222 "
					+ Setting("user") + "@127.0.0.1 'echo hop$((1+1))'\nexit\n").output;
				Assert.True(output.Contains("hop2"), output);
			}
		}
	}
}
