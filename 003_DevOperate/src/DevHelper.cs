/*
 * Builds in-memory parameter blocks for a device model from product data. Module-index rows
 * (ModIndex) give a module, a channel, a sort key xh and a module index. Parameter rows (Param)
 * give per-module defaults, and CSysMess.ProductData maps each module to a block type name.
 * InlitDevMess fetches the model's parameter list and makes one block per row of each module that
 * has a type, through AddBlocks and NewBlock. It then adds a FIR entry per FIR row and stores the
 * result on the related info. The per-module Inlit helpers go through Build or BuildArrays, which
 * group rows by channel in xh order, and some also add channel or band counts into ref parameters.
 * All of this reads shared state on CSysMess (ParamsDefMap, ProductData, ModuleDt, ModuleNameDt,
 * CurMess, ProductDataPath), alongside display-name helpers, value clamping and JSON table
 * loading.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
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
        /// A two-level concurrent map, keyed by a uint and then a string, so callers on different
        /// threads can add or read entries without extra locking.
        /// </summary>
        public static ConcurrentDictionary<uint, ConcurrentDictionary<string, ChannelPreset>> ChannelPresetDefList = new ConcurrentDictionary<uint, ConcurrentDictionary<string, ChannelPreset>>();

        /// <summary>
        /// Joins name and address with a dash, so name "Amp" and address "12" give "Amp-12".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceShowName(DevRelatedInfo related)
        {
            string showName = null;
            // A null related info or a null Prod gives null rather than an empty string, so
            // callers must handle null.
            if (related != null && related.Prod != null)
            {
                showName = related.Prod.Dev_Name + "-" + related.Prod.Dev_Address;
                // A null or empty name makes the address stand alone, so an unnamed device shows
                // "12" instead of "-12".
                if (string.IsNullOrEmpty(related.Prod.Dev_Name))
                {
                    showName = related.Prod.Dev_Address;
                }
            }

            return showName;
        }

        /// <summary>
        /// Returns the raw device name under the same null rules as GetDeviceShowName; an empty
        /// name comes back as is and is not replaced by the address.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceDevName(DevRelatedInfo related)
        {
            string showName = null;
            if (related != null && related.Prod != null)
            {
                showName = related.Prod.Dev_Name;
            }

            return showName;
        }

        /// <summary>
        /// Returns Prod.Fact_Name, or null when the related info or its Prod is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDeviceFactName(DevRelatedInfo related)
        {
            string showName = null;
            if (related != null && related.Prod != null)
            {
                showName = related.Prod.Fact_Name;
            }

            return showName;
        }

		/// <summary>
		/// Reads and parses the product data file again on every call, then returns the "ModIndex"
		/// and "DevList" tables keyed by those names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, DataTable> LoadModuleDt()
        {
            return LoadTables("ModIndex", "DevList");
        }

        /// <summary>
        /// Uses the same loader for the single "Param" table; nothing is cached, so each call reads
        /// the file again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, DataTable> LoadDefValueDt()
        {
            return LoadTables("Param");
        }

        /// <summary>
        /// curDevRel must not be null, and its ModelID is cast to int for ModelNo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DevMess InlitDevMess(List<ModIndex> mdDt, DevRelatedInfo curDevRel, DevInterface itfc)
        {
            // One block per module row whose module has a block type in the product data.
            DevMess dm = new DevMess { GUID = curDevRel.Guid, ModelNo = (int)curDevRel.ModelID };
            // A model with no entry in ParamsDefMap gets an empty list, so its blocks are still
            // built but keep the values their types create.
            List<Param> listdef = ProductParams(curDevRel.ModelID);
            // Distinct keeps each module once; AddBlocks already walks all rows of a module, so
            // without it the same blocks would be rebuilt once per row.
            foreach (string module in mdDt.Select(r => r.module).Distinct())
            {
                AddBlocks(dm, mdDt, listdef, module);
            }
            int inFirChunks = 0, outFirChunks = 0;
            // With null for the special table, every FIR row counts as one chunk.
            foreach (FIRParam fir in InitFirParam(mdDt, listdef, ref inFirChunks, ref outFirChunks, null))
                dm._dicFir[fir.FirFileName] = fir;
            // The new DevMess replaces any earlier one on the related info and is also returned.
            curDevRel.Mess = dm;
            return dm;
        }

        #region 解析动态模块数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAMPOutMode> InitAMPOutModeList(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAMPOutMode>(mdDt, listdef, "AMPOUTMODE");
        }
        /// <summary>
        /// A channel's chunk count is the length of its array in the special table, or 1 if it has
        /// none, so {"IN1": three entries} counts IN1 as 3. The maxima only ever rise: a larger
        /// value passed in is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<FIRParam> InitFirParam(List<ModIndex> mdDt, List<Param> listdef, ref int maxInFirChunkCount, ref int maxOutFirChunkCount, Dictionary<string, uint[]> SpecialFirChunkCount)
        {
            List<FIRParam> firs = new List<FIRParam>();
            foreach (ModIndex row in mdDt.Where(r => r.module == "FIR"))
            {
                int chunks = SpecialFirChunkCount != null && SpecialFirChunkCount.TryGetValue(row.channel, out uint[] special) ? special.Length : 1;
                // Channels that start with "IN" feed the input maximum; every other channel, not
                // only "OUT" ones, feeds the output maximum.
                if (row.channel.StartsWith("IN")) maxInFirChunkCount = Math.Max(maxInFirChunkCount, chunks);
                else maxOutFirChunkCount = Math.Max(maxOutFirChunkCount, chunks);
                // Each FIR row yields one entry, in mdDt order, with its module index and its
                // channel name.
                firs.Add(new FIRParam { channlIndex = row.mdindex, FirFileName = row.channel });
            }
            return firs;
        }
        /// <summary>
        /// Single-block helpers such as this one return the first value of the built dictionary, or
        /// the type's default (null for a class) when the product has no rows for the module.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAEC_Level_Set InlitANCLevelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAEC_Level_Set>(mdDt, listdef, "ANCLEVEL").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAEC_Level_Set InlitAECLevelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAEC_Level_Set>(mdDt, listdef, "AECLEVEL").Values.FirstOrDefault();
        }
        /// <summary>
        /// Passing null as listdef leaves the FIR blocks at the values their type creates, because
        /// NewBlock then applies no parameter rows. Nothing is built if the product data gives FIR
        /// no block type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitFIRList(List<ModIndex> mdDt, DevMess dm)
        {
            AddBlocks(dm, mdDt, null, "FIR");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitFIRNameList(List<ModIndex> mdDt, DevMess dm)
        {
            AddBlocks(dm, mdDt, null, "FIRNAME");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitL_FIRNameList(List<ModIndex> mdDt, DevMess dm)
        {
            AddBlocks(dm, mdDt, null, "L_FIRNAME");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAECChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {
            AddBlocks(dm, mdDt, listdef, "AEC");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitANCChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {
            AddBlocks(dm, mdDt, listdef, "ANC");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitEcho_Reveb_ChannelSet(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {
            AddBlocks(dm, mdDt, listdef, "ECHO_REVERB");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAI_AFC(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {
            AddBlocks(dm, mdDt, listdef, "AI_AFC");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InlitAI_ANS(List<ModIndex> mdDt, List<Param> listdef, DevMess dm)
        {
            AddBlocks(dm, mdDt, listdef, "AI_ANS");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAutoMix_In_Set> InlitAutoMixIn(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAutoMix_In_Set>(mdDt, listdef, "AUTOMIXIN");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAutoMix_In_Set_Ex> InlitAutoMixInEx(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAutoMix_In_Set_Ex>(mdDt, listdef, "AUTOMIXINEX");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProCameraTrackMicSet> InlitCameraTrackMicSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProCameraTrackMicSet>(mdDt, listdef, "CAMTRACKMIC");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProEQLock> InlitEQLock(List<ModIndex> mdDt)
        {
            return Build<ProEQLock>(mdDt, null, "EQLOCK");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDevBaudrate> InlitDevBaudrate(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProDevBaudrate>(mdDt, listdef, "BAUDRATE");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProCameraChannelSet> InlitCameraChannelSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProCameraChannelSet>(mdDt, listdef, "CAMCHANNEL");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCamTrackCommParamSet InlitCamTrackCommParamSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProCamTrackCommParamSet>(mdDt, listdef, "CAMTRACKCOMM").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProEcho_Set InlitEchoSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProEcho_Set>(mdDt, listdef, "ECHO").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProReverb_Set InlitReverb(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProReverb_Set>(mdDt, listdef, "REVERB").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitANC_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "ANCBP").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitReverb_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "REVERBBP").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProBypass InlitEcho_Bypass(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "ECHOBP").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCameraFunctionSet InlitCameraFunctionSet(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProCameraFunctionSet>(mdDt, listdef, "CAMFUNC").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProCameraStatusRead InlitCameraStatusRead(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProCameraStatusRead>(mdDt, listdef, "CAMSTATUS").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProAutoMix_Out_Set InlitAutoMixOut(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAutoMix_Out_Set>(mdDt, listdef, "AUTOMIXOUT").Values.FirstOrDefault();
        }

        #region ROUTE
        /// <summary>
        /// Only blocks whose module index appears among the ROUTE rows are overwritten, and all
        /// other blocks in devRel.Mess stay. devRel.Mess must already be set, for example by
        /// InlitDevMess.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitlRoute(DevRelatedInfo devRel)
        {
            // The route blocks of the device go back to the product's defaults.
            AddBlocks(devRel.Mess, CSysMess.ModuleDt[devRel.ModelID], ProductParams(devRel.ModelID), "ROUTE");
        }
        #endregion
        /// <summary>
        /// The counts are added to the values passed in rather than maximised. For example, GAIN
        /// channels IN1, IN2 and OUT1 raise inputNum by 2 and outputNum by 1, so running this and
        /// InlitChannelNames on the same counters counts each channel twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProGain> InlitGain(List<ModIndex> mdDt, List<Param> listdef, ref int inputNum, ref int outputNum, Dictionary<string, string> inputNames, Dictionary<string, string> outputNames, DevInterface itfc)
        {
            Dictionary<string, ProGain> gains = Build<ProGain>(mdDt, listdef, "GAIN");
            CountChannels(gains.Keys, ref inputNum, ref outputNum, inputNames, outputNames);
            return gains;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProGain InlitGGain(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProGain>(mdDt, listdef, "GGAIN").Values.FirstOrDefault();
        }

        /// <summary>
        /// A channel's band count is the length of its array. For example, 10 PEQ rows on IN1 and 8
        /// on OUT1 give inPeqCount 10 and outPeqCount 8 when both start at 0; a larger value passed
        /// in is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPeq[]> InlitPeq(List<ModIndex> mdDt, List<Param> listdef, ref int inPeqCount, ref int outPeqCount)
        {
            Dictionary<string, ProPeq[]> peqs = BuildArrays<ProPeq>(mdDt, listdef, "PEQ");
            foreach (KeyValuePair<string, ProPeq[]> p in peqs)
            {
                // Any channel not starting with "IN" counts toward the output maximum.
                if (p.Key.StartsWith("IN")) inPeqCount = Math.Max(inPeqCount, p.Value.Length);
                else outPeqCount = Math.Max(outPeqCount, p.Value.Length);
            }
            return peqs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirHlpf InlitFirHPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProFirHlpf>(mdDt, listdef, "FIRHPF").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirHlpf InlitFirLPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProFirHlpf>(mdDt, listdef, "FIRLPF").Values.FirstOrDefault();
        }

        /// <summary>
        /// Takes the first channel's band array, or an empty array when there are no FIRPEQ rows.
        /// PeqCount is overwritten rather than maximised, so it becomes 0 in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProFirPeq[] InlitFirPeq(List<ModIndex> mdDt, List<Param> listdef, ref int PeqCount)
        {
            ProFirPeq[] peqs = BuildArrays<ProFirPeq>(mdDt, listdef, "FIRPEQ").Values.FirstOrDefault() ?? new ProFirPeq[0];
            PeqCount = peqs.Length;
            return peqs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProHlpf> InlitHPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProHlpf>(mdDt, listdef, "HPF");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProHlpf> InlitLPF(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProHlpf>(mdDt, listdef, "LPF");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitComp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProRmsDrc>(mdDt, listdef, "COMP");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAGC> InlitAGC(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAGC>(mdDt, listdef, "AGC");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitExtender(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProRmsDrc>(mdDt, listdef, "EXT");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPeakDrc> InlitClip(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPeakDrc>(mdDt, listdef, "CLIP");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitClipBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "CLIPBP");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitCompBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "COMPBP");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitAGCBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "AGCBP");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitExtBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "EXTBP");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProRmsDrc> InlitNg(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProRmsDrc>(mdDt, listdef, "NG");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProBypass> InlitNgBp(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProBypass>(mdDt, listdef, "NGBP");
        }

        /// <summary>
        /// Public, and the module name can be changed, so rows of another module with the ProMixer
        /// layout are built the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, ProMixer> InlitMixer(List<ModIndex> mdDt, List<Param> defVarDt, string module = "MIXER")
        {
            return Build<ProMixer>(mdDt, defVarDt, module);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProChanel_Name_Set> InlitChannelNames(List<ModIndex> mdDt, List<Param> listdef, ref int inputnum, ref int outputnum, Dictionary<string, string> inputNames, Dictionary<string, string> outputNames, DevInterface itfc)
        {
            Dictionary<string, ProChanel_Name_Set> names = Build<ProChanel_Name_Set>(mdDt, listdef, "NAME");
            CountChannels(names.Keys, ref inputnum, ref outputnum, inputNames, outputNames);
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDelay> InlitDelay(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProDelay>(mdDt, listdef, "DELAY");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProAMPImpedance> InlitAMPImpedance(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAMPImpedance>(mdDt, listdef, "IMPEDANCE");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDigitalSignal> InlitDigitalSignal(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProDigitalSignal>(mdDt, listdef, "DIGITAL");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProInputMode> InlitInMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInputMode>(mdDt, listdef, "INMODE");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProInputMode> InitAudioNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInputMode>(mdDt, listdef, "AUDIONOISE");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDspVu> InlitVu(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProDspVu>(mdDt, listdef, "VU");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSineWave InlitSineWave(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProSineWave>(mdDt, listdef, "SINE").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPinkNoise InlitSineWave_DAP(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPinkNoise>(mdDt, listdef, "SINE").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPinkNoise InlitPinkNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPinkNoise>(mdDt, listdef, "PINK").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProWhiteNoise InlitWhiteNoise(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProWhiteNoise>(mdDt, listdef, "WHITE").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProRouteMode InlitRouteMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProRouteMode>(mdDt, listdef, "ROUTE").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInSrc InlitInSrc(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInSrc>(mdDt, listdef, "INSRC").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInputMode InlitNoiseMux(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInputMode>(mdDt, listdef, "NOISEMUX").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSpdifMd InlitSpdifMd(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProSpdifMd>(mdDt, listdef, "SPDIF").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProHiLevel InlitHiLevel(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProHiLevel>(mdDt, listdef, "HILEVEL").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProAuxMd InlitAuxMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProAuxMd>(mdDt, listdef, "AUX").Values.FirstOrDefault();
        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInSrcMix InlitSrcMix(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInSrcMix>(mdDt, listdef, "SRCMIX").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInAndMix InlitInAndMix(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInAndMix>(mdDt, listdef, "INANDMIX").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProOutMd> InlitOutMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProOutMd>(mdDt, listdef, "OUTMODE");
        }
        /// <summary>
        /// Turns each block key in dm into its module name through the model's name table and drops
        /// repeats. A key missing from that table throws KeyNotFoundException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> InitiMdList(DevMess dm)
        {
            Dictionary<uint, string> names = CSysMess.ModuleNameDt[(uint)dm.ModelNo];
            return dm.Blocks.Keys.Select(md => names[md]).Distinct().ToList();
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetValidValue(float value, string symbol)
        {
            // Limited to the range of the current product's parameter named symbol and put on its step.
            Param p = CSysMess.CurMess == null ? null : ProductParams((uint)CSysMess.CurMess.ModelNo).FirstOrDefault(x => x.parmname == symbol);
            // With no current device, or no parameter of that name for its product, the value is
            // returned unchanged.
            if (p == null) return value;
            // Clamps to the parameter's range; for example, with min -80 and max 12, an input of
            // 20 becomes 12.
            double v = Math.Max(p.minvalue, Math.Min(p.maxvalue, value));
            // Snaps to the nearest step counted from min. With min -80 and step 0.5, 3.3 gives
            // (83.3/0.5)=166.6, rounded to 167, so 3.5. Math.Round rounds halves to even, so 3.25
            // gives 166.5, then 166, then 3.0. A step of 0 or less only clamps.
            if (p.step > 0) v = p.minvalue + Math.Round((v - p.minvalue) / p.step) * p.step;
            return (float)v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProEqMode> InlitEqModeList(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProEqMode>(mdDt, listdef, "EQMODE");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProSignal_Presence> InitSignalPresence(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProSignal_Presence>(mdDt, listdef, "SIGNAL");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPhantomPower> InitInputPower(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPhantomPower>(mdDt, listdef, "PHANTOM");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProPriority_Input> InitPriorityInput(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPriority_Input>(mdDt, listdef, "PRIORITY");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProGain InlitMainGain(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProGain>(mdDt, listdef, "MAINGAIN").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProInputMode_460 InlitInputMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProInputMode_460>(mdDt, listdef, "INPUTMODE").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProFeedBackLevel> InitFeedBackLevel(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProFeedBackLevel>(mdDt, listdef, "FEEDBACKLEVEL");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProFeedBack> InitFeedBack(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProFeedBack>(mdDt, listdef, "FEEDBACK");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSwitch InitInSwitch(List<ModIndex> mdDt, List<Param> listdef, string paramName)
        {
            return Build<ProSwitch>(mdDt, listdef, paramName).Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProRemOut InitREMOUT(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProRemOut>(mdDt, listdef, "REMOUT").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProSelect InlitNoiseSource(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProSelect>(mdDt, listdef, "NOISESRC").Values.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProWorkMode> InlitWorkMode(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProWorkMode>(mdDt, listdef, "WORKMODE");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProSwitch> InlitNoiseSwitc(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProSwitch>(mdDt, listdef, "NOISESWITCH");
        }
        /// <summary>
        /// Keys run 0, 1, 2… in the dictionary's channel order, because the counter advances once
        /// per value as ToDictionary walks the values. The channel names are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<int, ProGPIO> InitGPIO(List<ModIndex> mdDt, List<Param> listdef)
        {
            int index = 0;
            return Build<ProGPIO>(mdDt, listdef, "GPIO").Values.ToDictionary(g => index++, g => g);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ProPresetLockParam InitPresetLockParam(List<ModIndex> mdDt, List<Param> listdef)
        {
            return Build<ProPresetLockParam>(mdDt, listdef, "PRESETLOCK").Values.FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, ProDeq[]> InlitDeq(List<ModIndex> mdDt, List<Param> listdef)
        {
            return BuildArrays<ProDeq>(mdDt, listdef, "DEQ");
        }
        /// <summary>
        /// When several rows share a channel type, the first in listdef order sets the name; rows
        /// without a channel type are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, string> InlitVirtualChannels(List<Param> listdef, string module)
        {
            // Channel to parameter name of the module's per-channel parameter rows.
            return listdef.Where(p => p.module == module && !string.IsNullOrEmpty(p.chntype)).GroupBy(p => p.chntype).ToDictionary(g => g.Key, g => g.First().parmname);
        }
        #region Commen func
        /// <summary>
        /// Lists each module that has at least one row on the channel, once, in first-seen order;
        /// an unknown channel gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetModules(List<ModIndex> mdDt, string channel)
        {
            return mdDt.Where(r => r.channel == channel).Select(r => r.module).Distinct().ToList();
        }
        #endregion

        #region 表驱动构建
        /// <summary>
        /// When the product is found, the stored list itself is returned, so a caller that changes
        /// it changes the shared map. A missing map or product gives a new empty list.
        /// </summary>
        private static List<Param> ProductParams(uint proid)
        {
            return CSysMess.ParamsDefMap != null && CSysMess.ParamsDefMap.TryGetValue(proid, out List<Param> list) ? list : new List<Param>();
        }

        /// <summary>
        /// The module's type name is resolved under the DevOperate namespace in the assembly that
        /// holds DevMess. The result is null both when the module has no entry and when the name
        /// matches no type, and AddBlocks skips the module in either case.
        /// </summary>
        private static Type BlockType(string module)
        {
            return CSysMess.ProductData.Blocks.TryGetValue(module, out string name) ? typeof(DevMess).Assembly.GetType("DevOperate." + name) : null;
        }

        /// <summary>
        /// A block of type t for one module row, holding the defaults of the product's parameter rows of that
        /// module (rows with a channel type apply to that channel only; parmname names the field).
        /// </summary>
        private static object NewBlock(Type t, List<Param> listdef, ModIndex row)
        {
            // Enum blocks start at 0, and other types need a public parameterless constructor. A
            // struct comes back boxed, and the SetValue calls below change that box, so the
            // defaults are kept in the returned object.
            object block = t.IsEnum ? Enum.ToObject(t, 0) : Activator.CreateInstance(t);
            // Module-wide rows and rows for this row's channel are applied in listdef order, so
            // the later row wins for the same field. A channel row overrides a general one only if
            // it comes after it.
            foreach (Param p in (listdef ?? new List<Param>()).Where(p => p.module == row.module && (string.IsNullOrEmpty(p.chntype) || p.chntype == row.channel)))
            {
                // Invariant culture makes "0.5" parse the same under any system locale. A null or
                // non-numeric defvalue throws here, before the field is looked up.
                double v = double.Parse(p.defvalue, CultureInfo.InvariantCulture);
                FieldInfo fi = t.GetField(p.parmname);
                // An enum block takes the whole value, truncated toward zero so 2.9 becomes 2, and
                // parmname is not consulted.
                if (t.IsEnum) block = Enum.ToObject(t, (int)v);
                else if (fi != null && fi.FieldType.IsArray)
                {
                    // The array must already be allocated by the type. Every element gets the same
                    // default, so one row sets all bands of an array field at once.
                    Array arr = (Array)fi.GetValue(block);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Convert.ChangeType(v, fi.FieldType.GetElementType()), i);
                }
                else if (fi != null) fi.SetValue(block, Convert.ChangeType(v, fi.FieldType));
            }
            return block;
        }

        /// <summary>The blocks of one module, one per channel, in row order.</summary>
        private static Dictionary<string, T> Build<T>(List<ModIndex> mdDt, List<Param> listdef, string module)
        {
            // Every group has at least one row, so Value[0] always exists and is the lowest-xh
            // row. Any further rows on that channel are built and then dropped.
            return BuildArrays<T>(mdDt, listdef, module).ToDictionary(p => p.Key, p => p.Value[0]);
        }

        /// <summary>The blocks of one module per channel (a channel with several rows, such as EQ bands, gets several).</summary>
        private static Dictionary<string, T[]> BuildArrays<T>(List<ModIndex> mdDt, List<Param> listdef, string module)
        {
            // OrderBy is stable and GroupBy keeps first-seen order. For example, rows IN1 xh 3,
            // OUT1 xh 2 and IN1 xh 1 give IN1 [xh 1, xh 3] first, then OUT1 [xh 2]. A null channel
            // throws, because a dictionary key cannot be null.
            return mdDt.Where(r => r.module == module).OrderBy(r => r.xh).GroupBy(r => r.channel)
                .ToDictionary(g => g.Key, g => g.Select(r => (T)NewBlock(typeof(T), listdef, r)).ToArray());
        }

        /// <summary>Puts a block for each row of the module into dm, by module index.</summary>
        private static void AddBlocks(DevMess dm, List<ModIndex> mdDt, List<Param> listdef, string module)
        {
            Type t = BlockType(module);
            // A module with no block type adds nothing and raises no error.
            if (t == null) return;
            // Blocks are keyed by module index in mdDt order, not xh order, so a later row with
            // the same index replaces the earlier block.
            foreach (ModIndex row in mdDt.Where(r => r.module == module)) dm.Blocks[row.mdindex] = NewBlock(t, listdef, row);
        }

        /// <summary>
        /// Channels starting with neither "IN" nor "OUT" are ignored. The name maps send a channel
        /// to itself, so across calls a repeated channel leaves one entry while the counts still
        /// grow.
        /// </summary>
        private static void CountChannels(IEnumerable<string> channels, ref int inputNum, ref int outputNum, Dictionary<string, string> inputNames, Dictionary<string, string> outputNames)
        {
            foreach (string ch in channels)
            {
                if (ch.StartsWith("IN")) { inputNum++; inputNames[ch] = ch; }
                else if (ch.StartsWith("OUT")) { outputNum++; outputNames[ch] = ch; }
            }
        }

        /// <summary>
        /// Every name must be a top-level property of the JSON; a missing one yields a null token
        /// and the conversion fails. Repeated names make ToDictionary throw ArgumentException.
        /// </summary>
        private static Dictionary<string, DataTable> LoadTables(params string[] names)
        {
            JObject data = JObject.Parse(File.ReadAllText(CSysMess.ProductDataPath));
            return names.ToDictionary(n => n, n => data[n].ToObject<DataTable>());
        }
        #endregion
    }
}
