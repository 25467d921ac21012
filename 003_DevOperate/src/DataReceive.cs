using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Diagnostics;

namespace DevOperate
{
    /// <summary>
    /// All members are static, so one set of buffers, flags and events is shared by every device
    /// connection in the process. Handlers run on whichever thread raises the event, so Windows
    /// Forms subscribers must marshal to the UI thread before touching controls.
    /// </summary>
    public class DataReceive
    {
        #region 本地定义的委托/事件/feedback静态量
        /// <summary>
        /// A static event holds a reference to every subscriber until it unsubscribes. A form that
        /// subscribes and is closed without unsubscribing stays in memory and keeps receiving
        /// calls.
        /// </summary>
        public static event Action<string> ReadSignalPresenceEvent;
        public static event Action<string, ProCameraStatusRead> ReadCameraStatusEvent;
        public static event Action<string, ProCameraFunctionSet> ReadCameraSetEvent;
        public static event Action<string, ProCamTrackCommParamSet> ReadCamTrackCommParamSetEvent;
        public static event Action<string, ProAMPImpedance> ReadImpedanceEvent;
        public static event Action ReadClipBypassList;
        public static event Action ReadSens;
        public static event Action<string> ALLimitResetEvent;

        /// <summary>
        /// The string key identifies the device the data came from, so one handler can serve all
        /// devices and route by key.
        /// </summary>
        public delegate void RecEvents(string Key);
        public static event RecEvents OnLineState;
        public static event RecEvents ModAddrEvents;

        public delegate void NewEvents(DevList dev);
        public static event NewEvents AddDeviceEvents;
        public static event NewEvents InitiEvents;

        /// <summary>
        /// Acknowledgement events pass the device key together with the ack details, so screens can
        /// match a reply to the device that sent it.
        /// </summary>
        public delegate void AckEvents(string Key, AckArgs e);
        public static event AckEvents ReadWorkModeEvents;
        public static event AckEvents ReadGGainEvents;
        public static event AckEvents RecAckEvents;
        public static event AckEvents ReadPowerEvents;
        public static event AckEvents ReadCurrentEvents;
        public static event AckEvents ReadVoltageEvents;
        public static event AckEvents ReadPowerLimitEvents;
        public static event AckEvents ReadCurrentLimitEvents;
        public static event AckEvents ReadVoltageLimitEvents;
        public static event AckEvents ReadMainsEvents;
        public static event AckEvents ReadAMPFaultStaEvents;
        public static event AckEvents ReadStByActEvents;

        public delegate void FirGetEvents(BaseMode mode);
        public static event FirGetEvents FirGetEvent;
        public delegate void FirGetDataEvents(FIRDataSet fir);
        public static event FirGetDataEvents FirGetDataEvent;
        public delegate void ReadChannelGainEvents(ProAmpChannelGain channelGain);
        public static event ReadChannelGainEvents ReadChannelGain;
        public static event AckEvents ReadAMPMagnification;
        public static event AckEvents PresentDeleteEvent;

        /// <summary>
        /// The mask travels with the VU reading so the receiver can tell which parts of the reading
        /// apply.
        /// </summary>
        public delegate void VuEvents(string key, ProDspVu Vu, int mask);
        public static event VuEvents DspVuEvents;
        public delegate void TemperatureEvent(string key, ProTemperature temper);
        public static event TemperatureEvent RefreshTemperatureEvent;

        public delegate void ReadNameEvents(string key, string name);
        public static event ReadNameEvents ReadNameEvent;
        public delegate void ReadFactoryNameEvents(string key, uint num);
        public static event ReadFactoryNameEvents ReadFactoryNameEvent;
        public delegate void ReadPasswordEvents(string key, string pwd);
        public static event ReadPasswordEvents ReadPasswordEvent;
        public static event RecEvents PresetValidGet;

        #endregion

        /// <summary>
        /// These are plain static fields shared by every thread that reads or writes them.
        /// </summary>
        public static bool LogOperation = false;
        public static bool isTesting = false;
        public static bool isAppRunning = true;

        public static bool async = false;
        public static bool isRecAck = false;

        public static void MReceiveData(string key, byte[] frame) { }

        #region 设备通讯对象方法
        public delegate void ReadCamTrackCommParamFunc(ProCamTrackCommParamSet campTrCom);
        #region 变量
        public static event ReadCamTrackCommParamFunc ReadCamTrackCommParam;

        public delegate void ReadJointTestParamFunc(ProJointTestParmaStatusRead m_JtGet);
        public static event ReadJointTestParamFunc ReadJointTestParam;

        public delegate void ReadCameraTrackMicFunc(ProCameraTrackMic Mic);
        public static event ReadCameraTrackMicFunc ReadCameraTrackMic;

        public delegate void ReadRemoteCtrlFunc(ProRemoteControlMic re);
        
        public static event ReadRemoteCtrlFunc ReadRemoteCtrl;

      
        public delegate void PresetLockEvents(string key, DeviceWork dw);
        public static event PresetLockEvents LockEvents;

        public delegate void DeviceLockGetStatusEvents(string key, LockStatus lckatus);
        public static event DeviceLockGetStatusEvents DeviceLockGetStatus;

        public delegate void DeviceLockSetEvents(string key, LockSetMode dw);
        public static event DeviceLockSetEvents DeviceLockSetAckEvents;

        public delegate void DeviceUnLockAckEvents(string key, string str);
        public static event DeviceUnLockAckEvents DeviceUnLockAck;

        #endregion
        #region 补充方法
        /// <summary>
        /// mdindex is passed by ref, so the caller's index can be changed by this call.
        /// </summary>
        public static int GetBaseMode(BaseMode bas, ref ushort mdindex, byte[] frame)
        {
            return 0;
        }

        private static void RestoreFIRData(FIRDataSet obj, byte[] frame, int offset)
        {
        }

        /// <summary>
        /// T is unconstrained, so any object type, reference or value, can be passed in.
        /// </summary>
        public static void RestoreObject<T>(T obj, byte[] frame, int offset)
        {
        }

        private static void RestoreObject0<T>(T obj, byte[] frame, int offset) { }

        private static void RestoreArrayByte(ArrayByte arByte, byte[] frame, int m_offset) { }

        private static void RestoreArrayFloat(ArrayFloat arFloat, byte[] frame, int m_offset) { }

        private static void RestoreSignal(ProSignal_Presence signal, byte[] frame, int m_offset) { }

        private static void RestoreDspVu(ProDspVu Vu, byte[] frame, int m_offset) { }

        private static void RestorePreset(DevMess dm, byte[] frame, int m_offset) { }

        private static void RestorePreset25Q64(DevMess dm, byte[] frame, int m_offset) { }

        private static void RestorePassword(ProPassword pwd, byte[] frame, int m_offset) { }

       
        private static void JudgeBits(uint flagbit, DevMess dm) { }

        private static void RestorePresetName(ProPresetSave r_presetNameGet, byte[] frame, int m_offset) { }

        private static void RestoreAudio(string key, ushort mdindex, byte[] frame, int offset) { }

        private static void RestoreInputPower(ProPhantomPower power, byte[] frame, int m_offset) { }

        private static void RestoreFeedBackLevel(ProFeedBackLevel feedback, byte[] frame, int m_offset) { }

        private static void RestoreFeedBack(ProFeedBack feedback, byte[] frame, int m_offset) { }

        private static void RestoreSwitch(ProSwitch Switch, byte[] frame, int m_offset) { }

        private static void RestoreGPIO(ProGPIO GPIO, byte[] frame, int m_offset) { }

        private static void RestoreAMP_V_I_P<T>(List<T> obj, byte[] frame, int offset) { }

        #endregion
        #endregion

        #region Input数据缓冲及处理
        /// <summary>
        /// Holds one blocking queue per device key. ConcurrentDictionary lets receive threads add a
        /// new device's queue while other threads read existing ones. BlockingCollection lets a
        /// consumer wait in Take until a frame arrives for that device.
        /// </summary>
        public static ConcurrentDictionary<string, System.Collections.Concurrent.BlockingCollection<byte[]>> dictReceiveBuffer = 
            new ConcurrentDictionary<string, System.Collections.Concurrent.BlockingCollection<byte[]>>();
        /// <summary>
        /// Checks only the first buffSize bytes of checkBuffer.
        /// </summary>
        public static int CheckReceiveBuffer(byte[] checkBuffer, int buffSize)
        {
            return 0;
        }

        /// <summary>
        /// 每个数据帧出口检测
        /// </summary>
        public static bool isPassReceive(byte[] frame, int headIndex)
        {
            return true;
        }

        public static void ProcessData(string key){}


        /// <summary>
        /// cache and cacheLength carry bytes left over from earlier reads, so a frame split across
        /// two reads can be joined before it is unpacked.
        /// </summary>
        private static int UnpackTheBuffer(string key, byte[] buffer, byte[] cache, int cacheLength)
        {
            return 0;
        }

        //处理粘包数据
        private static void ProcessCacheData(string key, byte[] buffer) { }
        #endregion

        #region 收到ACK 判断唯一状态  向界面发送ACK
        public static void RecAck(string key) { }

        /// <summary>
        /// This counter is shared by all devices, not kept per key.
        /// </summary>
        private static int RecAckTimes = 0;

        /// <summary>
        /// The ack is checked against both the sender's ip and the device key, together with the
        /// raw frame.
        /// </summary>
        private static void checkAck(Ack ack, string ip, string key, byte[] frame) { }
        #endregion
    }
}
