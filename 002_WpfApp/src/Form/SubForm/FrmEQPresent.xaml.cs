/*
 * Manages ten EQ preset slots per channel, each slot being a file named after the channel and slot
 * number under the preset path. The list box mirrors the slots through ListPresets, which runs
 * again after every save, delete or rename. Save reads the channel's EQ from the device model into
 * a file and records it in a shared EQPresent queue in the data cache. Use loads a slot's file and
 * applies its bands to the channel. The owner learns of saves and applies through LoadPresent, and
 * the ack subscription made in the constructor is removed when the window closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Operation;
using WpfApp.Control;
using DevOperate;
using DataFormat = WpfApp.Operation.DataFormat;

namespace WpfApp.Form.SubForm {
    /// <summary>
    /// FrmEQPresent.xaml 的交互逻辑
    /// </summary>
    public partial class FrmEQPresent : FrmWinBase {
        /// <summary>
        /// 频道号
        /// </summary>
        string Channel => _channel;
        /// <summary>
        /// 频道号
        /// </summary>
        string _channel;

        /// <summary>
        /// 预置EQ
        /// </summary>
        public event EventHandler LoadPresent;

        /// <summary>
        /// 应用显示”正在使用“的字样
        /// </summary>
        public Brush usingBrush => (Brush)Application.Current.FindResource("BrushYellow");

        Queue<object> _tempDic;

        /// <summary>
        /// The preset slots of a channel in the list
        /// </summary>
        const int PresetCount = 10;

        /// <summary>
        /// The file of preset idx (from 1) of the channel
        /// </summary>
        string PresetFile(int idx) => AppData.Preset_path + string.Format(@"{0}Preset_EQ{1}.bin", Channel, idx);

        /// <summary>
        /// Lists the slots: the name of the preset saved there, "-" when none is
        /// </summary>
        void ListPresets() {
            // The index is saved before Clear so the same slot stays selected after the rebuild;
            // -1 restores no selection, and the list always gets back its ten items.
            int sel = lstBox.SelectedIndex;
            lstBox.Items.Clear();
            // Slot i (1 to 10) sits at list index i - 1. Each existing file is loaded only to read
            // its Name; for example, slot 3 of channel IN1 reads IN1Preset_EQ3.bin.
            for (int i = 1; i <= PresetCount; i++)
                lstBox.Items.Add(File.Exists(PresetFile(i)) ? PersistenceProxy.Load<PresetXML>(PresetFile(i), false).Name : "-");
            lstBox.SelectedIndex = sel;
        }


        public FrmEQPresent(string channel) {
            _tempDic = Operation.DataCacheManager.GetInstance().GetCache<Queue<object>>(Operation.DataCacheManager.EQPresent);
            _channel = channel;

            InitializeComponent();
            // The handler is attached to a singleton, and Closed removes it, so the singleton does
            // not keep this closed window reachable.
            DataFlowManager.GetInstance().RecAckEvents += DataReceive_RecAckEvents;
        }

        private void FrmEQPresent_Closed(object sender, EventArgs e) {
            DataFlowManager.GetInstance().RecAckEvents -= DataReceive_RecAckEvents;
        }

        private void DataReceive_RecAckEvents(string key, uint err) {
            switch (key) {
                case DataFormat.EQPresentSaveAck:
                    break;
                case DataFormat.EQPresentDeleteAck:
                    break;
                case DataFormat.EQPresentApplyAck:
                    break;
                case DataFormat.EQPresentRenameAck:
                    break;
                default:
                    break;
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e) {

            //验证输入信息
            if (lstBox.SelectedIndex < 0) {
                return;
            }

            // List index 0 is slot 1, so idx matches the number in the file name.
            int idx = (lstBox.SelectedIndex) + 1, rtn = 0;

            if (rtn == 0) {

                Queue<object> queue = Operation.DataCacheManager.GetInstance().GetCache<Queue<object>>(Operation.DataCacheManager.EQPresent);
                //保存新的预置文件，并绑定对应数据
                string txt = PresetFile(idx);
                // the channel's EQ is written to the file first; SavePresent then caches it
                PersistenceProxy.Save(txt, EQPartManager<BandEQ>.Read(CSysMess.CurMess, Channel, "Preset " + idx));
                var rtnn = SavePresent(idx, "Preset " + idx, false, txt);
                // If the cache held no queue before this save, SavePresent creates and stores a
                // new one, but this local is still null or empty, so nothing is dequeued. If the
                // head already held this path, it is renamed and then removed here.
                if (rtnn == "OK" && queue != null && queue.Count > 0) {
                    queue.Dequeue();
                }
                // The list is rebuilt after the file write so the slot shows its new name, and
                // then the owner is notified.
                ListPresets();
                LoadPresent(this, new EventArgs());
            }

                      
        }
        /// <summary>
        /// Returns "OK" or "FA". With a missing or empty queue, it loads the just-written file,
        /// names it "Preset n", converts it to bands and caches a new one-entry queue. Otherwise it
        /// looks only at the head: a PresentInfo with the same path is renamed, and dequeued when
        /// isRename is set; a PresentInfo for another path gives "FA"; a head of any other type
        /// falls through to "OK".
        /// </summary>
        private string SavePresent(int idx, string text, bool isRename, string savePath) {
            Queue<object> queue = Operation.DataCacheManager.GetInstance().GetCache<Queue<object>>(Operation.DataCacheManager.EQPresent);
            if (queue != null && queue.Count > 0) {
                if (queue.Peek() is PresentInfo info) {
                    if (info.Path == savePath) {
                        info.Name = "Preset " + idx;
                        if (isRename) queue.Dequeue();
                        return "OK";
                    }
                    else {
                        return "FA";
                    }
                }
            }
            else {
                Queue<object> qu = new Queue<object>();
                var px = PersistenceProxy.Load<PresetXML>(savePath, false);
                // The name is set only on the loaded object; the file on disk keeps the name it
                // was saved with.
                px.Name = "Preset " + idx;
                qu.Enqueue(new PresentInfo("Preset " + idx, EQPartManager<BandEQ>.Convert(px), typeof(List<NPADFilters>), savePath));
                Operation.DataCacheManager.GetInstance().SetCache(Operation.DataCacheManager.EQPresent, qu);
                return "OK";
            }

            return "OK";
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            if (lstBox.SelectedIndex < 0) return;
            // Removing the file empties the slot. File.Delete does not throw when the file is
            // absent, so an empty slot stays "-".
            File.Delete(PresetFile(lstBox.SelectedIndex + 1));
            ListPresets();
        }

        private void btnUse_Click(object sender, RoutedEventArgs e) {
            // Nothing happens if no slot is selected or the selected slot has no file.
            string file = lstBox.SelectedIndex < 0 ? null : PresetFile(lstBox.SelectedIndex + 1);
            if (file == null || !File.Exists(file)) return;
            // the preset's bands go to the current channel of the device; the page redraws from the model
            EQPartManager<BandEQ>.Apply(CSysMess.CurMess, Channel, EQPartManager<BandEQ>.Convert(PersistenceProxy.Load<PresetXML>(file, false)));
            LoadPresent(this, new EventArgs());
        }

        private void btnRename_Click(object sender, RoutedEventArgs e) {
            if (lstBox.SelectedIndex < 0) {
                this.MyMessageShow(AppCommon.GetText("Tips"), AppCommon.GetText("PresentSelectNum", 1));
                return;
            }

            FrmInputText frm = new FrmInputText();
            frm.Tip = AppCommon.GetText("InputNewName");
            // The limit is 14 characters by default and 9 when the cached language is Traditional
            // Chinese.
            frm.MaxLength = 14;
            if (Operation.DataCacheManager.GetInstance().GetCache<string>(Operation.DataCacheManager.Language) == "繁體中文")
                frm.MaxLength = 9;
            // The box is prefilled with the displayed entry, which is "-" for an empty slot;
            // renaming an empty slot stops at the File.Exists check without writing anything.
            frm.Text = lstBox.SelectedItem.ToString();
            if (frm.ShowDialog() != true) return;
            string file = PresetFile(lstBox.SelectedIndex + 1);
            if (!File.Exists(file)) return;
            // Only the Name inside the file changes; the EQ data is loaded and written back
            // unchanged.
            PresetXML px = PersistenceProxy.Load<PresetXML>(file, false);
            px.Name = frm.Text;
            PersistenceProxy.Save(file, px);
            ListPresets();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e) {
            // A title cached under TitleName replaces the window title only when it has visible
            // text.
            string str = Operation.DataCacheManager.GetInstance().GetCache<string>(Operation.DataCacheManager.TitleName);
            if (!string.IsNullOrWhiteSpace(str)) this.Title = str;
            ListPresets();
        }
    }
}
