/*
 * Declares the connection-side contracts. A connection exposes an output side that sends bytes,
 * breaks, keep-alives and window sizes, and an input side that delivers received fragments through
 * repeated async reads to a fragment handler. Interruptable connectors report success or failure
 * to their client. The file also lists serial options, SSH host-key checks and a passphrase cache.
 */
using System;
using Selvotia.Core;

namespace Selvotia.Protocols
{
	public delegate void ConnectionFailedDelegate(string message);

	/// <summary>
	/// Each serial option carries a Description string through EnumValue.
	/// </summary>
	public enum FlowControl {
		[EnumValue(Description = "Enum.FlowControl.None")]
		None,
		[EnumValue(Description = "Enum.FlowControl.Xon_Xoff")]
		Xon_Xoff,
		[EnumValue(Description = "Enum.FlowControl.Hardware")]
		Hardware,
	}

	/// <summary>
	/// The receiver that RepeatAsyncRead calls back with data as it arrives, and again when the
	/// connection ends normally or abnormally.
	/// </summary>
	public interface IByteDataFragmentHandler {
		void OnChannelReady();
		void OnReception(ByteDataFragment data);
		void OnNormalTermination();
		void OnAbnormalTermination(string message);
	}

	public interface IConnectionResultEventHandler {
		void OnSucceeded(ConnectionParameter param);
		void OnFailed(ConnectionParameter param, string msg);
		void BeforeAsyncConnect(ConnectionParameter param);
	}

	public interface IInterruptable {
		void Interrupt();
	}

	/// <summary>
	/// Receives the single outcome of a connect attempt: a finished connection, or a failure
	/// message.
	/// </summary>
	public interface IInterruptableConnectorClient {
		void SuccessfullyExit(ITerminalConnection result);
		void ConnectionFailed(string message);
	}

	public enum IPVersionPriority {
		Both,
		V4Only,
		V6Only,
	}

	public interface IPassphraseCache {
		/// <summary>
		/// Entries are keyed by the pair of host and account.
		/// </summary>
		void Add(string host, string account, string passphrase);
		string GetOrEmpty(string host, string account);
	}

	public interface ISSHConnectionChecker {
		void BeforeNewConnection(Granados.SSHConnectionParameter cp);
	}

	public interface ISSHHostKeyVerifier {
		bool Verify(SSHLoginParameter param, Granados.SSHConnectionInfo info);
	}

	/// <summary>
	/// WaitConnection waits up to a timeout for the given connector and returns the connection it
	/// produced.
	/// </summary>
	public interface ISynchronizedConnector {
		IInterruptableConnectorClient InterruptableConnectorClient { get; }
		ITerminalConnection WaitConnection(IInterruptable connector, int timeout);
	}

	public interface ITerminalConnection {
		ConnectionParameter Destination { get; }
		ITerminalOutput TerminalOutput { get; }
		ITerminalInput TerminalInput { get; }
		bool IsClosed { get; }
		void Close();
	}

	public interface ITerminalInput {
		void RepeatAsyncRead(IByteDataFragmentHandler receiver);
		bool Available { get; }
	}

	public interface ITerminalOutput {
		void Transmit(ByteDataFragment data);
		/// <summary>
		/// Sends length bytes of data starting at offset.
		/// </summary>
		void Transmit(byte[] data, int offset, int length);
		void SendBreak();
		void SendKeepAliveData();
		void AreYouThere();
		/// <summary>
		/// Sends the new terminal width and height to the other end.
		/// </summary>
		void Resize(int width, int height);
	}

	internal enum KeyCheckResult {
		OK,
		Different,
		NotExists,
	}

	public enum Parity {
		[EnumValue(Description = "Enum.Parity.NOPARITY")]
		NOPARITY,
		[EnumValue(Description = "Enum.Parity.ODDPARITY")]
		ODDPARITY,
		[EnumValue(Description = "Enum.Parity.EVENPARITY")]
		EVENPARITY,
	}

	public enum ProxyType {
		Http,
		Socks,
		HTTP = Http,
	}

	public enum RetainPassphraseType {
		None,
		ShortPeriod,
		UntilTerminate,
	}

	public enum StopBits {
		[EnumValue(Description = "Enum.StopBits.ONESTOPBIT")]
		ONESTOPBIT,
		[EnumValue(Description = "Enum.StopBits.ONE5STOPBITS")]
		ONE5STOPBITS,
		[EnumValue(Description = "Enum.StopBits.TWOSTOPBITS")]
		TWOSTOPBITS,
	}

	public delegate void SuccessfullyExitDelegate(ITerminalConnection connection);

	/// <summary>
	/// Each member has an explicit value, so the numbers, not their order, define each option.
	/// </summary>
	internal enum TelnetOption {
		LocalEcho = 1,
		SuppressGoAhead = 3,
		TerminalType = 24,
		NAWS = 31,
	}

	/// <summary>
	/// Tells the caller whether a key file opened directly, needs a passphrase, or could not be
	/// read.
	/// </summary>
	public enum VerifyPathResult {
		OK,
		PassphraseRequired,
		FileError,
		Sucess = OK,
	}
}
