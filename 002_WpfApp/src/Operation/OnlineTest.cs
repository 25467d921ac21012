namespace WpfApp.Operation
{
    /// <summary>Test signal shapes and the strategy a device's online test reports for one channel.</summary>
    public static class ComWave12
    {
        public enum WaveType : byte { Sine, PinkNoise, WhiteNoise, Sweep }

        public class WareSpecAndPara
        {
            public float Wn;
            public float bandWidth;
            public float bandWidth2;
            public float lowGain;
            public float highGain;
            public byte? eqType;
            public WaveType WaveType;
        }
    }

    /// <summary>The last strategy read per channel while the virtual network page is shown.</summary>
    public static class StrategyTools
    {
        public static ComWave12.WareSpecAndPara L_wareSpecAndPara;
        public static ComWave12.WareSpecAndPara R_wareSpecAndPara;
        public static ComWave12.WareSpecAndPara mono_wareSpecAndPara;
    }

    /// <summary>What the FIR designer reports of the device's work mode: its data scope (the mode the
    /// device answers), audio set, and the page shown before the designer.</summary>
    public static class FirDesignerWorkMode
    {
        public static int dataScopeIndex;
        public static int dataAudioSetIndex;
        public static string previousScreen = "";
    }

    /// <summary>The main window's hot key: Ctrl and a virtual-key code from App.config (ShortKey, AMPShortKey).</summary>
    public static class HotKeyCode
    {
        /// <summary>The virtual-key code of the current device's family; a setting that is no code falls back to 'A' (65).</summary>
        public static int For(bool isAmp, string shortKey, string ampShortKey)
        {
            int code;
            return int.TryParse(isAmp ? ampShortKey : shortKey, out code) && code > 0 && code < 256 ? code : 65;
        }
    }
}
