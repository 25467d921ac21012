/*
 * Wraps a SuperSocket client session for one device endpoint and turns its asynchronous callbacks
 * into blocking calls. Connect waits up to 5 seconds on conResetEvent, which OnConnected or
 * OnError releases. Send clears the shared SrmInfo.LoadPort_ContinueFlag, sends, then polls that
 * flag in WaitForContinue until OnDataReceived sets it on the socket's callback thread or about 10
 * seconds pass. Each reply is copied and handed to DataReceive.MReceiveData under this session's
 * GUID. passReceive is false only while a reply is pending. Log lines go to the SRM log, and also
 * to the load-port log when LOAD_PORT_USE is "Y".
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace DevOperate
{
    public partial class AsyncTcpSession : SuperSocket.ClientEngine.AsyncTcpSession
    {
        /// <summary>
        /// Raised by OnConnected with this session as the argument, after the connect wait has been
        /// released.
        /// </summary>
        public event nConnected NConnected;

        private string _ip;
        /// <summary>
        /// Key under which received frames are passed to DataReceive, and the suffix of the
        /// idle-status message.
        /// </summary>
        private string _guid;
        private int PortNo;
        /// <summary>
        /// Number of 200 ms polls in the current wait; it is reset at the start and on expiry, and
        /// it is also written to the OnDataReceived log.
        /// </summary>
        private int timeout = 0;
        /// <summary>
        /// Starts true and is set false by OnConnected; OnClosed and OnError leave it unchanged.
        /// </summary>
        private bool _isStop = true;
        private AutoResetEvent conResetEvent;
        private AutoResetEvent recResetEvent;

        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public bool IsStop
        {
            get { return _isStop; }
            set { _isStop = value; }
        }
        /// <summary>
        /// True when no reply is pending; Send sets it false, and a reply, a timeout, a close or an
        /// error sets it back to true.
        /// </summary>
        public bool passReceive { get; set; } = true;

        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// The IP string is stored as given and is parsed only in Connect.
        /// </summary>
        public AsyncTcpSession(string ip, int portNo) : base()
        {
            PortNo = portNo;
            _ip = ip;
            conResetEvent = new AutoResetEvent(false);
        }

        public void Connect()
        {
            // IPAddress.Parse throws FormatException for an IP string that is not a valid address.
            this.Connect(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(IP), PortNo));
            // OnConnected or OnError ends the wait, so IsConnected tells the result.
            conResetEvent.WaitOne(5000);
        }

        /// <summary>
        /// Blocks the caller until a reply arrives or about 10 seconds pass.
        /// </summary>
        public void Send(byte[] data)
        {
            // Cleared before each send, so every send waits for its own reply.
            SrmInfo.LoadPort_ContinueFlag = false;
            this.TrySend(new ArraySegment<byte>(data, 0, data.Length));
            passReceive = false;
            // On timeout both flags go back to true, so no reply stays pending; on success they
            // keep the values that OnDataReceived set.
            if (!WaitForContinue())
            {
                passReceive = true;
                SrmInfo.LoadPort_ContinueFlag = true;
                return;
            };
        }

        /// <summary>
        /// Returns true as soon as the flag is seen set, with no sleep if it was already set on
        /// entry, or false after 50 polls of 200 ms each (50 × 200 = 10,000 ms plus logging time).
        /// On expiry it also sets SrmInfo.CreateTaskFlag.
        /// </summary>
        private bool WaitForContinue()
        {
            timeout = 0;
            while (!SrmInfo.LoadPort_ContinueFlag)
            {
                if (OperaterServerInfo.LOAD_PORT_USE == "Y")
                {
                    LoadPortFormat.LP_Contin_Logger(string.Format(@"---------------WaitContinue 1.1 for CreateTask:SrmInfo.LoadPort_ContinueFlag={0},SrmInfo.Check_Flag={1},timeout={2}-----------------",
                                                        SrmInfo.LoadPort_ContinueFlag,
                                                        SrmInfo.CheckFlag,
                                                        timeout
                                                        ));
                }
                Thread.Sleep(200);
                timeout = timeout + 1;
                if (timeout >= 50)
                {
                    timeout = 0;
                    // Send sets the flag back to true right after this method returns false.
                    SrmInfo.LoadPort_ContinueFlag = false;
                    if (OperaterServerInfo.LOAD_PORT_USE == "Y")
                    {
                        LoadPortFormat.LP_Contin_Logger(string.Format(@"---------------WaitContinue 2.1 for CreateTask:SrmInfo.LoadPort_ContinueFlag={0},SrmInfo.Check_Flag={1},timeout={2}-----------------",
                                            SrmInfo.LoadPort_ContinueFlag,
                                            SrmInfo.CheckFlag,
                                            timeout
                                            ));
                    }
                    SrmInfo.CreateTaskFlag = true;
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnConnected()
        {
            // Cleared before base.OnConnected and before the waiting Connect is released, so
            // IsStop already reads false when Connect returns.
            IsStop = false;
            base.OnConnected();
            conResetEvent.Set();
            NConnected?.Invoke(this);

            if (OperaterServerInfo.LOAD_PORT_USE == "Y")
            {
                LoadPortFormat.LP_Logger("***************(OnConnected):Connected Brfore IP = " + _ip + "_PortNumber = " + PortNo + " ***************");
            }
            SrmFormat.SRM_Logger("***************(OnConnected):Connected Brfore IP = " + _ip + "_PortNumber = " + PortNo + " ***************");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosed()
        {
            GC.Collect();

            base.OnClosed();
            // Ends any pending wait state, so passReceive cannot stay false after the link drops.
            passReceive = true;
            if (OperaterServerInfo.LOAD_PORT_USE == "Y")
            {
                LoadPortFormat.LP_Logger("***************(OnConnectClosed):Connected  Remote Has Disconnected From Local_IP=" + _ip + "_Local_PortNumber=" + PortNo + " ***************");
            }

            SrmFormat.SRM_Logger("***************(OnConnectClosed):Connected  Remote Has Disconnected From Local_IP=" + _ip + "_Local_PortNumber=" + PortNo + " ***************");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnError(Exception e)
        {
            string msg = "***************(OnConnectError):Local_IP=" + _ip + "_Local_PortNumber=" + PortNo + "_" + e.Message + " ***************";

            passReceive = true;
            base.OnError(e);
            // Releases Connect early when the connection fails, so it does not wait the full 5
            // seconds.
            conResetEvent.Set();
            if (OperaterServerInfo.LOAD_PORT_USE == "Y")
            {
                LoadPortFormat.LP_Logger(msg);
            }

            SrmFormat.SRM_Logger(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDataReceived(byte[] data, int offset, int length)
        {
            // Setting this shared flag is what releases the polling loop in WaitForContinue on the
            // sending thread.
            // The bytes go to DataReceive under this session's key before the waiting sender is released.
            byte[] frame = new byte[length];
            // Copies only the received range, so the consumer gets an array that is independent of
            // the session's receive buffer.
            System.Buffer.BlockCopy(data, offset, frame, 0, length);
            DataReceive.MReceiveData(GUID, frame);
            SrmInfo.LoadPort_ContinueFlag = true;
            // ASCII decoding turns any byte above 127 into '?', so the logged text can differ from
            // the raw frame.
            string Analysis_MachineString = ASCIIEncoding.ASCII.GetString(data, offset, length);
            // replyFormat holds the reply text only while it is being logged and is emptied right
            // after.
            SrmInfo.replyFormat = Analysis_MachineString;
            LoadPortFormat.LP_Logger("get reply = " + Analysis_MachineString);
            SrmInfo.replyFormat = "";

            passReceive = true;
            if (OperaterServerInfo.LOAD_PORT_USE == "Y")
            {
                LoadPortFormat.LP_Logger("***************(OnDataReceived):properTimeout=" + timeout + "_" + Analysis_MachineString + " ***************");
            }
            SrmFormat.SRM_Logger("***************(OnDataReceived):properTimeout=" + timeout + "_" + Analysis_MachineString + " ***************");
        }

        /// <summary>
        /// Sends the idle-status message with GUID appended, in UTF-8, which carries its Chinese
        /// text; it calls the base Send directly, so it does not wait for a reply.
        /// </summary>
        public void Send()
        {
            // If GUID is null, string concatenation treats it as empty, and the message is sent
            // without a suffix.
            byte[] buffer = Encoding.UTF8.GetBytes("ASIMC_SMTealim为閒置状态" + GUID);
            Send(buffer, 0, buffer.Length);
        }
    }
}
