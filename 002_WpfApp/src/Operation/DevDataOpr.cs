/*
 * Reads and writes device parameters through one shared instance, Inst. BeginRead marks a device
 * as being read; then, on a worker task, GetAllDevData flags the device's parameters, sends any
 * queued FIR frames through ReadFIR and asks the device for all its data. The answers (received
 * blocks, error acknowledgements and preset information) come back through static events into
 * ReadAnswered, which counts them per device in readAnswers, drives FrmProgress and raises
 * ReadDevFinished. FIR frames are sent in order, and the receive events advance a per-device index
 * in devCounter. Other methods load or save factory settings, import and export FIR coefficient
 * files, copy input channels between devices, refresh devices and synchronise channels through the
 * device service.
 */
using System;
using System.Linq;
using System.Threading;
using DevOperate;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using WpfApp.Form.SubForm;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Timers;
using Newtonsoft.Json;
using AppHelper;

namespace WpfApp.Operation
{
    /// <summary>
    /// 本类主要实现系数的读取及其写入功能
    /// </summary>
    public partial class DevDataOpr
    {
        /// <summary>
        /// 读取数据的标记代号
        /// </summary>
        public enum ReadMark
        {
            /// <summary>
            /// 设备上线
            /// </summary>
            Online,
            /// <summary>
            /// 读取设备中的预置节目和温度状态
            /// </summary>
            Read,
            /// <summary>
            /// 读取设备中的出厂设置
            /// </summary>
            LoadFact,
            /// <summary>
            /// 保存出厂设置到设备中
            /// </summary>
            SaveFact,
            /// <summary>
            /// 读出配置文件中的数据
            /// </summary>
            LoadFile,
            /// <summary>
            /// 复制
            /// </summary>
            Copy,
            /// <summary>
            /// 读取所有设备
            /// </summary>
            ReadAll,
            /// <summary>
            /// 刷新系统属性
            /// </summary>
            Refresh,
            /// <summary>
            /// 读取通道中的
            /// </summary>
            LoadChannel,
            /// <summary>
            /// 复制通道
            /// </summary>
            CopyChannel
        }
        /// <summary>
        /// Created with the type, so the constructor's event subscriptions are made once for Inst;
        /// any further instance would subscribe its own handlers as well.
        /// </summary>
        private static DevDataOpr _inst = new DevDataOpr();
        public static DevDataOpr Inst { get { return _inst; } }

        /// <summary>
        /// Elapsed checks for four seconds of silence since lastTime.
        /// </summary>
        private System.Timers.Timer tmTimeOut;
        /// <summary>
        /// Time the last FIR frame was sent; the timeout checks measure from it.
        /// </summary>
        private DateTime lastTime = DateTime.Now;
        /// <summary>
        /// Frames that the private ReadFIR writes to _savePath; at most 386 of them are kept.
        /// </summary>
        Queue<DataFrame> _tempDic;


        bool _isRead;            //是否读取设置
        bool _isDisConect;       // 是否断开连接

        /// <summary>
        /// GUIDs of devices with a read running, mapped to the kind of read. It is also the lock
        /// object of BeginRead and SetIsCancel.
        /// </summary>
        ConcurrentDictionary<string, ReadMark> devReadMark;
        /// <summary>
        /// Row of each preset group that GeneralDevParam and GetReadAllDevData read;
        /// GetReadAllDevData sets it to 0.
        /// </summary>
        byte _presentNo;            //当前预置号
        string _savePath;        //保存目录
        DevFactory _fac = null;       //出厂设置, _fac.only 表示是否回读完成，_fac.State:表示出厂设置的状态
        public bool IsCancel = false;  //用于复制数据时的取消标志
        private int RecAckTimes = 0; //重发次数
        private Stopwatch stopwatch;

        /// <summary>
        /// Frame queues waiting to be sent, one per device GUID; the public ReadFIR replaces the
        /// dictionary when a read starts.
        /// </summary>
        Dictionary<string, Queue<DataFrame>> _tempDicList;
        ConcurrentQueue<int> devFrameCount;
        private bool IsTimeOut = false;
        /// <summary>
        /// GUID of the device whose frames are being sent; it is cleared when a device reports
        /// FINISHED_CHK.
        /// </summary>
        private string ReadingKey;

        /// <summary>
        /// Hooks the static receive events, so acknowledgements, received blocks, preset
        /// information and devices going offline all reach the read bookkeeping below. The timer
        /// ticks every second but isn't started here.
        /// </summary>
        public DevDataOpr()
        {
            devReadMark = new ConcurrentDictionary<string, ReadMark>();
            _tempDic = new Queue<DataFrame>();
            _tempDicList = new Dictionary<string, Queue<DataFrame>>();
            devFrameCount = new ConcurrentQueue<int>();
            stopwatch = new Stopwatch();
            tmTimeOut = new System.Timers.Timer(1000);
            tmTimeOut.Elapsed += TmTimeOut_Elapsed;
            DataReceive.RecAckEvents += RecAckEvents;
            CSysMess.CurDMChanged += DevBlockChanged;
            // Preset information counts as one answer with no block; it is the "+ 1" in
            // ReadAnswered's total.
            DataReceive.PresetValidGet += key => ReadAnswered(MainWindow.DevRelated.FirstOrDefault(d => d.Guid == key), null);
            TcpOpr.DevOffLine += StopMonitorDev;
        }

        /// <summary>
        /// Compares only the second-of-minute and the milliseconds of both times, and adds a minute
        /// when the difference is negative. For example, last at 58.000 s and now at 2.500 s gives
        /// 2500 - 58000 + 60000 = 4500 ms, which is over the 4000 ms limit, so IsTimeOut is set and
        /// the timer stops.
        /// </summary>
        private void TmTimeOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (lastTime == null) return;
            int startms = ((DateTime.Now.Second * 1000) + DateTime.Now.Millisecond);
            int lastms = ((lastTime.Second * 1000) + lastTime.Millisecond);
            int timeexp = startms - lastms;
            if (timeexp < 0)
                timeexp = timeexp + 60000;
            if (timeexp > 4000) //当前时间大于最后一次接收时间+4秒
            {
                IsTimeOut = true;
                DevDataOpr.Inst.tmTimeOut.Stop();
            }
        }

        /// <summary>
        /// Always the main window's shared progress window.
        /// </summary>
        private Form.SubForm.FrmProgress FrmProgress
        {
            get
            {
                return MainWindow.FrmProgress;
            }
        }

        #region 读数公用方法
        /// <summary>
        /// Per-device index of the next FIR frame to send.
        /// </summary>
        ConcurrentDictionary<string, int> devCounter = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// True after LoadFile and false after SaveFactory.
        /// </summary>
        public bool IsRead { get { return _isRead; } set { _isRead = value; } }
        #endregion

        #region 设置设备相关信息
        private void RecAckEvents(string key, uint err)
        {
            // An unknown key still reaches ReadAnswered with null on an error, and ReadAnswered
            // ignores it.
            DevRelatedInfo dev = MainWindow.DevRelated.FirstOrDefault(d => d.Guid == key);
            if (dev != null)
            {
                dev.NET_Exact.NetErrStatus = err;
            }
            if (err != 0) ReadAnswered(dev, null); // a block the device doesn't hold answers with an error
        }

        /// <summary>The blocks of each device whose read-all runs that have answered.</summary>
        ConcurrentDictionary<string, HashSet<object>> readAnswers = new ConcurrentDictionary<string, HashSet<object>>();

        private void DevBlockChanged(string key, DevRelatedInfo rel, DevMess dm)
        {
            // Only successful receives count. dm.Mess is the block that answered, so the same
            // block answering twice counts once.
            if (dm.MessType == DevOperate.MessageObjs.DevMessType.ReceiveSuccess) ReadAnswered(rel, dm.Mess);
        }

        /// <summary>Counts an answer of a read-all; once the preset information and every block of the device answered, ReadDevFinished.</summary>
        private void ReadAnswered(DevRelatedInfo rel, object block)
        {
            // Returns when the device is unknown or has no read-all running, that is, no entry
            // made by GetAllDevData.
            if (rel == null || !readAnswers.TryGetValue(rel.Guid, out HashSet<object> got)) return;
            int count;
            lock (got)
            {
                // Blocks count once each, while every null answer (preset information or an error
                // acknowledgement) adds a fresh object and counts again. A device with 3 blocks
                // needs 4 distinct entries.
                got.Add(block ?? new object());
                count = got.Count;
            }
            // Below the total, only the progress is updated. At the total, the TryRemove below
            // succeeds for one caller only, so concurrent last answers raise ReadDevFinished once.
            if (count < rel.devMess.Blocks.Count + 1)
            {
                ShowProgress(rel, count);
                return;
            }
            // The read is done: a later BeginRead (a reconnect) reads the device again.
            if (readAnswers.TryRemove(rel.Guid, out _))
            {
                // Removing the mark lets BeginRead start again; readAnswers no longer holds the
                // device, so StopMonitorDev leaves the progress window alone.
                StopMonitorDev(rel.Guid);
                ShowProgress(rel, count);
                ReadDevFinished?.Invoke(rel);
            }
        }

        /// <summary>FrmProgress shows the answers of rel's read (of its blocks and preset information) while a read runs; it hides after the last read.</summary>
        private void ShowProgress(DevRelatedInfo rel, int count)
        {
            // Runs on the UI thread without waiting; when there is no main window, nothing is
            // shown.
            MainWindow.Form?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (rel != null)
                {
                    // The total is the block count plus one for the preset information.
                    FrmProgress.Total = rel.devMess.Blocks.Count + 1;
                    FrmProgress.Value = count;
                }
                // The window hides only when no device has a read-all left; a null rel (from
                // StopMonitorDev) only updates the visibility.
                if (readAnswers.IsEmpty)
                    FrmProgress.Hide();
                else if (!FrmProgress.IsVisible)
                {
                    FrmProgress.Owner = MainWindow.Form;
                    FrmProgress.Show();
                }
            }));
        }

        /// <summary>
        /// 设置通道预置
        /// </summary>
        public void SetChannelPreset(DevMess dm, string chan)
        {
            // Casts the channel's entry to its preset rows; any other stored type gives null.
            dm._devPreset = dm._dicPreset[chan] as List<Param[][]>;
        }
        #endregion

        #region 加载几种方式读入的设备参数，并根据枚举传入
        public void LoadFactory(DevMess dm, string path)
        {
            // Builds the factory settings from path and loads them like any other file.
            DevFactory fac = new DevFactory(path);
            LoadFile(dm, fac);
        }

        public void LoadFile(DevMess dm, DevFactory fac)
        {
            _savePath = "";  //导入设备时，不带实际文件名
            _fac = fac;
            // The factory settings are also kept per device GUID in Para.DevFac when both exist.
            if (dm?.GUID != null && fac != null) Para.DevFac[dm.GUID] = fac;
            _isRead = true;
            dm._isSyning = true;
            // With factory data, _dicPreset is rebuilt from it. Each channel named by a preset
            // group collects the values of the matching fac.One entries, and gets fac.Two appended
            // when the ASCII name in fac.Two["Name"] equals the channel name.
            if (fac != null)
            {
                //使用前，先把这个属性清空，不要原来的参数
                Dictionary<string, ArrayList> tmp = new Dictionary<string, ArrayList>();
                foreach (Param[][] pms in dm._devPreset)
                {
                    Param[] p = pms[0];
                    // Groups whose first parameter is empty have no channel name and are skipped.
                    if (p[0] == null) continue;
                    string channame = (p[0] as StringParam).ChnName;
                    foreach (DevPreset oneitem in fac.One)
                    {
                        if (oneitem.Chane != channame)
                            continue;
                        if (tmp.ContainsKey(channame))
                        {
                            tmp[channame].Add(oneitem.Value);
                        }
                        else
                        {
                            ArrayList bin = new ArrayList();
                            bin.Add(oneitem.Value);
                            tmp.Add(channame, bin);
                        }
                    }
                    // Channels that don't match fac.Two still keep the fac.One values gathered
                    // above.
                    if (Encoding.ASCII.GetString((byte[])fac.Two["Name"]) != channame)
                        continue;
                    // The Name parameters of every group are set to 65535 first and then to the
                    // stored name bytes, so the name bytes are what remains.
                    reSetust(65535, "Name", dm);
                    reSetust((byte[])fac.Two["Name"], "Name", dm);

                    if (tmp.ContainsKey(channame))
                    {
                        tmp[channame].Add(fac.Two);
                    }
                    else
                    {
                        ArrayList blist = new ArrayList();
                        blist.Add(fac.Two);
                        tmp.Add(channame, blist);
                    }
                }
                // _dicPreset is replaced only when something matched; TotalRowCount becomes the
                // number of channels kept.
                if (tmp.Count > 0)
                {
                    dm._dicPreset.Clear();
                    foreach (var item in tmp)
                        dm._dicPreset.Add(item.Key, item.Value);
                    dm.TotalRowCount = tmp.Count;
                }
            }

            // Pushes every row of every group to the UI. Parameters with Oper "N" take their
            // current value as the original, and the first row's changed flags are cleared, so
            // nothing loaded here counts as an edit.
            foreach (Param[][] d in dm._devPreset)
            {
                Param[] p = d[0];
                if (p == null) continue;

                foreach (Param oneparam in p)
                {
                    oneparam.KeyChanged = false;
                }
                //加载第一预置的数值，各通道的值都设置为该值
                foreach (Param[] pa in d)
                {
                    if (pa == null) continue;
                    foreach (Param pp in pa)
                    {
                        if (pp.FromProperty.Oper == "N")
                            pp.FromProperty.OldValue = pp.FromProperty.Value; //重置原值
                    }
                    OperationUi.FromParam(pa); //将参数读进UI
                }
                // Set false after each group, so when there are no groups it stays true from
                // above.
                dm._isSyning = false;
            }
        }

        /// <summary>
        /// 保存数据先初始化,加载第1预设器数值进用户界面
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="fileName"></param>
        public void SaveFactory(DevMess dm, string fileName)
        {
            // With no file name, only the first group that has a first row is pushed to the UI,
            // and then the loop stops.
            if (String.IsNullOrWhiteSpace(fileName))//先加载第1个预置
            {
                foreach (Param[][] d in dm._devPreset)
                {
                    Param[] p = d[0];
                    if (p == null) continue;
                    //加载第一预置的数值，各通道的值都设置为该值
                    foreach (Param[] pa in d)
                    {
                        if (pa == null) continue;
                        foreach (Param pp in pa)
                        {
                            if (pp.FromProperty.Oper == "N")
                                pp.FromProperty.OldValue = pp.FromProperty.Value; //重置原值
                        }
                        OperationUi.FromParam(pa);
                    }
                    break;
                }
            }
            // A later save writes to _savePath; an empty name leaves it empty, and the private
            // ReadFIR then writes no file.
            _isRead = false;
            _savePath = fileName;
            dm._isSyning = true;
        }


        #endregion


        #region 保存数据到文件
        /// <summary>
        /// 从文件导入通道的FIR系数
        /// </summary>
        /// <param name="devRel">设备信息</param>
        /// <param name="chan">通道类型</param>
        /// <param name="realfile">实际文件名</param>
        /// <param name="OrderItems"></param>
        /// <returns>导入成功返回真</returns>
        public static bool InputFir(DevRelatedInfo devRel, string chan, string realfile, uint[] OrderItems = null)
        {
            bool res = false;
            // A failed read (res false) returns false before the device is touched.
            List<float> coefList = GetFile(realfile, ref res);
            if (!res) return false;
            DevMess dm = devRel.devMess;
            // Returns false when the channel is empty or unknown, isn't an FIRParam, or has no
            // coefficient list. Otherwise all coefficients are replaced by the file's, in file
            // order.
            if (string.IsNullOrEmpty(chan) || !dm._dicFir.ContainsKey(chan)) return false;
            FIRParam firParam = dm._dicFir[chan] as FIRParam;
            if (firParam == null || firParam.FirValue == null) return false;
            firParam.FirValue.Clear();
            foreach (float coef in coefList)
                firParam.FirValue.Add(coef);
            return true;
        }

        /// <summary>
        /// 读取文件中的系数
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="res">是否读取成功</param>
        /// <returns>系数列表</returns>
        private static List<float> GetFile(string fileName, ref bool res)
        {
            return FirTransfer.ReadFile(fileName, ref res);
        }

        /// <summary>
        /// 以流操作方式写入TXT
        /// </summary>
        /// <param name="devRel">设备信息</param>
        /// <param name="chn">通道</param>
        public static void WriteFir(DevRelatedInfo devRel, string chn = null)
        {
            DevMess dm = devRel.devMess;
            // For one channel, each stored coefficient is written on its own line to the channel's
            // FirFileName; an unknown channel writes nothing.
            if (!string.IsNullOrEmpty(chn))//当通道内容不为空，选择单个通道导入文件
            {
                if (dm._dicFir.ContainsKey(chn))
                {
                    FIRParam firParam = dm._dicFir[chn] as FIRParam;
                    string s = "";
                    if (firParam.FirValue != null)
                    {
                        using (StreamWriter writer = new StreamWriter(firParam.FirFileName))
                        {
                            for (int i = 0; i < firParam.FirValue.Count; i++)
                            {
                                s = FirTransfer.FormatCoef(firParam.FirValue[i]);
                                writer.WriteLine(s);
                            }
                        }
                    }
                }

            }
            else
            {
                // For all channels, each file gets exactly the sum of proMode.firDepth lines. When
                // a channel has fewer coefficients, s keeps the last formatted value, which is
                // repeated: firDepth {2, 3} with 4 coefficients writes 5 lines, the fifth
                // repeating the fourth. An empty list writes empty lines.
                foreach (string key in dm._dicFir.Keys)
                {
                    FIRParam firParam = dm._dicFir[key] as FIRParam;
                    if (firParam.FirValue == null) continue;
                    string s = "";
                    using (StreamWriter writer = new StreamWriter(firParam.FirFileName))
                    {
                        int index = 0;
                        for (int k = 0; k < devRel.proMode.firDepth.Length; k++)
                        {
                            for (int i = 0; i < devRel.proMode.firDepth[k]; i++)
                            {
                                if (firParam.FirValue.Count > index)
                                {
                                    s = FirTransfer.FormatCoef(firParam.FirValue[index]);
                                }
                                index++;
                                writer.WriteLine(s);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one frame per channel, or for the named channel only, from the channel index, the
        /// CHANNEL_WR order, the coefficient count and the frame length. Any exception ends the
        /// build, and the frames made so far are returned.
        /// </summary>
        public static Queue<DataFrame> GetWriteFirFrame(DevRelatedInfo related, string chn = null)
        {
            Queue<DataFrame> retFrame = new Queue<DataFrame>();
            try
            {
                DevMess dm = related.devMess;
                uint frameLen;
                frameLen = Order.FIR_LEN; //69
                if (!string.IsNullOrEmpty(chn))//当通道内容不为空，选择单个通道导入文件
                {
                    if (dm._dicFir.ContainsKey(chn))
                    {
                        FIRParam firParam = dm._dicFir[chn] as FIRParam;
                        DataFrame frame = DataFrame.GetReadDataFrame(firParam.channlIndex, Order.CHANNEL_WR, firParam.FirValue.Count, frameLen);
                        retFrame.Enqueue(frame);
                    }
                }
                else
                {
                    foreach (string key in dm._dicFir.Keys)
                    {
                        FIRParam firParam = dm._dicFir[key] as FIRParam;
                        DataFrame frame = DataFrame.GetReadDataFrame(firParam.channlIndex, Order.CHANNEL_WR, firParam.FirValue.Count, frameLen);

                        retFrame.Enqueue(frame);
                    }
                }
            }
            catch { }
            return retFrame;
        }

        /// <summary>
        /// 从输出目录中输出FIR文件
        /// </summary>
        /// <param name="guid">设备标识</param>
        /// <param name="chan">通道类型，如 AOUT1等</param>
        /// <param name="realfile">实际文件名</param>
        public static void OutputFir(string guid, string chan, string realfile)
        {
            // The source is Output\<guid>_<chan>.txt under the application's start folder, and it
            // is copied over realfile.
            string fromFile = System.Windows.Forms.Application.StartupPath + "\\Output\\" + guid + "_" + chan + ".txt";
            // An empty channel copies each Output file of the device into the folder realfile,
            // keeping its name; names holding "(×)" after their first character are skipped.
            if (chan.Length <= 0)
            {
                string[] fileGuid = Directory.GetFiles(System.Windows.Forms.Application.StartupPath + "\\Output\\", guid + "_*.txt");
                foreach (string str in fileGuid)
                {
                    if (str.IndexOf("(×)") > 0) continue;
                    File.Copy(str, realfile + "\\" + str.Substring(str.LastIndexOf('\\') + 1), true);
                }
            }
            else
                File.Copy(fromFile, realfile, true);
        }
        #endregion

        #region 处理读取完成事务
        /// <summary>
        /// 设备FIR数据读完
        /// </summary>
        /// <param name="related">相关的设备信息</param>
        /// <param name="dm">设备数据</param>
        /// <param name="guid">设备guid</param>
        private void ReadFIR(DevRelatedInfo related, DevMess dm, string guid)
        {
            // Does nothing when the device has no frames queued.
            if (dm.FrameList.Count > 0)
            {
                // The device's queue replaces any earlier one; the lock is needed because the FIR
                // receive events use the same dictionary.
                lock (_tempDicList)
                {
                    if (_tempDicList.ContainsKey(guid))
                    {
                        _tempDicList[guid] = dm.FrameList;
                    }
                    else
                    {
                        _tempDicList.Add(guid, dm.FrameList);
                    }
                }
                // Removing before adding keeps a single subscription however often a read starts.
                DataReceive.Inst.FirGetDataEvent -= DataReceive_FirGetDataEvent;
                DataReceive.Inst.FirGetDataEvent += DataReceive_FirGetDataEvent;
                DataReceive.Inst.FirGetEvent -= DataReceive_FirGetEvent;
                DataReceive.Inst.FirGetEvent += DataReceive_FirGetEvent;

                // Sending for this device starts again from frame 0.
                devCounter.AddOrUpdate(guid, 0, delegate (string k, int v)
                {
                    return 0;
                });

                // Frames are sent from here only when no device is being sent to, or when the
                // current device's queue is gone or empty; otherwise the receive events carry on
                // with the current device.
                if (ReadingKey == null || !_tempDicList.ContainsKey(ReadingKey) || _tempDicList[ReadingKey] == null || _tempDicList[ReadingKey].Count == 0)
                {
                    if (ReadingKey == null || ReadingKey != guid)
                    {
                        // Waits in 100 ms steps for a queue to appear, then takes the first key. A
                        // timeout ends the wait with ReadingKey still empty, which returns below.
                        do
                        {
                            lock (_tempDicList)
                            {
                                if (_tempDicList.Keys.Count > 0)
                                {
                                    ReadingKey = _tempDicList.Keys.ToList().First();
                                }
                                else
                                {//表明还没有获本条指令
                                    Thread.Sleep(100);
                                    if (Order.TimeoutSpan(lastTime)) IsTimeOut = true;
                                    if (IsTimeOut) break;//超时退出
                                    continue;
                                }
                            }
                        } while (string.IsNullOrEmpty(ReadingKey));
                    }
                    if (string.IsNullOrEmpty(ReadingKey)) return;
                    DevRelatedInfo rel = MainWindow.DevRelated.FirstOrDefault(d => d.Guid == ReadingKey);
                    if (rel == null) return;

                    // Resumes at the saved index. Frames are sent in order until one gets a
                    // non-zero checksum, and the index after it is stored so that
                    // DataReceive_FirGetDataEvent continues from there.
                    int frameCount = devCounter.FirstOrDefault(d => d.Key == ReadingKey).Value; //取得当前帧数
                    for (int i = frameCount; i < _tempDicList[ReadingKey].Count; i++)
                    {
                        DataFrame frame = _tempDicList[ReadingKey].ElementAt(i);
                        byte checkSum = DevUdp.rxc_datafrm_send(rel.PDevice, frame); //移除一个数据模块
                        if (checkSum != 0)
                        {
                            devCounter.AddOrUpdate(ReadingKey, i + 1, delegate (string k, int v)
                            {
                                return i + 1;
                            });
                            break;
                        }
                        if (Order.TimeoutSpan(lastTime)) IsTimeOut = true;
                        if (IsTimeOut) break;//超时退出

                    }
                }
                // _tempDic keeps at most 64 * 6 + 2 = 386 frames, dropping the oldest first, and
                // is written to _savePath when a save path is set.
                if (!DevDataOpr.Inst.IsTimeOut)
                {
                    if (_tempDic != null && _tempDic.Count > 0)
                    {
                        while (_tempDic.Count > 64 * 6 + 2)
                        {
                            _tempDic.Dequeue(); //移除一个数据模块
                        }

                        if (_presentNo != 65535 && !string.IsNullOrEmpty(_savePath))
                        {
                            float res;
                            using (StreamWriter writer = new StreamWriter(_savePath))
                            {
                                foreach (DataFrame frame in _tempDic)
                                {
                                    // The value count is the big-endian 16-bit length in bytes 4
                                    // and 5, minus 5: bytes 0x00, 0x0A give 5 values.
                                    int len = ((int)frame[5] | ((int)frame[4]) << 8) - 5;
                                    for (int i = 0; i < len; i++)
                                    {
                                        // Each value is the signed 16-bit little-endian pair
                                        // starting at byte 8 + 2i, multiplied by 0x7fff and
                                        // written as an integer, one per line.
                                        res = BitConverter.ToInt16(BitConverter.GetBytes((short)frame[8 + (2 * i)] | frame[9 + (2 * i)] << 8), 0) * 0x7fff * 1.0f;
                                        writer.WriteLine((int)res);
                                    }
                                }
                            }
                        }
                    }
                }
                Thread.Sleep(100); //wait

                // Ends the read: the read marks are cleared and IsCancel is set.
                DevDataOpr.Inst.SetIsCancel();
            }
        }


        /// <summary>
        /// 每读取一个FIR命令的事件
        /// </summary>
        /// <param name="devRelated"></param>
        /// <param name="data"></param>
        private void DataReceive_FirGetDataEvent(DevRelatedInfo devRelated, FIRDataSet data)
        {
            // Sends the device's remaining frames from the index in devCounter until one gets a
            // non-zero checksum, then stores the next index; devices without a counter are
            // ignored.
            string key = devRelated.Guid;
            //考虑到新设备的最后一包数据不足125，处理方式为t1~，t2
            if (!devCounter.ContainsKey(key)) return;
            int ndx = devCounter[key];
            DevRelatedInfo rel = MainWindow.DevRelated.FirstOrDefault(d => d.Guid == key);
            if (rel == null) return;

            for (int i = ndx; i < _tempDicList[key].Count; i++)
            {
                DataFrame frame = _tempDicList[key].ElementAt(i);

                byte checkSum = DevUdp.rxc_datafrm_send(rel.PDevice, frame); //移除一个数据模块
                if (checkSum != 0)
                {
                    devCounter[key] = i + 1;
                    break;
                }
            }
        }

        /// <summary>
        ///表示获取了命令包
        /// </summary>
        /// <param name="devRelated"></param>
        /// <param name="param"></param>
        /// <param name="chunk"></param>
        private void DataReceive_FirGetEvent(DevRelatedInfo devRelated, FIRParam param, int chunk)
        {
            // Runs for each FIR chunk the device reports. An ordinary chunk drops the oldest
            // queued frame and sets the device's counter to the number of frames left, or to 1
            // when the device has no counter yet.
            int count;
            string guid = devRelated.Guid;
            lock (_tempDicList)
            {
                if (!_tempDicList.ContainsKey(guid))
                    return;
                if (chunk != Order.FINISHED_CHK)
                {
                    if (_tempDicList[guid].Count > 0)
                        _tempDicList[guid].Dequeue(); //移除一个数据模块
                    count = _tempDicList[guid].Count;
                    if (count < 1)
                        count = 0;
                    devCounter.AddOrUpdate(guid, 1, delegate (string k, int v)
                    {
                        return count;
                    });
                }
                else
                {
                    // FINISHED_CHK ends the FIR read for all devices: the timeout, the reading
                    // key, the queues and the counters are reset before the details view is set
                    // up.
                    IsTimeOut = false;
                    ReadingKey = null;
                    _tempDicList.Clear();
                    devCounter.Clear();
                    ReadFinished(devRelated);
                }
            }
        }

        private void ReadFinished(DevRelatedInfo related)
        {
            // Hides the progress window and sets the details view to its first channel, the
            // frequency tab and the FIR tab; IsInit stays true while the controls change.
            MainWindow.FrmProgress.Visibility = Visibility.Collapsed;

            var dd = MainWindow.DevDetails;
            dd.IsInit = true;
            dd.CbChannel.SelectedIndex = 0;
            // The curve selection index is the position of the "Curve" key in _devKeys divided by
            // 4; position 8, for example, selects entry 2.
            dd.CbCulture.SelectedIndex = dd._devKeys.IndexOf(OperationUi.Map["Curve"]) / 4; ;
            dd.tabFrequency.IsChecked = true;
            dd.BorderVideo.Visibility = Visibility.Visible;
            dd.TabChannelFIR.Visibility = Visibility.Visible;
            dd.TabChannelCulture.Visibility = Visibility.Collapsed;
            dd.IsInit = false;
        }

        /// <summary>
        /// 读取指定参数到数据库中
        /// </summary>
        /// <param name="related"></param>
        /// <param name="dataFrameList"></param>
        /// <param name="presetNo"></param>
        public void ReadFIR(DevRelatedInfo related, Queue<DataFrame> dataFrameList, byte presetNo)
        {
            // Starts a fresh read, replacing both the queues and the counters and clearing the
            // timeout an earlier read left. After that, the first frame is sent up to 5 times
            // 20 ms apart and stops early on a non-zero checksum. The method then spins until
            // Order.TimeoutSpan reports the timeout, so it blocks the caller for the full timeout.
            _tempDicList = new Dictionary<string, Queue<DataFrame>>();
            devCounter = new ConcurrentDictionary<string, int>();
            IsTimeOut = false;
            // Clears the FIR changed flags before the device is asked for preset presetNo.
            DevDataOpr.Inst.reSetust("FIR", related.devMess);
            DevUdp.rxc_all_read(related.PDevice, presetNo); //read    
            string guid = related.Guid;
            lock (_tempDicList)
            {
                // The dictionary was just created, so it holds only this device's queue.
                _tempDicList.Add(guid, dataFrameList);
            }
            DataReceive.Inst.FirGetDataEvent -= DataReceive_FirGetDataEvent;
            DataReceive.Inst.FirGetDataEvent += DataReceive_FirGetDataEvent;
            DataReceive.Inst.FirGetEvent -= DataReceive_FirGetEvent;
            DataReceive.Inst.FirGetEvent += DataReceive_FirGetEvent;
            // FirGetDataEvent continues from index 1, after the frame sent in the loop below.
            devCounter.AddOrUpdate(guid, 1, delegate (string k, int v)
            {
                return 1;
            });
            int timeout = 0;
            do//循环5次至1秒钟
            {
                lastTime = DateTime.Now;
                if (dataFrameList.Count == 0) break;
                DataFrame frame = dataFrameList.ElementAt(0);
                byte checkSum = DevUdp.rxc_datafrm_send(related.PDevice, frame); //移除一个数据模块
                if (checkSum == 0)
                    Thread.Sleep(20);
                else break;
                timeout++;
                if (Order.TimeoutSpan(lastTime))
                    IsTimeOut = true;
            } while (!IsTimeOut && timeout < 5);
            // A timeout during the tries returns without the monitor notice and without
            // SetIsCancel.
            if (IsTimeOut) return;

            do
            {
                if (Order.TimeoutSpan(lastTime))
                    IsTimeOut = true;
                if (IsTimeOut) break;//超时退出
            } while (!IsTimeOut);
            // After the wait, the port is reported as Ok to whichever monitor helpers exist, and
            // the read is ended with SetIsCancel.
            DevRelatedInfo rel = MainWindow.DevRelated.FirstOrDefault(d => d.Guid == related.Guid);
            if (ServerWindow.MonitorHelper != null)
                ServerWindow.MonitorHelper.Notification(MonitorState.Ok, rel.Guid, "Port", DevUdp.getPort(rel));
            if (AppHelp._monitorHelper != null)
                AppHelp._monitorHelper.Notification(MonitorState.Ok, rel.Guid, "Port", DevUdp.getPort(rel));
            SetIsCancel();
        }
        #endregion



        /// <summary>
        /// 开始读取
        /// </summary>
        /// <param name="related">相关设备</param>
        /// <param name="presentNum">预置号</param>
        /// <returns>false when a read of the device is running already (nothing is begun)</returns>
        public bool BeginRead(DevRelatedInfo related, byte presentNum = 0)
        {
            // A GUID already present means a read for that device is running, so the call returns.
            // The read's end, the device going offline (StopMonitorDev) and SetIsCancel clear it.
            lock (devReadMark)
            {
                if (devReadMark.ContainsKey(related.Guid))
                    return false;
                devReadMark.TryAdd(related.Guid, ReadMark.Online);
            }
            // A non-zero preset number also clears the FIR changed flags before the read.
            if (presentNum != 0)
                DevDataOpr.Inst.reSetust("FIR", related.devMess);
            //设备获取FIR相关数据
            // The read runs off the caller's thread, so the window answers meanwhile; FrmProgress follows it.
            System.Threading.Tasks.Task.Factory.StartNew(() => GetAllDevData(related, presentNum));
            return true;
        }

        /// <summary>
        /// Raised by ReadAnswered once per completed read-all, on the thread of the last answer.
        /// </summary>
        public event Action<DevRelatedInfo> ReadDevFinished;


        #region 读设备所有设备系列的数据与文件分开处理
        /// <summary>
        /// 数据读取到界面，获取设备所有数据
        /// </summary>
        /// <param name="related">设备的相关信息</param>
        /// <param name="presetNo">设备的预置号</param>
        private void GetAllDevData(DevRelatedInfo related, byte presetNo, System.Action<DevRelatedInfo> action = null)
        {
            string guid = related.Guid;

            //a)	直接控制FIR滤波器部分
            DevMess dm = related.devMess;
            // Flags the parameters of the current preset row that an Online read covers, then runs
            // any queued FIR frames; the task blocks until that part ends.
            GeneralDevParam(ReadMark.Online, related, dm);
            ReadFIR(related, dm, guid);

            // PC flags are cleared so that nothing of that channel is sent with the read.
            DevDataOpr.Inst.reSetust("PC", related.devMess);
            // The answer set must exist before rxc_all_read, because ReadAnswered drops answers
            // from devices with no entry. A new set replaces any earlier one.
            readAnswers[guid] = new HashSet<object>();
            ShowProgress(related, 0);
            DevUdp.rxc_all_read(related.PDevice, 0); //普通反馈
            // The status is set once the request is out, before the answers arrive.
            related.statu = "Ready";

            if (action != null)
                action(related);
            // Refrshed is raised here as well, once per device, independently of ReadDevFinished.
            if (Refrshed != null)
                Refrshed(related);
        }

        public bool Copy(DevLinkGroup[] groups, string target, string mGuid = "")
        {
            // IsCancel can be set during the copy (by SetIsCancel), which stops it between
            // devices.
            _isDisConect = true;   //默认拔线
            IsCancel = false;     //复制状态默认不是取消，但要看复制过程,完成后强制写入true
            bool tips = GetCopyData(groups, target, mGuid);
            return tips;
        }

        /// <summary>
        /// 获取复制的数据到数据库中
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="target"></param>
        /// <param name="mGuid"></param>
        /// <returns></returns>
        private bool GetCopyData(DevLinkGroup[] groups, string target, string mGuid = "")
        {
            // For each group (only the one with GUID mGuid, when given), every input source other
            // than target that has an AD mode is copied into target. A cancel returns true at
            // once; with mGuid, the result of the first copy attempted is returned; otherwise the
            // result is true.
            foreach (DevLinkGroup group in groups)
            {
                if (mGuid.Length > 0 && group.Guid != mGuid) continue;
                if (IsCancel) return true;

                foreach (SourceAccess sa in group.SourceIct)
                {
                    if (IsCancel) return true;

                    string sour = sa.Guid;
                    if (target == sour) continue;
                    if (sa.Type != "Input") continue;
                    DevRelatedInfo relSour = MainWindow.DevRelated.Find(d => d.Guid == sour);
                    if (relSour == null) continue;
                    if (relSour.proMode.adMode == 0) continue; //如果没有AD 则不复制
                    DevRelatedInfo relTarg = MainWindow.DevRelated.Find(d => d.Guid == target);
                    if (relTarg == null) continue;

                    bool res = CopyDevOneProject(relSour, relTarg, IsCancel);

                    if (IsCancel) return true;
                    if (mGuid.Length > 0)
                        return res;
                }
            }

            return true;
        }

        /// <summary>
        /// 读所有需要读的设备
        /// 所有参数的读
        /// </summary>
        public bool ReadAllDevData(ReadMark readMark, DevRelatedInfo[] relateds = null)
        {
            DevRelatedInfo[] drs;
            // GetReadAllDevData returns true on every path, so this returns true too.
            drs = (relateds != null) ? relateds : MainWindow.DevRelated.ToArray(); //如果没有数据，则选取全部数据
            if (!GetReadAllDevData(drs, readMark)) return false;
            return true;
        }

        /// <summary>
        /// 往设备中写入
        /// </summary>
        /// <param name="readMark"></param>
        /// <param name="dr"></param>
        /// <param name="dm"></param>
        private void GeneralDevParam(ReadMark readMark, DevRelatedInfo dr, DevMess dm)
        {
            // For each channel in _dicPreset, the group whose row _presentNo names that channel
            // gets its flags set by ThrowGeneralDevParam.
            foreach (string chntype in dm._dicPreset.Keys)
            {
                Param[][] firPara = dm._devPreset.FirstOrDefault(d => (d[_presentNo][0] as StringParam).ChnName == chntype as string);
                if (firPara != null)
                {
                    Param[] p = firPara[_presentNo];
                    ThrowGeneralDevParam(readMark, p);
                }
            }
        }

        /// <summary>
        /// 读所有需要读的设备
        /// </summary>
        /// <param name="drs"></param>
        private bool GetReadAllDevData(DevRelatedInfo[] drs, ReadMark readMark)
        {
            // Replaces the read marks, so the marks of reads started by BeginRead are dropped.
            devReadMark = new ConcurrentDictionary<string, ReadMark>();
            foreach (DevRelatedInfo re in drs)
            {
                BigMac bigMac = re.BigMac;
                NetDev retDev = MainWindow.DevOprInfo.NetDevList.FirstOrDefault(d => d.DbMac == bigMac.Key);
                // Only devices with a row in NetDevList are read; the others are skipped.
                if (retDev != null)
                {
                    DevMess dm = re.devMess;
                    string fir_ext = "FIR";
                    if (dm._dicPreset.ContainsKey(fir_ext))
                        reSetust(fir_ext, dm); //重置PC下发的控制状态
                    devReadMark.AddOrUpdate(re.Guid, readMark, delegate (string k, ReadMark v)
                    {
                        return readMark;
                    });
                    if (!devReadMark.ContainsKey(re.Guid))
                        devReadMark.TryAdd(re.Guid, readMark);
                    //写入状态机intr块
                    string chntype = MainWindow.DevOprInfo.Defidx.FirstOrDefault(p => p.Type == 3).Name;

                    // The row to flag belongs to the group of the device-definition entry with
                    // Type 3.
                    Param[][] intrPara = dm._devPreset.FirstOrDefault(d => (d[_presentNo][0] as StringParam).ChnName == chntype);
                    if (intrPara != null)
                    {
                        Param[] p = intrPara[_presentNo];
                        foreach (Param pa in p)
                        {
                            if (pa.FromProperty.Sign == "NOP_0") continue;//模块能量节省
                            // The reset signs are flagged only for SaveFact and LoadFact, and
                            // cleared otherwise.
                            if (pa.FromProperty.Sign == "CEC_FYPRST" || pa.FromProperty.Sign == "PRD_RST")
                            {
                                if (readMark.ToString() != ReadMark.SaveFact.ToString() && readMark.ToString() != ReadMark.LoadFact.ToString())
                                {
                                    pa.KeyChanged = false;
                                }
                                else
                                    pa.KeyChanged = true;
                                continue;
                            }

                            // (mark & 6) == 6 holds for ReadAll (6) and Refresh (7), which flag
                            // every remaining parameter. Other marks flag only signs that contain
                            // the mark's name; Read, for example, flags any sign containing
                            // "Read". Flags are only set here, never cleared.
                            if ((readMark & ReadMark.ReadAll) != ReadMark.ReadAll)
                            {
                                if (!pa.FromProperty.Sign.Contains(readMark.ToString())) continue;
                            }

                            pa.KeyChanged = true;
                        }
                    }
                    // _presentNo is back at 0 for the next device.
                    _presentNo = 0;

                    DevUdp.rxc_all_read(re.PDevice, 0); //普通反馈
                    re.statu = readMark.ToString();
                    // LoadFact counts rel up; SaveFact drops MainWindow.DevFacMess and resets blk;
                    // other marks reset both counters.
                    switch (readMark)
                    {
                        case ReadMark.LoadFact:
                            re.rel += 1;
                            break;
                        case ReadMark.SaveFact:
                            MainWindow.DevFacMess = null;
                            re.blk = 0;
                            break;
                        default:
                            re.rel = 0;
                            re.blk = 0;
                            break;
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 设置取消状态为真
        /// </summary>
        private void SetIsCancel()
        {
            // Clearing the marks lets BeginRead start again for every device, and IsCancel stops a
            // running copy between devices.
            lock (devReadMark)
            {
                devReadMark.Clear();
                IsCancel = true;
                DevMess._isInitLink = false;
            }

        }


        /// <summary>Clears the changed flags of the channel's parameters (chn "PC", "FIR" ...): nothing of it is left to send.</summary>
        public void reSetust(string chn, DevMess dm)
        {
            // Matches groups by the channel name of their first row's first parameter; null rows
            // are skipped.
            foreach (Param[][] d in dm._devPreset.Where(d => (d[0][0] as StringParam)?.ChnName == chn))
                foreach (Param[] pa in d.Where(pa => pa != null))
                    foreach (Param pp in pa) pp.KeyChanged = false;
        }

        /// <summary>Sets the value of every parameter whose sign is sign.</summary>
        public void reSetust(object value, string sign, DevMess dm)
        {
            // Goes through every row of every group, so the value is set in all presets.
            foreach (Param pp in dm._devPreset.SelectMany(d => d).Where(pa => pa != null).SelectMany(pa => pa).Where(pp => pp.FromProperty.Sign == sign))
                pp.FromProperty.Value = value;
        }

        /// <summary>Flags the row's parameters that the read mark reads (all for ReadAll).</summary>
        private void ThrowGeneralDevParam(ReadMark readMark, Param[] p)
        {
            // Unlike the loop in GetReadAllDevData, this also clears the flag of parameters the
            // mark doesn't cover.
            foreach (Param pa in p)
                pa.KeyChanged = readMark == ReadMark.ReadAll || pa.FromProperty.Sign.Contains(readMark.ToString());
        }

        /// <summary>Copies the input channels of the source device into the target's model and sends them; false when nothing fits.</summary>
        private bool CopyDevOneProject(DevRelatedInfo sour, DevRelatedInfo targ, bool cancel)
        {
            if (cancel || sour.devMess == null || targ.devMess == null) return false;
            // Only presets of channels whose names start with "IN" are taken, and a frame is sent
            // only for presets whose module index the target holds as a block.
            List<DevPreset> presets = ProjectFile.Presets(sour.devMess).Where(p => p.Chane.StartsWith("IN")).ToList();
            if (ProjectFile.Apply(targ.devMess, presets) == 0) return false;
            ProjectFile.Send(targ.devMess, new Queue<DataFrame>(presets.Where(p => targ.devMess.Blocks.ContainsKey(p.MdIndex)).Select(p => new DataFrame(CFunIndex.PL_FUN_AM_SET, p.MdIndex, p.Value))));
            return true;
        }

        /// <summary>Ends the reads of every device (the devices go offline).</summary>
        public void StopMonitor()
        {
            SetIsCancel();
        }

        /// <summary>Ends the read of one device (also when it goes offline), so that a later BeginRead reads it again.</summary>
        public void StopMonitorDev(string key)
        {
            if (key == null) return;
            lock (devReadMark)
                devReadMark.TryRemove(key, out _);
            // When a read-all was running, the progress window is updated, and it hides if no
            // other device is still being read.
            if (readAnswers.TryRemove(key, out _))
                ShowProgress(null, 0);
        }

        /// <summary>
        /// Raised by GetAllDevData for each device it reads, and by RefreshSingle once all devices
        /// are refreshed.
        /// </summary>
        public event Action<DevRelatedInfo> Refrshed;

        #region 刷新处理设备
        /// <summary>
        /// 刷新单个设备
        /// </summary>
        /// <param name="related">需要刷新的设备</param>
        public void RefreshSingle(DevRelatedInfo related, NetDev netDev = null)
        {
            //防止重复刷新设备
            lock (related)
            {
                // The lock makes the check and the setting of IsRefreshed one step, so two callers
                // refresh a device only once. IsRefreshed isn't reset here, so later calls return
                // at once.
                if (related.IsRefreshed)
                    return;
                related.IsRefreshed = true;
            }
            ForceRefresh(related);
            if (Refrshed != null)
            {
                var m = (from d in MainWindow.DevRelated
                         where d.IsRefreshed == false
                         select d).ToList();
                // Refrshed is raised only when every device in DevRelated is refreshed, passing
                // the device that completed the set; the query never yields null.
                if (m == null || m.Count == 0)   //全部刷新完成
                {

                    Refrshed(related);
                }
            }
        }

        /// <summary>
        /// 强制刷新该设备
        /// </summary>
        /// <param name="rel"></param>
        public void ForceRefresh(DevRelatedInfo rel)
        {
            // Sets the device's project first, then initialises the device at address 254 with its
            // stored base model.
            DevUdp.SetProject(rel.PDevice, rel.PProject);
            DevUdp.rxc_device_init(rel.PDevice, 254, rel.devMess.pBim);
        }

        public void Refresh(DevRelatedInfo related, NetDev netDev = null)
        {

            byte address = DevUdp.getAdress(related);
        }

        #endregion

        #region 系统命令处理SysnChannel

        /// <summary>
        /// 通道同步
        /// </summary>
        public void SysnChannel(DevRelatedInfo rel, DevMess sdm, DevMess dm, string chnType, string oriChn, List<string> dstChns, Dictionary<string, ArrayList> param)
        {
            byte address = dm.LocalAddr;
            // oriNdx is 0 when the origin channel's entry is null and 255 otherwise. 255 sends one
            // sync per preset column, and 0 builds the preset JSON of row 0 of the channel's
            // group.
            byte oriNdx = dm._dicPreset[oriChn] == null ? (byte)0 : (byte)255;
            // The byte casts wrap larger counts: 300 columns give a presetCount of 44.
            byte presetCount = (byte)sdm._totalColumnCount;
            byte dstCount = (byte)dstChns.Count;

            //复制前，先通知服务器频道正在更改
            if (oriNdx == (byte)0xff)
            {
                for (int i = 0; i < (int)presetCount; i++)
                {
                    object dyncObj = new
                    {
                        chnType = chnType,
                        oriChn = oriChn,
                        dstChns = dstChns,
                        oriNdx = i
                    };

                    string value = JsonConvert.SerializeObject(dyncObj);
                    // Each column is sent with its index as oriNdx, along with the channel type
                    // and the target channels.
                    string ret = DevOprInfo.DeviceService.DevOprSyncChannel(rel.Guid, rel.proMode.ProductId, 2, value, address);
                }
            }
            else
            {//如果是预置的以需要提交预置有改变的值
                Param[][] dmpara = dm._devPreset.FirstOrDefault(d => (d[oriNdx][0] as StringParam).ChnName == chnType);
                string[] chns = new string[1];
                chns[0] = chnType;
                string preset = DevOprInfo.DeviceService.DevGetPresetJson(rel.proMode.ProductId, chns, dmpara[oriNdx]);
            }
            foreach (KeyValuePair<string, ArrayList> pp in param)
            {
                bool isWrite = DevUdp.GetWriteStatu2(pp.Key);
                foreach (byte[] d in pp.Value)
                {
                    byte[] chnArray = System.Text.Encoding.Default.GetBytes(chnType);
                    byte chnIdx = 0;
                    byte chnNo = 0;
                    // The byte at the segment address of the entry's key is the channel index for
                    // CHNG_CODE and the channel number otherwise; the other of the two stays 0.
                    ushort addr = (ushort)MainWindow.DevOprInfo.GetSegAddr(pp.Key);
                    if (pp.Key == "CHNG_CODE")
                        chnIdx = d[addr];
                    else
                        chnNo = d[addr];

                    //调用服务接口实现通道复制
                    object dyncObj = new { chnType = chnArray, oriChn = chnNo, dstChns = new[] { chnIdx } };
                    string obj = JsonConvert.SerializeObject(dyncObj);
                    // Each byte array sends one sync call carrying the preset count.
                    string ret = DevOprInfo.DeviceService.DevOprSyncChannel(rel.Guid, rel.proMode.ProductId, presetCount, obj, address);

                }
            }
        }
        #endregion
    }
}
