/*
 * Searches the network for devices with repeated UDP broadcasts and registers each device that
 * answers. Refresh starts a BackgroundWorker and sends one broadcast itself. Each answer comes
 * back through the Broadcast callback, which calls AddDeviceEvents under a lock on
 * MainWindow.DevRelated; that uses AddNewDevice to store the device row, register the device and
 * settle address clashes, and MakeAlert then refreshes the list. The worker idles until the first
 * answer sets IsInit, then keeps broadcasting until _scanTotalTime milliseconds have passed or it
 * is cancelled. Its completion runs Finish, which hands the device list to the monitor helper,
 * reloads the window and raises Finished.
 */
using DevOperate;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using WpfApp.Form.SubForm;
using System.ComponentModel;
using DevOperate.UdpBroadcastLib;
using AppHelper;
using System.Windows;

namespace WpfApp.Operation
{
    public partial class BiultNet
    {
        /// <summary>
        /// Raised by Finish once the background search has ended, after the device list was
        /// reloaded on the UI thread.
        /// </summary>
        public event Action<BiultNet> Finished;
        BackgroundWorker bRefreshWorker;        //刷新网络后台任务

        /// <summary>
        /// Set to the physical key of the last device registered; Refresh clears it before a new
        /// search.
        /// </summary>
        string _newKey;               //最新搜索回开发画面

        DateTime _datetime;
        bool _isFind = false;
        public int _scanInterval;        //后台搜索网络事件间隔设备
        public int _scanTotalTime;        //后台搜索网络持续时间
        /// <summary>
        /// False until the first device answers. Nothing here sets it back, so a later Refresh on
        /// the same instance broadcasts repeatedly from the start.
        /// </summary>
        private bool IsInit = false;
        /// <summary>
        /// Static, so every instance shares the window passed to the latest constructor.
        /// </summary>
        private static MainWindow _win = null;
        /// <summary>The devices found new in this scan.</summary>
        private readonly Queue<DevRelatedInfo> _relDetect = new Queue<DevRelatedInfo>();
        /// <summary>The reads of the device this build is for (MainWindow.RefreshLinkData).</summary>
        public DataReadTask dt;
        /// <summary>The GUID of the device this build is for.</summary>
        public string key;
        /// <summary>The A/B view of an online test, and its length.</summary>
        public bool changeViewAB;
        public int totalTestTime;

        public BiultNet() : this(MainWindow.Form)
        {
        }

        public BiultNet(MainWindow win)
        {
            // Clears the error left by an earlier exchange before this search starts.
            DataReceive.Inst.Err = null;
            _win = win;
            bRefreshWorker = new BackgroundWorker();
            bRefreshWorker.WorkerReportsProgress = true;
            bRefreshWorker.WorkerSupportsCancellation = true;
            bRefreshWorker.DoWork += bRefreshWorker_DoWork;
            bRefreshWorker.ProgressChanged += bRefreshWorker_ProgressChanged;
            bRefreshWorker.RunWorkerCompleted += bRefreshWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on the worker thread. scanTime stays 0 while IsInit is false, so the time limit
        /// only starts to count once a device has answered; apart from that, only cancellation ends
        /// the one-second waits.
        /// </summary>
        void bRefreshWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;
                DateTime dt1 = DateTime.Now;
                int scanTime = 0;  //搜索开始时间，单位为毫秒
                while (true)
                {
                    if (worker == null || (worker != null && worker.CancellationPending)) break;
                    // dt1 is taken before the wait, so the wait counts too: with _scanTotalTime
                    // 5000 and a first answer after 3000 ms, broadcasts go on for roughly 2000 ms
                    // more.
                    if (scanTime > _scanTotalTime) break;
                    if (IsInit == false)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                    this.SendRefreshBroadcast(true);
                    // scanTime is the time elapsed since dt1.
                    scanTime = (int)(DateTime.Now - dt1).TotalMilliseconds;
                }
            }
            catch { }
        }

        void bRefreshWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Clears BroadCaster.Inst.IsSending only when the reported percentage equals
            // _scanTotalTime.
            if (e.ProgressPercentage == _scanTotalTime)
            {
                BroadCaster.Inst.IsSending = false;
            }
        }

        void bRefreshWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when DoWork returns, whether through the time limit or through cancellation.
            Finish();
        }

        /// <summary>
        /// A device answered: code 0 a new one, 2 one known already. It is listed at once.
        /// </summary>
        private void MakeAlert(int code, uint proid, DevRelatedInfo rel)
        {
            // Any code other than 0 marks the device "Found". BeginInvoke queues LoadCombin on the
            // UI thread without waiting, because this runs on a receive thread.
            rel.statu = code == 0 ? "New" : "Found";
            _win.Dispatcher.BeginInvoke(new Action(_win.LoadCombin));
        }

        void FrmProgress_Canceled()
        {
            // Only requests the stop: DoWork and the Broadcast callback both check
            // CancellationPending.
            bRefreshWorker.CancelAsync();
        }

        /// <summary>
        /// 开始搜索在线设备，并加入到设备列表
        /// </summary>
        public void Refresh()
        {

            _newKey = null;
            _datetime = DateTime.Now;
            // BackgroundWorker throws InvalidOperationException if a search is still running, so
            // Refresh must not be called again before Finished.
            bRefreshWorker.RunWorkerAsync();
            // One broadcast goes out at once on the calling thread; the worker loop sends the
            // others after the first answer.
            this.SendRefreshBroadcast(false);
        }

        /// <summary>
        /// 发送广播刷新数据命令
        /// </summary>
        /// <param name="wait">true表示不等,false表示等待</param>
        private void SendRefreshBroadcast(bool wait)
        {
            string webServer = MainWindow._appConfigMag.GetConnStr();
            BroadCaster.Inst.Broadcast(webServer,   //传入本地web地址获取主程序升级json档
            delegate (uint err, string key, BaseMode bm, ProDevInf inf)
            {
                // Answers with a non-zero error, and answers arriving after a cancel request, are
                // dropped.
                if (err != 0) return;
                if (bRefreshWorker.CancellationPending) return;
                // Answers come on the receive threads of several requests: one registers at a time.
                lock (MainWindow.DevRelated)
                    AddDeviceEvents(key, bm, inf);
            }, wait);
            //作用是发送搜索设备命令,返回参数只有BIM和PRO的参数，他们的公共参数
            //key为物理地址，bm为BIM基本信息,inf为PRO公共参数
        }

        /// <summary>
        /// 添加设备事件,发送
        /// </summary>
        /// <param key="物理地址: 用于区隔设备和记录历史数据"></param>
        /// <param name="bm"></param>
        /// <param name="inf"></param>
        private void AddDeviceEvents(string key, BaseMode bm, ProDevInf inf)
        {
            byte address = bm.LocalAddr; //设备地址
            uint devId = inf.ProductId;  //产品型号

            // Devices with no preset or with address 0 are ignored.
            if (bm.Preset == 0 || address == 0) return;
            // A device counts as known when a registered entry has the same physical key.
            DevRelatedInfo rel = MainWindow.DevRelated.Find(delegate (DevRelatedInfo d) { return d.BigMac.Key == key; });

            if (rel == null)  //判断当前设备列表有无该设备，也是判断该设备是否是新的
            {
                string guid = _win.DeviceHelper.AddNewDevice(bm, (uint)inf.ProductId);//添加设备到设备列表中
                // A null GUID means the device couldn't be added to the list, so it isn't
                // registered.
                if (guid == null) return;
                _newKey = key;

                DevRelatedInfo dr = AddNewDevice(key, devId, guid, inf, bm);
                _isFind = true;
                MakeAlert(0, inf.ProductId, dr);
                lock (_relDetect)
                    _relDetect.Enqueue(dr);

                // The first registered answer releases DoWork from its one-second waits.
                IsInit = true;
            }
            else
            {
                // A known device is registered again under its existing GUID, which renews its
                // endpoints and its database row.
                DevRelatedInfo dr = AddNewDevice(key, devId, rel.Guid, inf, bm);
                _isFind = true;
                MakeAlert(2, inf.ProductId, dr);
                IsInit = true;
            }

        }

        /// <summary>
        /// 将新搜索到的设备添加到设备相关信息列表
        /// </summary>
        /// <param name="newKey">物理地址号</param>
        /// <param name="devId">产品ID</param>
        /// <param name="devUint">产品GUID</param>
        /// <param name="inf">产品具体信息.</param>
        /// <param name="bm">BIM基础信息</param>
        /// <returns></returns>
        private DevRelatedInfo AddNewDevice(string newKey, uint devId, string devUint, ProDevInf inf, BaseMode bm)
        {
            // Builds endpoints for both ports on the device IP, stores the device row in the
            // database, and registers the device: a known one keeps its one DevRelatedInfo and
            // model (Registration gives them back), so DevRelated lists it once.
            _newKey = newKey;
            BigMac bigMac = new BigMac(newKey, BigMac.EthrType.UDP_CLI);

            // Both endpoints use the device's IP, with the broadcaster's standby port and remote
            // port.
            IPEndPoint localep = new IPEndPoint(bigMac.Ip, BroadCaster.Inst.StandbyPort);
            IPEndPoint remoteep = new IPEndPoint(bigMac.Ip, BroadCaster.Inst.RemoteRcPort);

            AddNetDevice(new NetDev
            {
                DbMac = bigMac.Key,
                IpAddress = bigMac.AddrInf,
                Name = inf.DevName,
                Type = 1,
                Isdelete = 0
            });

            DevRelatedInfo related = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, inf, localep, remoteep);
            if (!MainWindow.DevRelated.Contains(related))
                MainWindow.DevRelated.Add(related);
            // Looks for a stored model that already holds the same local address; a match with the
            // same product ID adds nothing.
            BaseMode bm1 = _win.DevBms.Find(delegate (BaseMode b) { return b.LocalAddr == bm.LocalAddr; });

            if (bm1 == null)
                _win.DevBms.Add(bm);
            else
            {//检查设备id与其物理地址的对应关系，如果设备地址一样，那么比较产品ID,如果产品id不同，那么重新发送一个非零的地址
                if (bm1.ProductId != bm.ProductId)
                {
                    do
                    {
                        // Random.Next(1, 254) gives 1 to 253, and the loop redraws until no stored
                        // model uses the address. The device is then initialised at address 254
                        // with the new address carried in bm.
                        bm.LocalAddr = (byte)(new Random()).Next(1, 254);
                        bm1 = _win.DevBms.Find(delegate (BaseMode b) { return b.LocalAddr == bm.LocalAddr; });
                    } while (bm1 != null);
                    DevUdp.rxc_device_init(related.PDevice, 254, bm);
                    _win.DevBms.Add(bm);
                }
            }

            return related;
        }

        /// <summary>
        /// 完成设备
        /// </summary>
        private void Finish()
        {
            DevOperate.DevMess._devLinkGroups.ToList(); //初始化连接组信息
            // AppHelp's monitor helper is used when it is set; otherwise the one from AppConfigMag
            // is used.
            if (AppHelp._monitorHelper == null)
                AppConfigMag._monitorHelper.SendDevice(MainWindow.DevRelated);
            else
                AppHelp._monitorHelper.SendDevice(MainWindow.DevRelated);
            // Clears the broadcaster's endpoints once the search is over.
            UdpBroadCater.RemoteEp = null;
            UdpBroadCater.LocalEp = null; ;
            _datetime = DateTime.Now;//广播设备的时间
            // Invoke waits until LoadCombin and the title update have run on the UI thread, so
            // Finished is raised after the list is reloaded.
            _win.Dispatcher.Invoke(new Action(delegate
            {
                _win.LoadCombin(); //加载通用设备
                _win.Title = _win.TitleVersion(_win.Title);
            }));

            if (Finished != null)
                Finished(this);
        }

        /// <summary>
        /// 添加网络设备
        /// </summary>
        /// <param name="addDev"></param>
        private static void AddNetDevice(NetDev addDev)
        {
            // Reads the whole table and matches by DbMac, so each physical key keeps one row: a
            // new key is inserted and a known one is updated.
            List<NetDev> netdevList = AppDbHelper.DbNet.Table<NetDev>().ToList();
            NetDev retDev = null;
            retDev = netdevList.FirstOrDefault(d => d.DbMac == addDev.DbMac);
            if (retDev == null)
                AppDbHelper.DbNet.Insert(addDev);
            else
            {
                // Taking the stored ID makes Update overwrite the existing row.
                addDev.ID = retDev.ID;
                AppDbHelper.DbNet.Update(addDev);
            }
        }

        #region 初始化命令
        /// <summary>
        /// 初始化设备，用户带入产品的ID，如果ID不匹配，出错
        /// </summary>
        /// <param name="proid"></param>
        public void InitiDevice(uint proid)
        {
            // Works on the device whose GUID DataReceive last held. An empty GUID, no registered
            // device, no address (0xff) or a different product ID ends the call before anything is
            // sent.
            string devguid = DataReceive.Inst.Guid;
            if (string.IsNullOrEmpty(devguid)) return;
            DevRelatedInfo dev = MainWindow.DevRelated.FirstOrDefault(d => d.Guid == devguid);
            if (dev == null) return;
            byte address = DevUdp.getAdress(dev);
            if (address == 0xff) return;
            if (dev.proMode.ProductId != (int)proid) return; //产品ID不符合
            DevUdp.rxc_system_clear(MainWindow.DevOprInfo.PDevice, address); //清除产品数据，已经不再管状态机是否反馈，是异步状态了，直接返回
            // rxc_system_clear doesn't wait for the device, so a one-second pause comes before the
            // default preset is added.
            Thread.Sleep(1000);
            object dynObj = new { bm_name = "default", bm_unit = "CEC", pro_mode = (int)proid, bm_code = @"typ_code/res_code/sub_mode/co_code" };
            // The default preset's fields go as JSON, together with the device GUID, product ID
            // and address.
            string json = JsonConvert.SerializeObject(dynObj);
            string ret = DevOprInfo.DeviceService.DevOprAddDefaultPreset(dev.Guid, dev.proMode.ProductId, "2.8", 3, json, address);
        }
        #endregion
    }
}
