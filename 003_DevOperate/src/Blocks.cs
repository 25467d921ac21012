/*
 * Plain data classes for the blocks a device exchanges, plus one byte-backed enum. Only
 * ProJointTestParmaStatusRead adds logic, and that logic is read-only properties over its own
 * fields. Only public fields make up a block, so each class's field list is its byte layout:
 * reordering, adding or retyping a field changes what is sent and how an answer is read. Array
 * fields start at a set length, and that length is the block's size unless the caller assigns
 * another array.
 */
namespace DevOperate
{
    // Parameter and status blocks exchanged with a device. Each block travels as its public fields in
    // declaration order (DataFrame.ObjectToBytes / DataReceive.RestoreObject); arrays keep their length.

    /// <summary>Payload of a PL_FUN_ACK frame: the function acknowledged and its result (0 = done).</summary>
    public class Ack { public ushort Fun; public byte Err; }

    /// <summary>Common frame header values: device address, preset, product and modes.</summary>
    public partial class BaseMode { public byte LocalAddr; public byte Preset; public uint ProductId; public byte Mode; public byte UseMode; public byte Uint; }

    /// <summary>
    /// Channel is the FIR row's module index and Index is the band (chunk). UpDevEQ maps Channel
    /// back to a FIN channel through channlIndex and stores Data.Length as that band's tap count,
    /// so a band read back with one value shows as bypassed.
    /// </summary>
    public class FIRDataSet { public ushort Channel; public ushort Index; public float[] Data = new float[0]; }
    /// <summary>
    /// Data starts as an empty array, so Data.Length on a fresh block gives 0 instead of failing.
    /// </summary>
    public class ArrayByte { public byte[] Data = new byte[0]; }
    public class ArrayFloat { public float[] Data = new float[0]; }

    public class DeviceWork { public byte PresetLock; public byte Preset; }
    public class ProDeviceLockStatus { public byte IsLocked; public byte Mode; }
    public class LockSetMode { public byte Mode; public byte Result; }

    /// <summary>
    /// The default of eight entries is the block's length; an assigned array of another length
    /// changes the size of the block.
    /// </summary>
    public class ProAmpChannelGain { public float[] Gain = new float[8]; }
    public class ProDspVu { public uint Mask; public float[] Level = new float[16]; }
    public class ProTemperature { public float Temperature; public byte Status; }
    public class ProAMPImpedance { public float RealTimeImpedance; public byte Status; }
    /// <summary>Online test answer: test state, then the strategy of one channel (Channel 0 left, 1 right, 2 mono);
    /// the L_/R_/mono_ members give it for the channel it belongs to, strategy null for the others.</summary>
    public class ProJointTestParmaStatusRead
    {
        /// <summary>
        /// Enable, Status and Value are the test state; the fields from Channel on describe the
        /// single channel that Channel names.
        /// </summary>
        public byte Enable; public byte Status; public float Value;
        public byte Channel; public byte Strategy; public byte WaveType; public float Wn; public float BandWidth; public float BandWidth2; public float LowGain; public float HighGain;
        /// <summary>
        /// Strategy is returned only when Channel matches. With Channel 1 and Strategy 3,
        /// R_strategy is 3 while L_strategy and mono_strategy are null.
        /// </summary>
        private byte? StrategyOf(int channel) { return Channel == channel ? Strategy : (byte?)null; }
        /// <summary>
        /// These getters are properties, not fields, so they take no part in the block's bytes;
        /// only the fields above travel.
        /// </summary>
        public byte? L_strategy { get { return StrategyOf(0); } }
        public byte? R_strategy { get { return StrategyOf(1); } }
        public byte? mono_strategy { get { return StrategyOf(2); } }
        /// <summary>
        /// Unlike the strategy getters, the wn, bandwidth, gain and wave-type getters ignore
        /// Channel and return the one field for every side. Only a non-null strategy getter shows
        /// which side the values belong to.
        /// </summary>
        public float L_wn { get { return Wn; } }
        public float R_wn { get { return Wn; } }
        public float mono_Wn { get { return Wn; } }
        public float L_bandWidth { get { return BandWidth; } }
        public float R_bandWidth { get { return BandWidth; } }
        public float mono_bandWidth { get { return BandWidth; } }
        public float L_bandWidth2 { get { return BandWidth2; } }
        public float R_bandWidth2 { get { return BandWidth2; } }
        public float L_lowGain { get { return LowGain; } }
        public float R_lowGain { get { return LowGain; } }
        public float mono_lowGain { get { return LowGain; } }
        public float L_highGain { get { return HighGain; } }
        public float R_highGain { get { return HighGain; } }
        public float mono_highGain { get { return HighGain; } }
        public byte L_waveType { get { return WaveType; } }
        public byte R_waveType { get { return WaveType; } }
        public byte mono_waveType { get { return WaveType; } }
    }
    public class ProCameraStatusRead { public byte Status; public byte Preset; }
    public class ProCameraFunctionSet { public byte Function; public byte Value; }
    public class ProCamTrackCommParamSet { public byte Protocol; public byte Address; public uint Baud; }
    public class ProCameraTrackMic { public byte Mic; public byte Preset; public byte Enable; }
    public class ProRemoteCtrl { public byte IshardRightEnble; public byte Mic; }
    public class ProSignal_Presence { public byte[] Presence = new byte[16]; }
    /// <summary>
    /// The password is carried as eight raw bytes, the length of the default array.
    /// </summary>
    public class ProPassword { public byte[] Password = new byte[8]; }
    /// <summary>
    /// Name is a 16-byte array after Index, the same size as the name in ProChanel_Name_Set.
    /// </summary>
    public class ProPresetSave { public byte Index; public byte[] Name = new byte[16]; }
    public class ProPhantomPower { public byte[] Power = new byte[8]; }
    public class ProFeedBackLevel { public float Level; }
    public class ProFeedBack { public byte Enable; public byte Mode; public float Depth; }
    public class ProSwitch { public byte On; }
    public class ProGPIO { public byte Index; public byte Type; public byte Value; }
    // Audio-module blocks, one per module row of a product (see DevHelper.InlitDevMess).
    public partial class ProGain { public float Gain; public byte Mute; public byte Phase; }
    /// <summary>
    /// Fc is a uint here but a ushort in ProHlpf and ProFirHlpf, so the same frequency field has a
    /// different size in those blocks.
    /// </summary>
    public class ProPeq { public uint Fc; public float Gain; public float Q; public byte Type; public byte Bypass; }
    public class ProHlpf { public ushort Fc; public byte Type; public byte Slope; public byte Enable; }
    /// <summary>
    /// Taps is a single byte, so a tap count above 255 cannot be carried in this block.
    /// </summary>
    public class ProFirHlpf { public ushort Fc; public byte Type; public byte Taps; public byte Enable; }
    public class ProFirPeq { public uint Fc; public float Gain; public float Q; public byte Bypass; }
    /// <summary>Dynamic EQ band: Gain is its most gain; Mode and Type index the page's lists.</summary>
    public class ProDeq { public uint Fc; public float Gain; public float Q; public float Threshold; public byte Bypass; public byte Mode; public float Ratio; public float Attack; public float Release; public byte Type; }
    /// <summary>Compressor, expander and noise gate.</summary>
    public class ProRmsDrc { public float Threshold; public float Ratio; public float Attack; public float Release; public float Gain; public byte Bypass; }
    /// <summary>Limiter (clip).</summary>
    public class ProPeakDrc { public float Threshold; public float Attack; public float Release; public byte Bypass; }
    public class ProAGC { public float Target; public float Attack; public float Release; public float Ratio; public float Threshold; public byte Enable; }
    public class ProBypass { public byte Bypass; }
    public class ProDelay { public float Delay; public byte Bypass; }
    /// <summary>
    /// Gain and Mute are parallel arrays of eight: entry n of each belongs to the same slot n.
    /// </summary>
    public class ProMixer { public float[] Gain = new float[8]; public byte[] Mute = new byte[8]; }
    public class ProChanel_Name_Set { public byte[] Name = new byte[16]; }
    public class ProAMPOutMode { public byte Mode; }
    public class ProAEC_Level_Set { public float Level; public byte Enable; }
    public class ProAutoMix_In_Set { public byte Enable; public float Priority; public float Gain; }
    /// <summary>
    /// The _Ex form appends Slope after the same three fields as ProAutoMix_In_Set, so the two
    /// blocks share a prefix and differ only in length.
    /// </summary>
    public class ProAutoMix_In_Set_Ex { public byte Enable; public float Priority; public float Gain; public float Slope; }
    public class ProAutoMix_Out_Set { public float Gain; public float Depth; public byte Enable; }
    /// <summary>
    /// It has the same three bytes in the same order as ProCameraTrackMic, so the two layouts match
    /// byte for byte.
    /// </summary>
    public class ProCameraTrackMicSet { public byte Mic; public byte Preset; public byte Enable; }
    public class ProCameraChannelSet { public byte Channel; public byte Camera; }
    public class ProEQLock { public byte Lock; }
    public class ProDevBaudrate { public uint Baud; }
    public class ProEcho_Set { public float Delay; public float Feedback; public float Level; }
    public class ProReverb_Set { public float Time; public float PreDelay; public float Level; }
    public class ProAuxMd { public byte Mode; }
    public class ProSpdifMd { public byte Mode; }
    public class ProOutMd { public byte Mode; }
    public class ProInputMode { public byte Mode; }
    public class ProInputMode_460 { public byte Mode; }
    public class ProRouteMode { public byte Mode; }
    public class ProInSrc { public byte Source; }
    public class ProSelect { public byte Index; }
    public class ProEqMode { public byte Mode; }
    public class ProRemOut { public byte Mode; }
    public class ProHiLevel { public byte Enable; }
    public class ProDigitalSignal { public byte Enable; }
    public class ProInSrcMix { public float[] Gain = new float[4]; }
    public class ProInAndMix { public byte Source; public float Mix; }
    public class ProSineWave { public float Freq; public float Level; public byte Enable; }
    public class ProPinkNoise { public float Level; public byte Enable; }
    public class ProWhiteNoise { public float Level; public byte Enable; }
    public class ProPriority_Input { public byte Priority; public float Depth; }
    public class ProPresetLockParam { public byte Lock; public byte Preset; }
    /// <summary>
    /// The enum is backed by a byte, and its values run from 0 in declaration order: SEP 0, THCV 1,
    /// VGA4K 2, OTHER 3, Matrix 4, merge 5. Inserting a member shifts every later value.
    /// </summary>
    public enum ProWorkMode : byte { SEP, THCV, VGA4K, OTHER, Matrix, merge }
}
