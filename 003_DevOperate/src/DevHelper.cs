using System.Data;
using System.Collections.Concurrent;
using System.Collections.Generic;
using AppHelper;
using AppControl;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DevOperate
{
    public class DevHelper
    {
        /// <summary>
        /// Channel presets per device, keyed first by a uint and then by a preset name string. Both
        /// levels are concurrent dictionaries, so several threads can add or read entries without
        /// an outer lock. A compound check-then-write still needs the atomic methods such as
        /// GetOrAdd or AddOrUpdate. Separate TryGetValue and indexer calls can interleave.
        /// </summary>
        public static ConcurrentDictionary<uint, ConcurrentDictionary<string, ChannelPreset>> ChannelPresetDefList = new ConcurrentDictionary<uint, ConcurrentDictionary<string, ChannelPreset>>();

        /// <summary>
        /// NoInlining keeps this method as its own frame in stack traces. It also stops the JIT
        /// from folding it into callers. Every method in the class carries the same attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceShowName(DevRelatedInfo related)
        {
            // Stays null unless both related and related.Prod are present, and that null is what
            // gets returned.
            string showName = null;
            // The null check on related is evaluated first, so related.Prod is never read from a
            // null reference.
            if (related != null && related.Prod != null)
            {
                // The joined form is built first and then replaced below when the name is empty.
                // With Dev_Name "Amp" and Dev_Address "3" the label is "Amp-3". A null Dev_Address
                // gives "Amp-", because string concatenation treats null as empty.
                showName = related.Prod.Dev_Name + "-" + related.Prod.Dev_Address;
                // A null or empty name would otherwise leave a bare leading dash, such as "-3". In
                // that case the label falls back to the address alone.
                if (string.IsNullOrEmpty(related.Prod.Dev_Name))
                {
                    // The address is used as it stands, so a null Dev_Address here makes the
                    // method return null.
                    showName = related.Prod.Dev_Address;
                }
            }

            return showName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceDevName(DevRelatedInfo related)
        {
            string showName = null;
            if (related != null && related.Prod != null)
            {
                // Passed through unchanged. No empty-name fallback is applied here, unlike the
                // show name.
                showName = related.Prod.Dev_Name;
            }

            return showName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceFactName(DevRelatedInfo related)
        {
            string showName = null;
            if (related != null && related.Prod != null)
            {
                // Passed through unchanged. Callers must handle both null and empty values.
                showName = related.Prod.Fact_Name;
            }

            return showName;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, DataTable> LoadModuleDt()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, DataTable> LoadDefValueDt()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DevMess InlitDevMess(List<ModIndex> mdDt, DevRelatedInfo curDevRel, DevInterface itfc)
        {
            return null;
        }

        #region 解析动态模块数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAMPOutMode> InitAMPOutModeList(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<FIRParam> InitFirParam(List<ModIndex> mdDt, List<Param> listdef, ref int maxInFirChunkCount, ref int maxOutFirChunkCount, Dictionary<string, uint[]> SpecialFirChunkCount)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAEC_Level_Set InlitANCLevelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAEC_Level_Set InlitAECLevelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitFIRList(List<ModIndex> mdDt, DevMess dm)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitFIRNameList(List<ModIndex> mdDt, DevMess dm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitL_FIRNameList(List<ModIndex> mdDt, DevMess dm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAECChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitANCChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitEcho_Reveb_ChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAI_AFC(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAI_ANS(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAutoMix_In_Set> InlitAutoMixIn(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAutoMix_In_Set_Ex> InlitAutoMixInEx(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProCameraTrackMicSet> InlitCameraTrackMicSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProEQLock> InlitEQLock(List<ModIndex> mdDt)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDevBaudrate> InlitDevBaudrate(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProCameraChannelSet> InlitCameraChannelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCamTrackCommParamSet InlitCamTrackCommParamSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProEcho_Set InlitEchoSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProReverb_Set InlitReverb(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitANC_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitReverb_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitEcho_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCameraFunctionSet InlitCameraFunctionSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCameraStatusRead InlitCameraStatusRead(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAutoMix_Out_Set InlitAutoMixOut(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        #region ROUTE
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitlRoute(DevRelatedInfo devRel)
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProGain> InlitGain(List<ModIndex> mdDt, List<Param> listdef, ref int inputNum, ref int outputNum, Dictionary<string, string> inputNames, Dictionary<string, string> outputNames, DevInterface itfc)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProGain InlitGGain(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPeq[]> InlitPeq(List<ModIndex> mdDt, List<Param> listdef, ref int inPeqCount, ref int outPeqCount)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirHlpf InlitFirHPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirHlpf InlitFirLPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirPeq[] InlitFirPeq(List<ModIndex> mdDt, List<Param> listdef, ref int PeqCount)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProHlpf> InlitHPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProHlpf> InlitLPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitComp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAGC> InlitAGC(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitExtender(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPeakDrc> InlitClip(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitClipBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitCompBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitAGCBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitExtBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitNg(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitNgBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, ProMixer> InlitMixer(List<ModIndex> mdDt, List<Param> defVarDt, string module = "MIXER")
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProChanel_Name_Set> InlitChannelNames(List<ModIndex> mdDt, List<Param> listdef, ref int inputnum, ref int outputnum, Dictionary<string, string> inputNames, Dictionary<string, string> outputNames, DevInterface itfc)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDelay> InlitDelay(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAMPImpedance> InlitAMPImpedance(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDigitalSignal> InlitDigitalSignal(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProInputMode> InlitInMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProInputMode> InitAudioNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDspVu> InlitVu(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSineWave InlitSineWave(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPinkNoise InlitSineWave_DAP(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPinkNoise InlitPinkNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProWhiteNoise InlitWhiteNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProRouteMode InlitRouteMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInSrc InlitInSrc(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInputMode InlitNoiseMux(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSpdifMd InlitSpdifMd(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProHiLevel InlitHiLevel(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProAuxMd InlitAuxMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInSrcMix InlitSrcMix(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInAndMix InlitInAndMix(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProOutMd> InlitOutMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> InitiMdList(DevMess dm)
        {
            return null;
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetValidValue(float value, string symbol)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProEqMode> InlitEqModeList(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProSignal_Presence> InitSignalPresence(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPhantomPower> InitInputPower(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPriority_Input> InitPriorityInput(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProGain InlitMainGain(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInputMode_460 InlitInputMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProFeedBackLevel> InitFeedBackLevel(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProFeedBack> InitFeedBack(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSwitch InitInSwitch(List<ModIndex> mdDt, List<Param> listdef, string paramName)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProRemOut InitREMOUT(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSelect InlitNoiseSource(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProWorkMode> InlitWorkMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProSwitch> InlitNoiseSwitc(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<int, ProGPIO> InitGPIO(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPresetLockParam InitPresetLockParam(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDeq[]> InlitDeq(List<ModIndex> mdDt, List<Param> listdef)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, string> InlitVirtualChannels(List<Param> listdef, string module)
        {
            return null;
        }
        #region Commen func
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetModules(List<ModIndex> mdDt, string channel)
        {
            return null;
        }
        #endregion
    }
}
