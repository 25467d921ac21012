namespace DevOperate
{
    /// <summary>A PEQ band of the FIR designer (frequency Hz, gain dB, Q).</summary>
    public class FirPeq
    {
        public float OptFreq;
        public float OptGain;
        public float Q;
    }

    /// <summary>The FIR designer's high or low pass: filter type (DevCtn.HlpfTypeToParamDic key), slope dB/oct, frequency.</summary>
    public class FirHlpf
    {
        public string Hlpf;
        public int Rank;
        public float ParamFreq;
        public bool? Enable;
    }
}
