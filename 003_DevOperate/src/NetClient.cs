/*
 * Holds the per-device state of one TCP link: where to connect, the TcpClient with its binary
 * reader and writer, and the counters and flags for timing out and tracking replies. The members
 * are public and are set by callers. The constructor only allocates the receive buffer, and
 * DisConnect releases the reader, the writer and the client.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Collections.Concurrent;
using AppControl;
using SuperSocket.ClientEngine;
using System.IO;
using System.Runtime.CompilerServices;
namespace DevOperate
{
    public class NetClient
    {
        /// <summary>
        /// Receive buffer, allocated once in the constructor with 65536 + 128 = 65664 bytes and
        /// never resized here.
        /// </summary>
        public byte[] buffer;
        /// <summary>
        /// The constructor does not allocate this, so it stays null until a caller assigns it.
        /// </summary>
        public byte[] ByteList;
        public string DevKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public string Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public int Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public string DevUnit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// The TCP connection. DisConnect closes it last, after the reader and the writer.
        /// </summary>
        public TcpClient NetWork
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public DataFrame LastData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public int TimeOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public int TimeCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public int UnRecCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public bool RecSucc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsBusyRec
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public DateTime SendTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public BinaryReader ByReader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public BinaryWriter ByWriter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// Closes the reader, then the writer, then the TCP client. The null-conditional calls skip
        /// any of the three that was never assigned, so calling this on a client that never
        /// connected does nothing. The properties keep their references after closing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisConnect()
        {
            ByReader?.Close();
            ByWriter?.Close();
            NetWork?.Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetClient()
        {
            buffer = new byte[65536 + 128];
        }
    }
}
