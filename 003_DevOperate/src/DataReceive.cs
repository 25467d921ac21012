/*
 * Turns raw bytes received from devices into decoded frames and raises events for the screens to
 * react to. MReceiveData joins each read with the key's leftover bytes in dictCache.
 * UnpackTheBuffer cuts out frames that start with 55 AA and pass their check byte, and
 * ProcessCacheData adds them to the key's BlockingCollection in dictReceiveBuffer. ProcessData
 * consumes that queue: ProcessFrame parses each frame, also queues it in TcpOpr.DevFrameList, and
 * switches on its function code to decode the data with the reflection reader RestoreObject and
 * raise the matching static or Inst event. Acks go through checkAck, which flags receipt and
 * reports the device's error code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DevOperate
{
    public partial class DataReceive
    {
        #region 本地定义的委托/事件/feedback静态量
        public static event Action<string> ReadSignalPresenceEvent;
        public static event Action<string, ProCameraStatusRead> ReadCameraStatusEvent;
        public static event Action<string, ProCameraFunctionSet> ReadCameraSetEvent;
        public static event Action<string, ProCamTrackCommParamSet> ReadCamTrackCommParamSetEvent;
        /// <summary>
        /// ProcessFrame raises this with the channel string from NpaStatus.Channel and the measured
        /// load decoded from the frame.
        /// </summary>
        public static event Action<string, ProAMPImpedance> ReadImpedanceEvent;
        public static event Action ReadClipBypassList;
        public static event Action ReadSens;
        public static event Action<string> ALLimitResetEvent;

        public delegate void RecEvents(string Key);
        public static event RecEvents OnLineState;
        public static event RecEvents ModAddrEvents;

        public delegate void NewEvents(DevList dev);
        public static event NewEvents AddDeviceEvents;
        public static event NewEvents InitiEvents;

        /// <summary>
        /// For read answers ProcessFrame always passes 0 as err; for acks checkAck passes the Err
        /// field of the decoded Ack.
        /// </summary>
        public delegate void AckEvents(string Key, uint err);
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

        /// <summary>
        /// The receive side as an object (the screens subscribe to its FIR and unlock events through Inst).
        /// </summary>
        public static DataReceive Inst { get; } = new DataReceive();
        /// <summary>The last error a device acknowledged (function and result), or null.</summary>
        public string Err;
        /// <summary>The device selected now.</summary>
        public string Guid { get { return CSysMess.CurGUID; } }

        /// <summary>A FIR chunk of a channel arrived; chunk is Order.FINISHED_CHK when the device has sent the last one.</summary>
        public delegate void FirGetEvents(DevRelatedInfo related, FIRParam param, int chunk);
        public event FirGetEvents FirGetEvent;
        public delegate void FirGetDataEvents(DevRelatedInfo related, FIRDataSet fir);
        /// <summary>
        /// Raised once per FIR data frame, with the channel, index and floats that RestoreFIRData
        /// read from it.
        /// </summary>
        public event FirGetDataEvents FirGetDataEvent;
        public delegate void UnLockAckEvent(string key, DevOperate.MessageClass.DeviceLock_UnlockAck ack);
        public event UnLockAckEvent UnLockAckEvents;
        public delegate void ReadChannelGainEvents(ProAmpChannelGain channelGain);
        public static event ReadChannelGainEvents ReadChannelGain;
        public static event AckEvents ReadAMPMagnification;
        public static event AckEvents PresentDeleteEvent;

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

        public static bool LogOperation = false;
        public static bool isTesting = false;
        public static bool isAppRunning = true;

        public static bool async = false;
        /// <summary>
        /// Set to true by RecAck for each decoded ack.
        /// </summary>
        public static bool isRecAck = false;

        /// <summary>
        /// Bytes received from the device under key; complete frames that pass their check go on to ProcessData.
        /// </summary>
        public static void MReceiveData(string key, byte[] frame)
        {
            // One lock guards dictCache for all keys, so reads from different devices are unpacked
            // one at a time, and reading the cache cannot interleave with UnpackTheBuffer
            // rewriting it.
            lock (dictCache)
            {
                // A key with no leftover bytes yet starts from an empty cache; UnpackTheBuffer
                // writes the new leftover back itself.
                byte[] cache = dictCache.TryGetValue(key, out byte[] c) ? c : new byte[0];
                UnpackTheBuffer(key, frame, cache, cache.Length);
            }
        }

        #region 设备通讯对象方法
        public delegate void ReadCamTrackCommParamFunc(ProCamTrackCommParamSet campTrCom);
        #region 变量
        public static event ReadCamTrackCommParamFunc ReadCamTrackCommParam;

        public delegate void ReadJointTestParamFunc(ProJointTestParmaStatusRead m_JtGet);
        public static event ReadJointTestParamFunc ReadJointTestParam;

        public delegate void ReadCameraTrackMicFunc(ProCameraTrackMic Mic);
        public static event ReadCameraTrackMicFunc ReadCameraTrackMic;

        public delegate void ReadRemoteCtrlFunc(string key, ProRemoteCtrl re);
        
        public static event ReadRemoteCtrlFunc ReadRemoteCtrl;

      
        public delegate void PresetLockEvents(string key, DeviceWork dw);
        public static event PresetLockEvents LockEvents;

        public delegate void DeviceLockGetStatusEvents(string key, ProDeviceLockStatus status);
        /// <summary>
        /// Raised after the lock state has been written into the device's model by SetLocked.
        /// </summary>
        public static event DeviceLockGetStatusEvents DeviceLockGetStatus;

        /// <summary>Answer to a lock: result 0 = locked.</summary>
        public delegate void DeviceLockSetEvents(string key, byte result);
        public static event DeviceLockSetEvents DeviceLockSetAckEvents;

        public delegate void DeviceUnLockAckEvents(string key, string str);
        public static event DeviceUnLockAckEvents DeviceUnLockAck;

        #endregion
        #region 补充方法
        /// <summary>
        /// Fills the address and module index from the frame's head and returns
        /// DataFrame.HeadLength, the offset where the data begins.
        /// </summary>
        public static int GetBaseMode(BaseMode bas, ref ushort mdindex, byte[] frame)
        {
            DataFrame f = DataFrame.Parse(frame, 0);
            bas.LocalAddr = f.Addr;
            mdindex = f.MdIndex;
            return DataFrame.HeadLength;
        }

        /// <summary>
        /// Layout: u16 channel, u16 index, then floats up to the check byte; RestoreArrayFloat
        /// sizes the float array from what the frame holds.
        /// </summary>
        private static void RestoreFIRData(FIRDataSet obj, byte[] frame, int offset)
        {
            obj.Channel = BitConverter.ToUInt16(frame, offset);
            obj.Index = BitConverter.ToUInt16(frame, offset + 2);
            ArrayFloat data = new ArrayFloat();
            RestoreArrayFloat(data, frame, offset + 4);
            obj.Data = data.Data;
        }

        /// <summary>Keeps the device's lock state in its model when an answer says it changed.</summary>
        private static void SetLocked(string key, bool locked, bool done)
        {
            // Unknown keys and answers that did not succeed leave the model untouched.
            if (done && key != null && CSysMess.GuidAndMess.TryGetValue(key, out DevMess dm)) dm.i_activelock = locked;
        }

        /// <summary>
        /// Callers that do not need the end offset use this wrapper; RestoreAMP_V_I_P calls
        /// RestoreObject0 directly so it can chain blocks.
        /// </summary>
        public static void RestoreObject<T>(T obj, byte[] frame, int offset)
        {
            RestoreObject0(obj, frame, offset);
        }

        /// <summary>
        /// Fills the public fields of obj in declaration order (arrays keep their length) and returns the offset after them.
        /// </summary>
        private static int RestoreObject0<T>(T obj, byte[] frame, int offset)
        {
            // Fields come in the order DataFrame.BlockFields gives and are read back to back, with
            // no gaps between them.
            foreach (FieldInfo fi in DataFrame.BlockFields(obj.GetType()))
            {
                if (fi.FieldType.IsArray)
                {
                    // Arrays are not resized: their length comes from the instance, so each array
                    // field must be allocated at the size the frame carries before the call.
                    // Example: a byte[8] field then a ushort reads 8 bytes then 2, and the
                    // returned offset is offset + 10.
                    Array arr = (Array)fi.GetValue(obj);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(ReadValue(fi.FieldType.GetElementType(), frame, ref offset), i);
                }
                else fi.SetValue(obj, ReadValue(fi.FieldType, frame, ref offset));
            }
            return offset;
        }

        private static object ReadValue(Type t, byte[] frame, ref int offset)
        {
            Type u = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
            object v;
            // Width per type: byte, sbyte and bool take 1 byte, short and ushort 2, every other
            // supported type 4; an enum uses the width of its underlying type.
            int size = u == typeof(byte) || u == typeof(sbyte) || u == typeof(bool) ? 1 : u == typeof(short) || u == typeof(ushort) ? 2 : 4;
            // Multi-byte values go through BitConverter, so they are read in the host's byte
            // order; types outside this list, such as long, double or a class, throw
            // NotSupportedException, which ProcessData catches and logs.
            if (u == typeof(byte)) v = frame[offset];
            else if (u == typeof(sbyte)) v = (sbyte)frame[offset];
            else if (u == typeof(bool)) v = frame[offset] != 0;
            else if (u == typeof(short)) v = BitConverter.ToInt16(frame, offset);
            else if (u == typeof(ushort)) v = BitConverter.ToUInt16(frame, offset);
            else if (u == typeof(int)) v = BitConverter.ToInt32(frame, offset);
            else if (u == typeof(uint)) v = BitConverter.ToUInt32(frame, offset);
            else if (u == typeof(float)) v = BitConverter.ToSingle(frame, offset);
            else throw new NotSupportedException(t.Name);
            // Advances the caller's offset so the next field starts right after this one.
            offset += size;
            // Enum.ToObject turns the raw number back into the field's enum type so
            // FieldInfo.SetValue accepts it.
            return t.IsEnum ? Enum.ToObject(t, v) : v;
        }

        /// <summary>Data of the frame from offset up to its check byte.</summary>
        private static int DataEnd(byte[] frame) { return DataFrame.FrameLength(frame, 0) - 1; }

        private static void RestoreArrayByte(ArrayByte arByte, byte[] frame, int m_offset)
        {
            // Takes every byte from m_offset up to, not including, the check byte.
            arByte.Data = new byte[DataEnd(frame) - m_offset];
            Buffer.BlockCopy(frame, m_offset, arByte.Data, 0, arByte.Data.Length);
        }

        private static void RestoreArrayFloat(ArrayFloat arFloat, byte[] frame, int m_offset)
        {
            // Example: a frame whose check byte sits at 24 with data from 8 gives (24 - 8) / 4 = 4
            // floats; a remainder under 4 bytes is left unread. The array is sized first because
            // RestoreObject keeps array lengths as they are.
            arFloat.Data = new float[(DataEnd(frame) - m_offset) / 4];
            RestoreObject(arFloat, frame, m_offset);
        }

        private static void RestoreSignal(ProSignal_Presence signal, byte[] frame, int m_offset) { RestoreObject(signal, frame, m_offset); }

        /// <summary>The mask, then one level per channel that the frame carries.</summary>
        private static void RestoreDspVu(ProDspVu Vu, byte[] frame, int m_offset)
        {
            // The 4 bytes of the mask are taken off before dividing; example: 36 data bytes give
            // (36 - 4) / 4 = 8 levels.
            Vu.Level = new float[(DataEnd(frame) - m_offset - 4) / 4];
            RestoreObject(Vu, frame, m_offset);
        }

        /// <summary>A u32 with one bit per preset that holds data.</summary>
        private static void RestorePreset(DevMess dm, byte[] frame, int m_offset)
        {
            JudgeBits(BitConverter.ToUInt32(frame, m_offset), dm);
        }

        private static void RestorePreset25Q64(DevMess dm, byte[] frame, int m_offset)
        {
            // Same single u32 layout as RestorePreset.
            RestorePreset(dm, frame, m_offset);
        }

        private static void RestorePassword(ProPassword pwd, byte[] frame, int m_offset) { RestoreObject(pwd, frame, m_offset); }

       
        private static void JudgeBits(uint flagbit, DevMess dm)
        {
            // Bit i of flagbit sets PresetValid[i]; example: 0x5 marks presets 0 and 2 valid and
            // clears the others. Only as many bits are looked at as the array has entries.
            for (int i = 0; i < dm.PresetValid.Length; i++) dm.PresetValid[i] = (flagbit & (1u << i)) != 0;
        }

        private static void RestorePresetName(ProPresetSave r_presetNameGet, byte[] frame, int m_offset) { RestoreObject(r_presetNameGet, frame, m_offset); }

        /// <summary>
        /// The frame's data lands in the block of the device's DevMess that has this module index.
        /// </summary>
        private static void RestoreAudio(string key, ushort mdindex, byte[] frame, int offset)
        {
            DevMess dm = CSysMess.GetMessForGUID(key);
            // An unknown key or module index drops the frame without raising any event or calling
            // DMChanged.
            if (dm == null || !dm.Blocks.TryGetValue(mdindex, out object block)) return;
            // A VU block needs its level array sized from the frame first and also raises
            // DspVuEvents with its mask; any other block is filled in place.
            if (block is ProDspVu vu)
            {
                RestoreDspVu(vu, frame, offset);
                DspVuEvents?.Invoke(key, vu, (int)vu.Mask);
            }
            else RestoreObject(block, frame, offset);
            // Reports the change for this module index once the block holds the new values.
            CSysMess.DMChanged(key, mdindex, MessageObjs.DevMessType.ReceiveSuccess);
        }

        private static void RestoreInputPower(ProPhantomPower power, byte[] frame, int m_offset) { RestoreObject(power, frame, m_offset); }

        private static void RestoreFeedBackLevel(ProFeedBackLevel feedback, byte[] frame, int m_offset) { RestoreObject(feedback, frame, m_offset); }

        private static void RestoreFeedBack(ProFeedBack feedback, byte[] frame, int m_offset) { RestoreObject(feedback, frame, m_offset); }

        private static void RestoreSwitch(ProSwitch Switch, byte[] frame, int m_offset) { RestoreObject(Switch, frame, m_offset); }

        private static void RestoreGPIO(ProGPIO GPIO, byte[] frame, int m_offset) { RestoreObject(GPIO, frame, m_offset); }

        /// <summary>One block per channel, one after another, into the blocks that obj already holds.</summary>
        private static void RestoreAMP_V_I_P<T>(List<T> obj, byte[] frame, int offset)
        {
            foreach (T item in obj)
            {
                // Stops at the check byte, so a frame carrying fewer channels than obj holds
                // leaves the remaining items as they were.
                if (offset >= DataEnd(frame)) break;
                offset = RestoreObject0(item, frame, offset);
            }
        }

        #endregion
        #endregion

        #region Input数据缓冲及处理
        /// <summary>
        /// One queue per device key, between ProcessCacheData, which adds complete frames, and the
        /// ProcessData loop that consumes them.
        /// </summary>
        public static ConcurrentDictionary<string, System.Collections.Concurrent.BlockingCollection<byte[]>> dictReceiveBuffer = 
            new ConcurrentDictionary<string, System.Collections.Concurrent.BlockingCollection<byte[]>>();
        /// <summary>
        /// buffSize bounds the scan so a partly filled array can be passed; a 0x55 in the last
        /// scanned byte never matches because its partner is out of range.
        /// </summary>
        public static int CheckReceiveBuffer(byte[] checkBuffer, int buffSize)
        {
            // Index of the first 55 AA header, or -1.
            for (int i = 0; i + 1 < buffSize; i++)
            {
                if (checkBuffer[i] == 0x55 && checkBuffer[i + 1] == 0xAA) return i;
            }
            return -1;
        }

        /// <summary>
        /// 每个数据帧出口检测
        /// </summary>
        public static bool isPassReceive(byte[] frame, int headIndex)
        {
            int len = DataFrame.FrameLength(frame, headIndex);
            // The check byte is the frame's last byte; CheckSum covers everything after the two
            // header bytes and before the check byte. Example: len 12 at headIndex 0 sums bytes 2
            // to 10 and compares the result with byte 11.
            return frame[headIndex + len - 1] == DataFrame.CheckSum(frame, headIndex + 2, len - 3);
        }

        /// <summary>
        /// Consumer of one device's frames: decodes each and raises its event, until CloseTCP ends the queue.
        /// </summary>
        public static void ProcessData(string key)
        {
            // With no queue for key yet the method returns at once; ProcessCacheData creates the
            // queue when the first complete frame arrives.
            if (!dictReceiveBuffer.TryGetValue(key, out BlockingCollection<byte[]> frames)) return;
            // Blocks while the queue is empty and ends once adding is completed and the queue is
            // drained.
            foreach (byte[] buf in frames.GetConsumingEnumerable())
            {
                // A paused device's frames wait here until SetResume.
                if (pauses.TryGetValue(key, out var gate)) gate.Wait();
                // A failing frame is logged and skipped, so one bad frame does not stop the
                // device's consumer.
                try
                {
                    ProcessFrame(key, buf);
                }
                catch (Exception ex)
                {
                    NetMonitor.AddString("接收处理异常" + ex.Message, NetMonitor.LogLevel.Default);
                }
            }
        }

        private static void ProcessFrame(string key, byte[] buf)
        {
            DataFrame frame = DataFrame.Parse(buf, 0);
            // Every parsed frame, including one whose function code no case handles, is queued per
            // key in TcpOpr.DevFrameList before dispatch.
            TcpOpr.DevFrameList.GetOrAdd(key, k => new ConcurrentQueue<DataFrame>()).Enqueue(frame);
            // Decoders read the data starting right after the head.
            int offset = DataFrame.HeadLength;
            switch (frame.Fun)
            {
                case CFunIndex.PL_FUN_ACK:
                    Ack ack = new Ack();
                    RestoreObject(ack, buf, offset);
                    // The part of key before the first colon goes in as ip; the full key goes to
                    // the events.
                    checkAck(ack, key.Split(':')[0], key, buf);
                    break;
                case CFunIndex.PL_FUN_LINK_STATUS_GET:
                    OnLineState?.Invoke(key);
                    break;
                case CFunIndex.PL_FUN_DEV_ADDR_GET:
                    ModAddrEvents?.Invoke(key);
                    break;
                case CFunIndex.PL_FUN_AM_GET:
                    RestoreAudio(key, frame.MdIndex, buf, offset);
                    break;
                case CFunIndex.PL_FUN_DEV_INFO_GET:
                    // The first u32 of the data is a product id looked up in CSysMess.DevListDt;
                    // an unknown id raises nothing.
                    uint proid = BitConverter.ToUInt32(buf, offset);
                    DevList dev = CSysMess.DevListDt.Find(d => d.proId == proid);
                    if (dev != null) AddDeviceEvents?.Invoke(dev);
                    break;
                case CFunIndex.PL_FUN_PRESET_INFO_GET:
                case CFunIndex.PL_FUN_25Q64_PRESET_INFO_GET:
                    DevMess dm = CSysMess.GetMessForGUID(key);
                    // With no model for key the preset bits are dropped and no event is raised.
                    if (dm == null) break;
                    RestorePreset(dm, buf, offset);
                    PresetValidGet?.Invoke(key);
                    break;
                case CFunIndex.PL_FUN_DEV_GAIN_VALUE_GET:
                    // These read answers decode no value here; listeners get only the key, or the
                    // channel string, and err 0.
                    ReadGGainEvents?.Invoke(key, 0);
                    break;
                // An amplifier reading or limit of an output: its event carries the channel ("G1" ...; NpaStatus).
                case CFunIndex.PL_FUN_VOLTAGE_GET:
                    ReadVoltageEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_AMP_CURRENT_GET:
                    ReadCurrentEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_AMP_POWER_GET:
                    ReadPowerEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_POWER_LIMIT_GET:
                    ReadPowerLimitEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_VOLTAGE_LIMIT_GET:
                    ReadVoltageLimitEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_CURRENT_LIMIT_GET:
                    ReadCurrentLimitEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                case CFunIndex.PL_FUN_IMPEDANCE_GET:
                    ReadOutModeEvents?.Invoke(NpaStatus.Channel(key, frame.MdIndex), 0);
                    break;
                // The fault word travels as the event's text.
                case CFunIndex.PL_FUN_AMP_FAULT_STA_GET:
                    // Fewer than 4 data bytes raise nothing; the u32 is rendered as decimal text.
                    if (frame.Data.Length >= 4) ReadAMPFaultStaEvents?.Invoke(BitConverter.ToUInt32(frame.Data, 0).ToString(), 0);
                    break;
                case CFunIndex.PL_FUN_DEVNAME_GET:
                    // The name bytes are GB2312 text padded with NUL bytes, which are trimmed off.
                    ReadNameEvent?.Invoke(key, Encoding.GetEncoding("GB2312").GetString(frame.Data).TrimEnd('\0'));
                    break;
                case CFunIndex.PL_FUN_PASSWORD_GET:
                    ProPassword pwd = new ProPassword();
                    RestorePassword(pwd, buf, offset);
                    // The Password array is read as ASCII and its NUL padding trimmed off.
                    ReadPasswordEvent?.Invoke(key, Encoding.ASCII.GetString(pwd.Password).TrimEnd('\0'));
                    break;
                case CFunIndex.PL_FUN_FACTORY_NAME_GET:
                    ReadFactoryNameEvent?.Invoke(key, BitConverter.ToUInt32(buf, offset));
                    break;
                case CFunIndex.PL_FUN_TEMPERATURE_GET:
                case CFunIndex.PL_FUN_AMP_TEMPERATURE_GET:
                    // Both temperature function codes share the ProTemperature layout.
                    ProTemperature temper = new ProTemperature();
                    RestoreObject(temper, buf, offset);
                    RefreshTemperatureEvent?.Invoke(key, temper);
                    break;
                // The measured load (PL_FUN_IMPEDANCE_GET answers the impedance mode byte that PL_FUN_IMPEDANCE_SET sets).
                case CFunIndex.PL_FUN_CHECKED_IMPEDANCE_GET:
                    ProAMPImpedance imp = new ProAMPImpedance();
                    RestoreObject(imp, buf, offset);
                    ReadImpedanceEvent?.Invoke(NpaStatus.Channel(key, frame.MdIndex), imp);
                    break;
                case CFunIndex.PL_FUN_ALL_CH_GAIN_GET:
                    ProAmpChannelGain gain = new ProAmpChannelGain();
                    RestoreObject(gain, buf, offset);
                    ReadChannelGain?.Invoke(gain);
                    break;
                case CFunIndex.PL_FUN_JOINT_TEST_PARAM_GET:
                    ProJointTestParmaStatusRead jt = new ProJointTestParmaStatusRead();
                    RestoreObject(jt, buf, offset);
                    ReadJointTestParam?.Invoke(jt);
                    break;
                case CFunIndex.PL_CAM_TRACK_COMM_PARAM_GET:
                    ProCamTrackCommParamSet cam = new ProCamTrackCommParamSet();
                    RestoreObject(cam, buf, offset);
                    ReadCamTrackCommParam?.Invoke(cam);
                    // The parameter-only event and the keyed one are raised with the same object.
                    ReadCamTrackCommParamSetEvent?.Invoke(key, cam);
                    break;
                case CFunIndex.PL_CAMERA_TRACK_MIC_GET:
                    ProCameraTrackMic mic = new ProCameraTrackMic();
                    RestoreObject(mic, buf, offset);
                    ReadCameraTrackMic?.Invoke(mic);
                    break;
                case CFunIndex.PL_FUN_OPERATION_MODE_GET:
                    ProAMPOutMode workMode = new ProAMPOutMode();
                    RestoreObject(workMode, buf, offset);
                    // The mode is stored in WorkModes before the event, so handlers read the new
                    // value.
                    WorkModes[key] = workMode.Mode;
                    ReadWorkModeEvents?.Invoke(key, 0);
                    break;
                case CFunIndex.PL_FUN_WORK_STATUS_GET:
                    // The power state came: the amplifier settings page redraws its work state.
                    OnLineState?.Invoke(key);
                    break;
                case CFunIndex.PL_FUN_MAINS_VOL_GET:
                case CFunIndex.PL_FUN_MAINS_CUR_GET:
                    ReadMainsEvents?.Invoke(key, 0);
                    break;
                case CFunIndex.PL_FUN_STBY_ACT_TYPE_GET:
                    ReadStByActEvents?.Invoke(key, 0);
                    break;
                case CFunIndex.PL_FUN_REMOTE_CTRL_GET:
                    ProRemoteCtrl re = new ProRemoteCtrl();
                    RestoreObject(re, buf, offset);
                    ReadRemoteCtrl?.Invoke(key, re);
                    break;
                case CFunIndex.PL_FUN_DEVICE_LOCK_STATE_GET:
                    ProDeviceLockStatus lck = new ProDeviceLockStatus();
                    RestoreObject(lck, buf, offset);
                    // A lock state answer is always applied to the model, since done is passed as
                    // true.
                    SetLocked(key, lck.IsLocked != 0, true);
                    DeviceLockGetStatus?.Invoke(key, lck);
                    break;
                case CFunIndex.PL_FUN_DEVICE_LOCK_SET:
                    LockSetMode lsm = new LockSetMode();
                    RestoreObject(lsm, buf, offset);
                    // Only result 0 marks the device locked; any other result still reaches
                    // DeviceLockSetAckEvents.
                    SetLocked(key, true, lsm.Result == 0);
                    DeviceLockSetAckEvents?.Invoke(key, lsm.Result);
                    break;
                case CFunIndex.PL_FUN_DEVICE_LOCK_UNCLOCK:
                    DevOperate.MessageClass.DeviceLock_UnlockAck unlock = new DevOperate.MessageClass.DeviceLock_UnlockAck();
                    RestoreObject(unlock, buf, offset);
                    // Only result 0 marks the device unlocked; the ack is passed on in either
                    // case.
                    SetLocked(key, false, unlock.Result == 0);
                    Inst.UnLockAckEvents?.Invoke(key, unlock);
                    break;
                case CFunIndex.PL_FUN_FIR_PARAM_GET:
                case CFunIndex.PL_FUN_FIR_GET_END:
                    // firRel stays null when key has no DevRelatedInfo and is passed on as is.
                    CSysMess.GuidAndDevRel.TryGetValue(key, out DevRelatedInfo firRel);
                    // An end frame, or a param frame with under 2 data bytes, signals
                    // Order.FINISHED_CHK; otherwise the first u16 of the data is the chunk number.
                    // The FIRParam carries only the channel, taken from the module index.
                    int chunk = frame.Fun == CFunIndex.PL_FUN_FIR_GET_END || frame.Data.Length < 2 ? Order.FINISHED_CHK : BitConverter.ToUInt16(frame.Data, 0);
                    Inst.FirGetEvent?.Invoke(firRel, new FIRParam { channlIndex = frame.MdIndex }, chunk);
                    break;
                case CFunIndex.PL_FUN_FIR_DATA_GET:
                    FIRDataSet fir = new FIRDataSet();
                    RestoreFIRData(fir, buf, offset);
                    CSysMess.GuidAndDevRel.TryGetValue(key, out DevRelatedInfo dataRel);
                    Inst.FirGetDataEvent?.Invoke(dataRel, fir);
                    break;
            }
        }


        private static int UnpackTheBuffer(string key, byte[] buffer, byte[] cache, int cacheLength)
        {
            // The leftover cache and the new read are joined so a frame split across reads is seen
            // whole. Example: 3 cached bytes of a 10-byte frame plus a 12-byte read give 15 bytes;
            // the 10-byte frame is cut out and the last 5 bytes are searched again.
            byte[] buf = new byte[cacheLength + buffer.Length];
            Buffer.BlockCopy(cache, 0, buf, 0, cacheLength);
            Buffer.BlockCopy(buffer, 0, buf, cacheLength, buffer.Length);
            int count = 0;
            while (true)
            {
                // Each pass finds the next header and either cuts out one frame or stops, so buf
                // always ends holding what is left for the next read.
                int head = CheckReceiveBuffer(buf, buf.Length);
                if (head < 0)
                {
                    // Keep a last 0x55: it may be the first half of the next header.
                    buf = buf.Length > 0 && buf[buf.Length - 1] == 0x55 ? new byte[] { 0x55 } : new byte[0];
                    break;
                }
                // Bytes in front of the header are discarded.
                buf = buf.Skip(head).ToArray();
                // A frame not yet whole stays in the cache for the next read.
                if (buf.Length < 4) break;
                // FrameLength is only read once at least 4 bytes from the header are present.
                int len = DataFrame.FrameLength(buf, 0);
                if (buf.Length < len) break;
                if (isPassReceive(buf, 0))
                {
                    ProcessCacheData(key, buf.Take(len).ToArray());
                    count++;
                    buf = buf.Skip(len).ToArray();
                }
                else
                {
                    // A bad check drops this header; the search goes on behind it.
                    NetMonitor.AddString("校验错误 " + ScanNetWorkDev.ByteToString(buf, len), NetMonitor.LogLevel.Default);
                    // Skipping just the 2 header bytes lets a real header inside the rejected
                    // bytes still be found.
                    buf = buf.Skip(2).ToArray();
                }
            }
            // What remains, possibly empty or a single 0x55, becomes the key's cache while
            // MReceiveData still holds the lock.
            dictCache[key] = buf;
            // The number of frames handed to the queue during this call.
            return count;
        }

        /// <summary>Bytes of a frame not yet whole, per device key.</summary>
        private static Dictionary<string, byte[]> dictCache = new Dictionary<string, byte[]>();

        //处理粘包数据
        private static void ProcessCacheData(string key, byte[] buffer)
        {
            // Adding to a queue whose adding was completed throws InvalidOperationException; the
            // frame is then dropped.
            try
            {
                // The key's queue is created on first use, so a ProcessData started afterwards
                // finds it.
                dictReceiveBuffer.GetOrAdd(key, k => new BlockingCollection<byte[]>()).Add(buffer);
            }
            catch (InvalidOperationException)
            {
                // The device was closed.
            }
        }
        #endregion

        #region 收到ACK 判断唯一状态  向界面发送ACK
        /// <summary>
        /// An ack arrived from the device under key.
        /// </summary>
        public static void RecAck(string key)
        {
            // Marks that an ack came and resets RecAckTimes; the key is not used here.
            isRecAck = true;
            RecAckTimes = 0;
        }

        /// <summary>
        /// Reset to 0 by RecAck on each ack.
        /// </summary>
        private static int RecAckTimes = 0;

        private static void checkAck(Ack ack, string ip, string key, byte[] frame)
        {
            RecAck(key);
            // Only a nonzero Err overwrites Inst.Err, as function and error; a later successful
            // ack leaves the stored text as it was.
            if (ack.Err != 0) Inst.Err = (CFunIndex)ack.Fun + ": " + ack.Err;
            // A preset delete ack goes to PresentDeleteEvent; every other function's ack goes to
            // RecAckEvents, both with the ack's error code.
            switch ((CFunIndex)ack.Fun)
            {
                case CFunIndex.PL_FUN_PRESET_DEL:
                    PresentDeleteEvent?.Invoke(key, ack.Err);
                    break;
                default:
                    RecAckEvents?.Invoke(key, ack.Err);
                    break;
            }
        }
        #endregion
    }
}
