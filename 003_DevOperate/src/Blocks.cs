namespace DevOperate
{
    // Parameter and status blocks exchanged with a device. Each block travels as its public fields in
    // declaration order (DataFrame.ObjectToBytes / DataReceive.RestoreObject); arrays keep their length.

    /// <summary>Payload of a PL_FUN_ACK frame: the function acknowledged and its result (0 = done).</summary>
    public class Ack { public ushort Fun; public byte Err; }

    /// <summary>Common frame header values: device address, preset, product and modes.</summary>
    public class BaseMode { public byte LocalAddr; public byte Preset; public uint ProductId; public byte Mode; public byte UseMode; public byte Uint; }

    public class FIRDataSet { public ushort Channel; public ushort Index; public float[] Data = new float[0]; }
    public class ArrayByte { public byte[] Data = new byte[0]; }
    public class ArrayFloat { public float[] Data = new float[0]; }

    public class DeviceWork { public byte PresetLock; public byte Preset; }
    public class LockStatus { public byte Locked; public byte Mode; }
    public class LockSetMode { public byte Mode; public byte Result; }

    public class ProAmpChannelGain { public float[] Gain = new float[8]; }
    public class ProDspVu { public uint Mask; public float[] Level = new float[16]; }
    public class ProTemperature { public float Temperature; public byte Status; }
    public class ProAMPImpedance { public float RealTimeImpedance; public byte Status; }
    public class ProJointTestParmaStatusRead { public byte Enable; public byte Status; public float Value; }
    public class ProCameraStatusRead { public byte Status; public byte Preset; }
    public class ProCameraFunctionSet { public byte Function; public byte Value; }
    public class ProCamTrackCommParamSet { public byte Protocol; public byte Address; public uint Baud; }
    public class ProCameraTrackMic { public byte Mic; public byte Preset; public byte Enable; }
    public class ProRemoteControlMic { public byte Enable; public byte Mic; }
    public class ProSignal_Presence { public byte[] Presence = new byte[16]; }
    public class ProPassword { public byte[] Password = new byte[8]; }
    public class ProPresetSave { public byte Index; public byte[] Name = new byte[16]; }
    public class ProPhantomPower { public byte[] Power = new byte[8]; }
    public class ProFeedBackLevel { public float Level; }
    public class ProFeedBack { public byte Enable; public byte Mode; public float Depth; }
    public class ProSwitch { public byte On; }
    public class ProGPIO { public byte Index; public byte Type; public byte Value; }
}
