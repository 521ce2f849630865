/*
 * Telnet option negotiation (RFC 854/855). The negotiator answers each DO/DONT/WILL/WONT of the
 * server with the bytes to send back: this side offers the terminal type (RFC 1091) and the window
 * size (RFC 1073), lets the server echo (RFC 857) and suppress go-ahead (RFC 858), and refuses every
 * other option. A request for a state that is already in force gets no answer, so no loop starts.
 */
using System;
using System.IO;
using System.Text;

namespace Selvotia.Protocols
{
    internal class TelnetNegotiator
    {
        public const byte IAC = 255;
        public const byte DONT = 254;
        public const byte DO = 253;
        public const byte WONT = 252;
        public const byte WILL = 251;
        public const byte SB = 250;
        public const byte AYT = 246;
        public const byte BRK = 243;
        public const byte NOP = 241;
        public const byte SE = 240;

        private const byte TTYPE_IS = 0;
        private const byte TTYPE_SEND = 1;

        private string _terminalType;
        private int _width;
        private int _height;
        // options this side performs (WILL sent) and options the server performs (DO sent)
        private bool[] _local;
        private bool[] _remote;

        public TelnetNegotiator(string terminalType, int width, int height)
        {
            this._terminalType = string.IsNullOrEmpty(terminalType) ? ConnectionParameter.DEFAULT_TERMINAL_TYPE : terminalType;
            this._width = width;
            this._height = height;
            this._local = new bool[256];
            this._remote = new bool[256];
        }

        /// <summary>
        /// Returns the answer to IAC command option, or null when none is due.
        /// </summary>
        public byte[] ProcessOption(byte command, byte option)
        {
            TelnetOption opt = (TelnetOption)option;
            switch (command)
            {
                case DO:
                    if (opt != TelnetOption.TerminalType && opt != TelnetOption.NAWS && opt != TelnetOption.SuppressGoAhead)
                        return Command(WONT, option);
                    if (_local[option])
                        return null;
                    _local[option] = true;
                    if (opt == TelnetOption.NAWS)
                        return Concat(Command(WILL, option), WindowSizeData());
                    return Command(WILL, option);
                case DONT:
                    if (!_local[option])
                        return null;
                    _local[option] = false;
                    return Command(WONT, option);
                case WILL:
                    if (opt != TelnetOption.LocalEcho && opt != TelnetOption.SuppressGoAhead)
                        return Command(DONT, option);
                    if (_remote[option])
                        return null;
                    _remote[option] = true;
                    return Command(DO, option);
                case WONT:
                    if (!_remote[option])
                        return null;
                    _remote[option] = false;
                    return Command(DONT, option);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the bytes between IAC SB and IAC SE (IAC IAC already undone) and returns the answer,
        /// or null. Only TERMINAL-TYPE SEND is answered, and only after this side has agreed to it.
        /// </summary>
        public byte[] ProcessSubnegotiation(byte[] data, int length)
        {
            if (length >= 2 && data[0] == (byte)TelnetOption.TerminalType && data[1] == TTYPE_SEND && _local[(int)TelnetOption.TerminalType])
            {
                MemoryStream s = new MemoryStream();
                s.WriteByte(IAC);
                s.WriteByte(SB);
                s.WriteByte((byte)TelnetOption.TerminalType);
                s.WriteByte(TTYPE_IS);
                byte[] name = Encoding.ASCII.GetBytes(_terminalType);
                s.Write(name, 0, name.Length);
                s.WriteByte(IAC);
                s.WriteByte(SE);
                return s.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Keeps the new size and returns the NAWS subnegotiation to send, or null when the server has
        /// not asked for the window size.
        /// </summary>
        public byte[] Resize(int width, int height)
        {
            _width = width;
            _height = height;
            return _local[(int)TelnetOption.NAWS] ? WindowSizeData() : null;
        }

        private byte[] WindowSizeData()
        {
            MemoryStream s = new MemoryStream();
            s.WriteByte(IAC);
            s.WriteByte(SB);
            s.WriteByte((byte)TelnetOption.NAWS);
            foreach (int v in new int[] { _width >> 8, _width, _height >> 8, _height })
            {
                byte b = (byte)v;
                s.WriteByte(b);
                if (b == IAC)
                    s.WriteByte(IAC);
            }
            s.WriteByte(IAC);
            s.WriteByte(SE);
            return s.ToArray();
        }

        private static byte[] Command(byte command, byte option)
        {
            return new byte[] { IAC, command, option };
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
            return r;
        }
    }
}
