using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppControl;
using APDefine.B3;
using APDefine.NP;
using DevOperate;

namespace APDefine
{
    /// <summary>
    /// The device link of the small FIR (FIN) page (FrmFIR): the current device, its FIN bands and the FIN
    /// coefficient file. FIN channel n is the device's n-th FIR row (module index order); band b of it is chunk b
    /// of that channel's FIR transfer (FirTransfer: PL_FUN_FIR_DATA_SET, then PL_FUN_FIR_SET_END), so the one
    /// core carries it and a PL_FUN_FIR_DATA_GET reads every band back.
    /// </summary>
    public static class UP_SET
    {
        /// <summary>A FIN coefficient file has been loaded (LoadSmallFIRCoeffFile); the page's jobs wait for it.</summary>
        public static bool LOAD_FIN_COEF_COMPLETE;
        /// <summary>The current device's model holds its AEC (ANC) level block: the AFC/AEC/ANC page shows its tabs for it.</summary>
        public static bool LOAD_AEC_COEF_COMPLETE { get { return DevCmd.Row(CSysMess.CurMess, G3SMDefine.DM_AEC_FIN_ADDR, "ALL") != null; } }
        public static bool LOAD_ANC_COEF_COMPLETE { get { return DevCmd.Row(CSysMess.CurMess, G3SMDefine.DM_ANC_FIN_ADDR, "ALL") != null; } }
        public static readonly UpDevEQ wDevEQ = new UpDevEQ();
        public static readonly UpKernal wKernal = new UpKernal();
        /// <summary>The kernel the refresh calls act on: the same one.</summary>
        public static UpKernal wPCKernal { get { return wKernal; } }
        public static int CurDevGroupType;
        public static UpDevice curdev = APCommonMethod.DefaultMethod.GetCurDevice(CurDevGroupType);
        /// <summary>The device whose channels the page shows: the current one.</summary>
        public static string InChannelGuid { get { return CSysMess.CurDevRel?.Guid; } }
        /// <summary>The page's window: told the FIN channel that has been read back (SET_NOTIFY_WND).</summary>
        public static Action<int> hWnd;

        internal static bool Online(DevRelatedInfo rel)
        {
            return rel != null && TcpOpr.ditTcpObj.TryGetValue(rel.Guid ?? "", out var session) && session.IsConnected;
        }
    }

    /// <summary>The FIN bands of the current device: their bypass and their tap counts.</summary>
    public class UpDevEQ
    {
        /// <summary>Taps of each band of the device Key, by (channel, band), as read back or last sent; a bypassed band has one.</summary>
        private readonly ConcurrentDictionary<(int, int), int> taps = new ConcurrentDictionary<(int, int), int>();
        /// <summary>The coefficients loaded to each band, by (device, channel, band): what a band gets back when its bypass is released.</summary>
        private readonly ConcurrentDictionary<(string, int, int), float[]> loaded = new ConcurrentDictionary<(string, int, int), float[]>();
        /// <summary>The device whose bands the table holds (UpCoord.SelectNotityB3).</summary>
        public string Key { get; private set; }

        public UpDevEQ()
        {
            DataReceive.Inst.FirGetDataEvent += (rel, fir) =>
            {
                int channel = ChannelOf(rel, fir.Channel);
                if (channel >= 0) taps[(channel, fir.Index)] = fir.Data.Length;
            };
            DataReceive.Inst.FirGetEvent += (rel, param, chunk) =>
            {
                int channel = ChannelOf(rel, (ushort)param.channlIndex);
                if (channel >= 0 && chunk == Order.FINISHED_CHK) UP_SET.wKernal.Notify?.Invoke(channel);
            };
        }

        private int ChannelOf(DevRelatedInfo rel, ushort mdindex)
        {
            B3Model3024 model = rel != null && rel.Guid == Key ? B3Model3024.Of(rel.Mess) : null;
            return model == null ? -1 : model.Channels.FindIndex(f => f.channlIndex == mdindex);
        }

        /// <summary>Makes key the device of the table; the table starts over when it changes.</summary>
        public void Select(string key)
        {
            if (key != Key) taps.Clear();
            Key = key;
        }

        /// <summary>1 when the band is bypassed, else its tap count (0: nothing loaded or not read yet).</summary>
        public int GetTap(int band, int channel)
        {
            return taps.TryGetValue((channel, band), out int n) ? n : 0;
        }

        /// <summary>
        /// Bypasses a band of the current device (one tap of 1: the signal passes unchanged) or releases it (the
        /// coefficients loaded to it, none if nothing was). Only a change is sent.
        /// </summary>
        public bool SetFINBypass(int band, int channel, bool bypass)
        {
            DevRelatedInfo rel = CSysMess.CurDevRel;
            if (rel == null || bypass == (GetTap(band, channel) == 1)) return false;
            float[] coefs = bypass ? new[] { 1f } : loaded.TryGetValue((rel.Guid, channel, band), out float[] c) ? c : new float[0];
            return Send(rel, band, channel, coefs);
        }

        /// <summary>Loads coefficients to a band of a device's FIN channel.</summary>
        public bool LoadBand(DevRelatedInfo rel, int band, int channel, float[] coefs)
        {
            if (!Send(rel, band, channel, coefs)) return false;
            loaded[(rel.Guid, channel, band)] = coefs;
            return true;
        }

        private bool Send(DevRelatedInfo rel, int band, int channel, float[] coefs)
        {
            B3Model3024 model = B3Model3024.Of(rel.Mess);
            if (model == null || channel < 0 || channel >= model.Channels.Count || band < 0 || band >= B3define.SMALL_FINMAXBAND || coefs.Length > Order.FIR_LEN) return false;
            ushort md = (ushort)model.Channels[channel].channlIndex;
            Select(rel.Guid);
            if (!FirTransfer.WriteChunk(rel.Guid, md, band, coefs) || !FirTransfer.End(rel.Guid, md, B3define.SMALL_FINMAXBAND)) return false;
            taps[(channel, band)] = coefs.Length;
            return true;
        }

        /// <summary>Reads every band of a FIN channel of the current device back; the kernel's Notify is told the channel at the end.</summary>
        public bool ReadFIN(int channel)
        {
            DevRelatedInfo rel = CSysMess.CurDevRel;
            B3Model3024 model = B3Model3024.Of(rel?.Mess);
            if (model == null || channel < 0 || channel >= model.Channels.Count) return false;
            Select(rel.Guid);
            for (int b = 0; b < B3define.SMALL_FINMAXBAND; b++) taps.TryRemove((channel, b), out _);
            return FirTransfer.Read(rel.Guid, (ushort)model.Channels[channel].channlIndex, B3define.SMALL_FINMAXBAND * (int)Order.FIR_LEN);
        }
    }

    /// <summary>The FIN coefficient file (its coefficient sets, the presets) and the loads to the bands.</summary>
    public class UpKernal
    {
        /// <summary>The coefficient sets of the file loaded last, in file order.</summary>
        public readonly List<float[]> Presets = new List<float[]>();
        /// <summary>The current small FIR: row 0 the names, row 1 the selections of the last load (preset, window, channels, low, high).</summary>
        private readonly string[,] firInfo = { { "Preset", "Window", "Chn", "FL", "FH" }, { "0", "0", "0", "0", "0" } };
        /// <summary>Asks for a file name (true: a file to write); null when cancelled. The page sets it.</summary>
        public Func<bool, string> AskFileName;
        /// <summary>Told the FIN channel read back (UP_USBControl.SET_NOTIFY_WND).</summary>
        public Action<int> Notify;

        public string[,] GetCurrentFIRInfo()
        {
            return firInfo;
        }

        /// <summary>
        /// Loads preset presetN, shaped by window dataN (FirDesign's: 0 rectangular, 1 Hann, 2 Hamming, 3 Blackman), to
        /// band band of FIN channel channel of the device with address devAddr and chip chipId (the current one first).
        /// </summary>
        public bool DevLoadSmallFINCoeff(int band, int presetN, int dataN, int chanN, int fln, int fhn, uint channel, int devAddr, string chipId)
        {
            DevRelatedInfo rel = CSysMess.GuidAndDevRel.Values.Where(r => r.LinkID == devAddr && r.Mess != null && r.Mess.CtrChipID.ToString() == chipId)
                .OrderBy(r => r != CSysMess.CurDevRel).FirstOrDefault();
            if (rel == null || presetN < 0 || presetN >= Presets.Count) return false;
            float[] set = Presets[presetN];
            float[] coefs = set.Select((c, n) => (float)(c * FirDesign.Window(dataN, 0, n, set.Length))).ToArray();
            return UP_SET.wDevEQ.LoadBand(rel, band, (int)channel, coefs);
        }

        /// <summary>Loads a FIN coefficient file (asked for when none is given); the page's jobs start once one is loaded.</summary>
        public bool LoadSmallFIRCoeffFile(string fileName = null)
        {
            fileName = fileName ?? AskFileName?.Invoke(false);
            if (fileName == null) return false;
            List<float[]> sets = SmallFirFile.Read(fileName);
            if (sets == null) return false;
            Presets.Clear();
            Presets.AddRange(sets);
            UP_SET.LOAD_FIN_COEF_COMPLETE = true;
            return true;
        }

        /// <summary>Saves the coefficient sets held to a file (asked for when none is given).</summary>
        public bool SaveSmallFineCoeffFile(string fileName = null)
        {
            fileName = fileName ?? AskFileName?.Invoke(true);
            if (fileName == null) return false;
            SmallFirFile.Write(fileName, Presets);
            return true;
        }
    }

    /// <summary>
    /// A FIN coefficient file: its coefficient sets one after the other, one value a line (FirTransfer.FormatCoef),
    /// a blank line between two sets.
    /// </summary>
    public static class SmallFirFile
    {
        /// <summary>The sets of a file; null when it cannot be read or a line is not a number.</summary>
        public static List<float[]> Read(string fileName)
        {
            List<float[]> sets = new List<float[]>();
            List<float> set = new List<float>();
            try
            {
                foreach (string line in File.ReadAllLines(fileName).Concat(new[] { "" }))
                {
                    if (!string.IsNullOrWhiteSpace(line))
                        set.Add(float.Parse(line.Trim(), System.Globalization.CultureInfo.InvariantCulture));
                    else if (set.Count > 0)
                    {
                        sets.Add(set.ToArray());
                        set.Clear();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return sets;
        }

        public static void Write(string fileName, IEnumerable<float[]> sets)
        {
            File.WriteAllText(fileName, string.Join(Environment.NewLine + Environment.NewLine,
                sets.Select(s => string.Join(Environment.NewLine, s.Select(FirTransfer.FormatCoef)))) + Environment.NewLine);
        }
    }

    /// <summary>The refresh calls of the page after it has switched the device.</summary>
    public static class UP_USBControl
    {
        /// <summary>Makes the current device the one of the FIN table: 0 when it has a session, else 1.</summary>
        public static int REFRESH_MESSAGE(UpKernal kernal)
        {
            DevRelatedInfo rel = CSysMess.CurDevRel;
            if (!UP_SET.Online(rel)) return 1;
            UP_SET.wDevEQ.Select(rel.Guid);
            return 0;
        }

        public static void SET_NOTIFY_WND(UpKernal kernal, Action<int> wnd)
        {
            kernal.Notify = wnd;
        }

        /// <summary>Reads every FIN channel of the current device back.</summary>
        public static void REFRESH_SYSTEM_PARAM(UpKernal kernal)
        {
            B3Model3024 model = GetModelInfo.Model;
            for (int c = 0; model != null && c < model.Channels.Count; c++) UP_SET.wDevEQ.ReadFIN(c);
        }
    }

    /// <summary>Selection of the device the page works on, and its messages.</summary>
    public static class UpCoord
    {
        /// <summary>A message for the user (the page shows it).</summary>
        public static event Action<DevMess> MessShown;

        /// <summary>Makes the device (its key) the current one.</summary>
        public static void SelectNotityCoord(string fullName)
        {
            if (!CSysMess.GuidAndDevRel.TryGetValue(fullName, out DevRelatedInfo rel)) return;
            CSysMess.CurMess = rel.Mess;
            CSysMess.CurDevRel = rel;
        }

        /// <summary>Makes the device (its key) the one whose FIN bands the table holds.</summary>
        public static void SelectNotityB3(string fullName)
        {
            UP_SET.wDevEQ.Select(fullName);
        }

        public static void ShowMess(DevMess mess)
        {
            MessShown?.Invoke(mess);
        }
    }

    public class APCommonMethod
    {
        public static readonly APCommonMethod DefaultMethod = new APCommonMethod();

        public UpDevice GetCurDevice(int groupType)
        {
            return new UpDevice();
        }
    }

    /// <summary>The current device as the page addresses it: its link address and control chip.</summary>
    public class UpDevice
    {
        public int DevAdress { get { return OPType.GetDevAdress(); } }
        public string ChipIDStr { get { return CSysMess.CurDevRel?.Mess?.CtrChipID.ToString(); } }

        /// <summary>The devices with the one of key first; null for a device not found.</summary>
        public DevGroupInfo Item(string key)
        {
            return key != null && CSysMess.GuidAndDevRel.TryGetValue(key, out DevRelatedInfo rel) ? new DevGroupInfo(rel) : null;
        }
    }

    public static class OPType
    {
        /// <summary>The link address of the device operated on: the current one.</summary>
        public static int GetDevAdress()
        {
            return CSysMess.CurDevRel?.LinkID ?? 0;
        }
    }

    /// <summary>The AEC and ANC level blocks (modules) of the AFC/AEC/ANC page: a change to one refreshes only its panel (DevRelatedInfo.DMAdr).</summary>
    public static class G3SMDefine
    {
        public const string DM_AEC_FIN_ADDR = "AECLEVEL", DM_ANC_FIN_ADDR = "ANCLEVEL";
    }

    /// <summary>What CSysMess last reported of a device (DevMess.Operate): its selection (CurDeviceChanged) or one of its blocks (CurDMChanged).</summary>
    public enum DEVOPType { MESS_INFO, MESS_DM }

    public static class COMMESS
    {
        public const int INTERR_FAILURE = 1;
    }
}

namespace APDefine.NP
{
    /// <summary>A device and the other devices found, by channel: channel 0 is the device itself.</summary>
    public class DevGroupInfo
    {
        private readonly List<DevByChannel> channels;

        public DevGroupInfo(DevRelatedInfo first)
        {
            var all = new Dictionary<string, DevByChannel>();
            channels = new[] { first }.Concat(CSysMess.GuidAndDevRel.Values.Where(r => r != first))
                .Select(r => new DevByChannel { FullName = r.Guid, Uproj = new UpProj { DevAdd = r.LinkID }, AllDevByChannel = all }).ToList();
            foreach (DevByChannel d in channels) all[d.FullName] = d;
        }

        public DevByChannel GetDevByChannel(int channel)
        {
            return channel >= 0 && channel < channels.Count ? channels[channel] : null;
        }
    }

    public class DevByChannel
    {
        /// <summary>The device's key.</summary>
        public string FullName;
        public UpProj Uproj;
        /// <summary>Every device of the group, by key.</summary>
        public Dictionary<string, DevByChannel> AllDevByChannel;
    }

    public class UpProj
    {
        public int DevAdd;
    }
}

namespace APDefine.B3
{
    public static class B3define
    {
        /// <summary>Bands of a FIN channel.</summary>
        public const int SMALL_FINMAXBAND = 16;
    }

    /// <summary>A device's FIN model: its FIR rows in module index order are the FIN channels.</summary>
    public class B3Model3024
    {
        public readonly DevMess Dm;
        public readonly List<FIRParam> Channels;

        private B3Model3024(DevMess dm)
        {
            Dm = dm;
            Channels = dm._dicFir.Values.OrderBy(f => f.channlIndex).ToList();
        }

        /// <summary>The FIN model of a device; null when it has no FIR rows.</summary>
        public static B3Model3024 Of(DevMess dm)
        {
            return dm == null || dm._dicFir.Count == 0 ? null : new B3Model3024(dm);
        }

        /// <summary>Forgets the block last changed of the device (DevMess.Mess).</summary>
        public void ClearDevCurModule()
        {
            Dm.Mess = null;
        }
    }

    /// <summary>The FIN model of the current device.</summary>
    public static class GetModelInfo
    {
        public static B3Model3024 Model { get { return B3Model3024.Of(CSysMess.CurMess); } }
        public static object Inner { get { return Model; } }
    }
}

namespace DevOperate
{
    public partial class DevMess
    {
        /// <summary>A message for the user (UpCoord.ShowMess): its level (COMMESS) and text.</summary>
        public int ErrorLevel;
        public string StrMess;
        public APDefine.DEVOPType Operate;
    }

    public partial class DevRelatedInfo
    {
        /// <summary>The module of the block last changed (CSysMess.DMChanged).</summary>
        public string DMAdr;
    }
}
