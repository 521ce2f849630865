/*
 * Describes saved connection targets and the live connection objects built on them.
 * ConnectionParameter holds terminal settings and jump-host data, TCPConnectionParameter adds
 * destination and port, and the Telnet, SSH subsystem and empty subclasses build on these. WriteTo
 * wraps WriteTo_Content in one JSON object, and each override writes its base keys first.
 * Deserialize picks the subclass from the "destination" and "account" keys and reads the same keys
 * back. TerminalConnection keeps a parameter, a fresh ConnectionStats and a closed flag, and
 * TelnetTerminalConnection uses one TelnetSocket for input and output and closes it before setting
 * the flag.
 */
using System;


using Granados;
using Granados.SSHC;

using Travis;

namespace Selvotia.Protocols
{
    internal class TelnetNegotiationException : Exception
    {
        public TelnetNegotiationException(string msg)
            : base(msg)
        {
        }
    }

    /// <summary>
    /// Running byte totals for one connection; both start at zero and change only through the two
    /// Add methods, with nothing that resets them.
    /// </summary>
    internal class ConnectionStats
    {
        private int _sentDataAmount;
        private int _receivedDataAmount;

        public ConnectionStats()
        {
        }

        public int SentDataAmount
        {
            get
            {
                return _sentDataAmount;
            }
        }
        public int ReceivedDataAmount
        {
            get
            {
                return _receivedDataAmount;
            }
        }
        /// <summary>
        /// Adds to the sent total, so sending 10 and then 5 bytes makes SentDataAmount 15.
        /// </summary>
        public void AddSentDataStats(int bytecount)
        {
            _sentDataAmount += bytecount;
        }
        public void AddReceivedDataStats(int bytecount)
        {
            _receivedDataAmount += bytecount;
        }

    }
}

namespace Selvotia.Protocols
{
    /// <summary>
    /// Each instance gets its own ConnectionStats, while input and output stay null until a
    /// subclass constructor assigns them.
    /// </summary>
    internal abstract class TerminalConnection : ITerminalConnection
    {
        protected ConnectionParameter _destination;
        protected ConnectionStats _stats;
        protected ITerminalOutput _terminalOutput;
        protected ITerminalInput _terminalInput;
        /// <summary>
        /// Set once by CloseCore and never cleared, so later calls to Close or CloseBySocket do
        /// nothing.
        /// </summary>
        protected bool _closed;

        protected TerminalConnection(ConnectionParameter p)
        {
            this._destination = p;
            this._stats = new ConnectionStats();
        }

        //---ITerminalConnection.Properties
        public ConnectionParameter Destination
        {
            get
            {
                return _destination;
            }
            set
            {
                _destination = value;
            }
        }
        public ITerminalOutput TerminalOutput
        {
            get
            {
                return _terminalOutput;
            }
        }
        public ITerminalInput TerminalInput
        {
            get
            {
                return _terminalInput;
            }
        }
        public bool IsClosed
        {
            get
            {
                return _closed;
            }
        }
        //---

        //---ITerminalConnection.Method
        public void CloseBySocket()
        {
            if (!_closed)
                CloseCore();
        }
        /// <summary>
        /// Overrides do their own teardown first and then call this to set the flag.
        /// </summary>
        public virtual void Close()
        {
            if (!_closed)
                CloseCore();
        }
        //---

        private void CloseCore()
        {
            _closed = true;
        }
    }
}

namespace Selvotia.Protocols
{
    /// <summary>
    /// Adds a SOCKS flag that starts false and is only stored here.
    /// </summary>
    internal abstract class TCPTerminalConnection : TerminalConnection
    {
        protected bool _usingSocks;

        protected TCPTerminalConnection(TCPConnectionParameter p)
            : base(p)
        {
            this._usingSocks = false;
        }

        public bool UsingSocks
        {
            get
            {
                return _usingSocks;
            }
            set
            {
                _usingSocks = value;
            }
        }
    }
}

namespace Selvotia.Protocols
{
    internal class TelnetTerminalConnection : TCPTerminalConnection
    {
        private TelnetReceiver _telnetReceiver;
        private TelnetSocket _telnetSocket;

        /// <summary>
        /// The receiver is built first because the socket constructor takes it; both are given this
        /// connection.
        /// </summary>
        public TelnetTerminalConnection(TCPConnectionParameter p, TelnetNegotiator neg, SelvotiaStream s)
            : base(p)
        {
            this._telnetReceiver = new TelnetReceiver(this, neg);
            this._telnetSocket = new TelnetSocket(this, s, _telnetReceiver);

            // The same TelnetSocket object serves as both terminal input and terminal output.
            this._terminalInput = _telnetSocket;
            this._terminalOutput = _telnetSocket;
        }


        //---properties
        public TelnetSocket TelnetSocket
        {
            get
            {
                return _telnetSocket;
            }
        }

        //---method
        public override void Close()
        {
            // The early return makes a repeated Close a no-op, so this path closes the socket at
            // most once.
            if (_closed)
                return;

            // The socket is closed before the base sets the flag, so if its Close throws, _closed
            // stays false.
            _telnetSocket.Close();
            base.Close();
        }
    }
}


namespace Selvotia.Protocols
{
    using Travis.IO;

    /*
     * @title ConnectionParameter
     * @plugin org.selvotia.core
     * @classdef
     *
     * <: public abstract class ConnectionParameter
     * 		...A set of parameters which are used when a connection is requested.
     *
     *
     * <: public static const String DEFAULT_TERMINAL_TYPE
     * 		default value is xterm
     *
     * <: public int InitialWidth
     * 		Initial terminal width (col).
     *
     * <: public int InitialHeight
     * 		Initial terminal height (row).
     *
     * <: public String TerminalType
     * 		a string which is passed to the protocol. e.g. "xterm"
     *
     * <: public DateTime LastUseTime
     * 		Data that might be used when making a list of connection target.
     *
     * <: public String HopServer
     * 		String that represents a host for jump.
     *
     * <: public String FirstCommandOnHop
     * 		String representing the command executed immediately after login. Intended to be used with jump.
	 *
     * <: public String KnownHostHash
     * 		Hash value of the public key of the jump destination host.
     *
     * @details
     * <: This class is rather passive and does not have open/close functions.
     * <:  When a Direct/Socks4/Socks5 connection is made,
     * <:  TCPConnectionParameter (derives from ConnectionParameter) is defined.
     * <: Furthermore, when a SSH connection is made,
     * <:  SSHLoginParameter (derives from TCPConnectionParameter) is defined.
     * <: InitialWidth and InitialHeight are set through SetTerminalSize.
     * */
    public abstract class ConnectionParameter
    {
        public const string DEFAULT_TERMINAL_TYPE = "xterm";
        private int _initialWidth;
        private int _initialHeight;
        private string _terminalType;
        private DateTime _lastUseTime;
        private string _hopServer;
        private string _firstCommandOnHop;
        private string _knownHostHash;

        /// <summary>
        /// TCP subclasses store this string, while EmptyTerminalParameter always returns an empty
        /// string and ignores sets.
        /// </summary>
        public abstract string Destination
        {
            get;
            set;
        }

        public abstract int Port
        {
            get;
            set;
        }

        // ConnectionParameterのクローンを作成する
        public abstract object Clone();

        /*
         * @method ConnectionParameter
         * @doc
         * <: In the default implementation generator, sets default value to InitialWidth, Initial Height, and TerminalType
         * */
        public ConnectionParameter()
        {
            // A new parameter gets xterm at 80x25; LastUseTime stays DateTime.MinValue and the hop
            // fields stay null.
            SetTerminalName(DEFAULT_TERMINAL_TYPE);
            SetTerminalSize(80, 25);
        }

        /// <summary>
        /// Every subclass copy constructor chains here, so a Clone keeps the terminal size, use
        /// time, hop server, first command and host hash.
        /// </summary>
        public ConnectionParameter(ConnectionParameter src)
        {
            this._terminalType = src._terminalType;
            this._initialWidth = src._initialWidth;
            this._initialHeight = src._initialHeight;
            this._lastUseTime = src._lastUseTime;
            this._hopServer = src._hopServer;
            this._firstCommandOnHop = src._firstCommandOnHop;
            this._knownHostHash = src._knownHostHash;
        }

        //---interface properties
        public int InitialWidth
        {
            get
            {
                return this._initialWidth;
            }
        }
        public int InitialHeight
        {
            get
            {
                return this._initialHeight;
            }
        }
        public string TerminalType
        {
            get
            {
                return _terminalType;
            }
        }
        public string HopServer
        {
            get
            {
                return this._hopServer;
            }
            set
            {
                _hopServer = value;
            }
        }

        public string KnownHostHash
        {
            get
            {
                return this._knownHostHash;
            }
            set
            {
                _knownHostHash = value;
            }
        }

        public string FirstCommandOnHop
        {
            get { return _firstCommandOnHop; }
            set { _firstCommandOnHop = value; }
        }

        //---interface methods
        public void SetTerminalSize(int width, int height)
        {
            _initialWidth = width;
            _initialHeight = height;
        }
        public void SetTerminalName(string terminaltype)
        {
            _terminalType = terminaltype;
        }

        public DateTime LastUseTime
        {
            get
            {
                return _lastUseTime;
            }
            set
            {
                _lastUseTime = value;
            }
        }
        /// <summary>
        /// False unless a subclass overrides it.
        /// </summary>
        public virtual bool ShellAssistConfigurable
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the object braces; subclasses add their keys by overriding WriteTo_Content, not
        /// this method.
        /// </summary>
        public void WriteTo(JSONWriter jw)
        {
            jw.beginObject();
            this.WriteTo_Content(jw);
            jw.endObject();
        }

        /// <summary>
        /// Each key is written only when it holds a value: DateTime.MinValue and null or empty
        /// strings are skipped, so a new parameter writes nothing here. Terminal type and size are
        /// never written.
        /// </summary>
        public virtual void WriteTo_Content(JSONWriter jw)
        {
            if (_lastUseTime != DateTime.MinValue)
            {
                // Uses the current culture's date format, and Deserialize reads it back with
                // DateTime.Parse under the current culture.
                jw.key("lastUseTime").value(_lastUseTime.ToString());
            }
            if (!string.IsNullOrEmpty(_hopServer))
            {
                jw.key("hopServer").value(_hopServer);
            }
            // Firstcommandと_knownhosthashが空白の時はJSONに書込まない
            if (!string.IsNullOrEmpty(_firstCommandOnHop))
            {
                jw.key("firstCommandOnHop").value(_firstCommandOnHop);
            }
            if (!string.IsNullOrEmpty(_knownHostHash))
            {
                jw.key("knownHostHash").value(_knownHostHash);
            }
        }



        public static ConnectionParameter Deserialize(JSONObject jo)
        {
            string type = jo.optString("destination");
            ConnectionParameter ret;
            // Serial is chosen only for a four-character name such as "COM3"; "COM10" has five
            // characters, so it falls through to the SSH or telnet branch.
            if (type.Length == 4 && type.StartsWith("COM"))
            { //serial ttyNumber
                ret = new SerialConnectionParam(jo);
            }
            else if (jo.has("account"))
            { //SSH
                SSHLoginParameter ssh = new SSHLoginParameter();
                ret = ssh;
                // Falls back to Password authentication when authType does not parse.
                ssh.AuthenticationType = ParseUtil.ParseEnum(jo.optString("authType"), Granados.AuthenticationType.Password);
                ssh.Account = jo.getString("account");
                ssh.IdentityFileName = jo.optString("identityFile");
                // Falls back to DefaultPort, matching TCPConnectionParameter.WriteTo_Content,
                // which leaves out the default port.
                ssh.Port = jo.optInt("port", ssh.DefaultPort);
                // FirstCommandOnhopも参照
                ssh.FirstCommandOnHop = jo.optString("firstCommandOnHop");
            }
            else
            { //Telnet
                TelnetLoginParameter telnet = new TelnetLoginParameter();
                ret = telnet;
                telnet.Port = jo.optInt("port", telnet.DefaultPort);
            }
            // Set for every branch, including the serial one after its JSON constructor has run.
            ret.Destination = type;

            string s = jo.optString("lastUseTime");
            // Missing or empty becomes DateTime.MinValue, the same value WriteTo_Content treats as
            // unset.
            ret.LastUseTime = (!string.IsNullOrEmpty(s)) ? DateTime.Parse(s) : DateTime.MinValue;
            // The hop server and known-host hash are read for every type.
            ret.HopServer = jo.optString("hopServer");
            ret.KnownHostHash = jo.optString("knownHostHash");
            return ret;
        }
    }

    /*
     * @title TCPConnectionParameter
     * @plugin org.selvotia.core
     * @classdef
     *
     * <: public abstract class TCPConnectionParameter : ConnectionParameter
     * 		...A set of parameters which are used when a TCP connection is requested.
     *
     *
     * <: public String Destination
     * 		Destination name, could be string form or IP address.
     *
     * <: public int Port
     * 		TCP port.
     *
     * */
    public abstract class TCPConnectionParameter : ConnectionParameter
    {
        private string _destination;
        private int _port;

        /// <summary>
        /// Destination starts empty and the port starts at 0 until a subclass or a setter changes
        /// it.
        /// </summary>
        public TCPConnectionParameter()
        {
            _destination = string.Empty;
        }
        /// <summary>
        /// The base constructor still runs, so the defaults of xterm at 80x25 apply here as well.
        /// </summary>
        public TCPConnectionParameter(string destination, int port)
        {
            this._destination = destination;
            this._port = port;
        }
        public TCPConnectionParameter(TCPConnectionParameter src)
            : base(src)
        {
            this._destination = src._destination;
            this._port = src._port;
        }

        //---interface properties
        public override string Destination
        {
            get
            {
                return _destination;
            }
            set
            {
                _destination = value;
            }
        }
        public override int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public abstract int DefaultPort { get; }

        /// <summary>
        /// Writes the base keys, then always the destination, and the port only when it differs
        /// from DefaultPort. A telnet target on 23 has no "port" key; one on 2323 writes "port":
        /// 2323.
        /// </summary>
        public override void WriteTo_Content(JSONWriter jw)
        {
            base.WriteTo_Content(jw);

            jw.key("destination").value(_destination);
            if (_port != this.DefaultPort)
            {
                jw.key("port").value(_port);
            }
        }

    }

    /*
     * @title TelnetLoginParameter
     * @plugin org.selvotia.core
     * @classdef
     *
     * <: public class TelnetLoginParameter : TCPConnectionParameter
     * 		...A set of parameters which are used when a Telnet connection is requested.
     *
     * */
    public class TelnetLoginParameter : TCPConnectionParameter
    {
        public TelnetLoginParameter()
        {
            // Set through the property after the base constructors have run, so a new telnet
            // target always starts on port 23.
            this.Port = 23;
        }
        /// <summary>
        /// Stores the port as given, even when it is not 23.
        /// </summary>
        public TelnetLoginParameter(string dest, int port)
            : base(dest, port)
        {
        }

        public TelnetLoginParameter(TelnetLoginParameter src)
            : base(src)
        {
        }
        public override int DefaultPort
        {
            get { return 23; }
        }

        public override Object Clone()
        {
            return new TelnetLoginParameter(this);
        }
    }

    /// <summary>
    /// Adds a subsystem name to the SSH login settings. WriteTo_Content is not overridden here, so
    /// the name is not written to JSON.
    /// </summary>
    public class SSHSubsystemParameter : SSHLoginParameter
    {
        private string _subsystemName;
        public SSHSubsystemParameter()
        {
            this._subsystemName = string.Empty;
        }
        public SSHSubsystemParameter(SSHSubsystemParameter src)
            : base(src)
        {
            this._subsystemName = src._subsystemName;
        }

        public string SubsystemName
        {
            get
            {
                return _subsystemName;
            }
            set
            {
                _subsystemName = value;
            }
        }

        /// <summary>
        /// Overridden so that a clone keeps the runtime type and the subsystem name; the
        /// SSHLoginParameter copy constructor copies the rest.
        /// </summary>
        public override Object Clone()
        {
            return new SSHSubsystemParameter(this);
        }
    }

    /*
     * @title EmptyTerminalParameter
     * @plugin org.selvotia.core
     * @classdef
     *
     * <: public class EmptyTeminalParameter : ConnectionParameter
     * 		...Empty parameter
     *
     * */
    internal class EmptyTerminalParameter : ConnectionParameter
    {
        /// <summary>
        /// Takes the base defaults and has no destination or port of its own.
        /// </summary>
        public EmptyTerminalParameter()
            : base()
        {
        }
        /// <summary>
        /// Builds a new default instance instead of copying, so use time, hop settings and terminal
        /// size set on this one are not carried over.
        /// </summary>
        public override object Clone()
        {
            return new EmptyTerminalParameter();
        }

        /// <summary>
        /// Fixed values whose setters ignore what is assigned, so Deserialize-style assignments
        /// have no effect.
        /// </summary>
        public override string Destination { get { return string.Empty; } set { } }
        public override int Port { get { return 0; } set { } }

        /// <summary>
        /// Writes nothing, so WriteTo produces an empty object, and the base fields are left out
        /// too.
        /// </summary>
        public override void WriteTo_Content(JSONWriter jw)
        {
        }
    }
}
