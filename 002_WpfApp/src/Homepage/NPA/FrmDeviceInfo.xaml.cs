/*
 * Shows and edits the name, model, link address and IP of the current device held in
 * CSysMess.MessCur. The labels get fixed Chinese defaults, and each one is replaced from the
 * language file where that file has a text. The boxes are filled once per device: a device change
 * clears IsOneLoad, and ValidateLoaded fills them once the control is loaded and a device is set.
 * Enter in the IP or name box applies the value to the devices in NpaHost's focus list, reloads
 * the device table through Sql.Query and redraws the focus view. Escape puts back the text the box
 * had when it got focus.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Form;
using WpfApp.Operation;
using WpfApp.Control;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmDeviceInfo.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceInfo : UserControl, ILanguage
    {
        /// <summary>
        /// Each of these read-only properties returns the underscore-named element field of the
        /// same name, so they are null until InitializeComponent has run. SetText relies on that
        /// underscore naming when it builds its keys.
        /// </summary>
        public TextBlock txtName
        {
            get { return _txtName; }
        }
        public TextBlock txtModel
        {
            get { return _txtModel; }
        }
        public TextBlock txtGroup
        {
            get { return _txtGroup; }
        }
        public TextBlock txtLinkID
        {
            get { return _txtLinkID; }
        }
        public TextBlock txtIP
        {
            get { return _txtIP; }
        }
        public TextBlock txtPresent
        {
            get { return _txtPresent; }
        }
        public TextBox tbxModel
        {
            get { return _tbxModel; }
        }
        public TextBox tbxLinkID
        {
            get { return _tbxLinkID; }
        }
        public TextBox tbxIP
        {
            get { return _tbxIP; }
        }
        public TextBox tbxName
        {
            get { return _tbxName; }
        }
        public TextBox tbxGroup
        {
            get { return _tbxGroup; }
        }
        public TextBox tbxPresent
        {
            get { return _tbxPresent; }
        }
        public MyGrid myGrid
        {
            get { return _myGrid; }
        }
        public Grid grdMain
        {
            get { return _grdMain; }
        }
        /// <summary>
        /// Cleared on each device change and set by ValidateLoaded, so the boxes are filled at most
        /// once per device.
        /// </summary>
        private bool IsOneLoad;
        /// <summary>
        /// Escape restores only the box text; a value already applied with Enter stays applied.
        /// </summary>
        private string oldip;
        private string oldname;

        public void SetLanguage()
        {
            // The fixed Chinese defaults are set first, then SetText replaces any label the
            // language file has a text for, so this order matters.
            txtName.Text = "设备名称";
            txtModel.Text = "机种名称";
            txtGroup.Text = "组播分组";
            txtLinkID.Text = "级联地址";
            txtIP.Text = "机器IP";

            txtPresent.Text = "显示当前 [" + CSysMess.MessCur.CurLanguage + "] 语言文本,当更改外语文本后将下次启动更改界面的语言";

            SetText();
        }

        /// <summary>The labels' texts from the language file (keys "FrmDeviceInfo:txtName" ...) where it has them.</summary>
        private void SetText()
        {
            Dictionary<string, string> texts = AppHelper.Language.Instance().GetTexts(nameof(FrmDeviceInfo));
            // The key is the element's name without its leading underscore, so _txtIP is looked up
            // as txtIP. A label with no entry keeps its default.
            foreach (TextBlock txt in new[] { txtName, txtModel, txtGroup, txtLinkID, txtIP, txtPresent })
            {
                if (texts.TryGetValue(txt.Name.TrimStart('_'), out string text)) txt.Text = text;
            }
        }

        /// <summary>Fills the boxes from the current device once per device, when the page is loaded.</summary>
        private void ValidateLoaded()
        {
            // Returns while the control isn't loaded yet, and Loaded calls this again later.
            // Whichever of Loaded and a device change comes last does the fill.
            if (IsOneLoad || !IsLoaded || DevRel == null) return;
            IsOneLoad = true;
            UpdateText();
        }

        /// <summary>
        /// Every key falls to the default case and comes back unchanged.
        /// </summary>
        public string GetText(string key)
        {
            switch (key)
            {
                default:
                    return key;
            }
        }

        public FrmDeviceInfo()
        {
            // The properties used by SetLanguage return fields set up here, so this call must come
            // first.
            InitializeComponent();

            SetLanguage();

            // The page follows the shared CSysMess.MessCur: language changes re-label it and
            // device changes refill the boxes.
            CSysMess.MessCur.CurLanguageChanged += CSysMess_CurLanguageChanged;
            CSysMess.MessCur.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.MessCur.CurDMChanged += CSysMess_CurDMChanged;
        }

        void CSysMess_CurLanguageChanged()
        {
            // SetLanguage runs again only when ValidateTextForLanguage returns true.
            if (this.ValidateTextForLanguage())
            {
                SetLanguage();
            }
        }

        /// <summary>
        /// Not cached: each access reads CSysMess.MessCur.DevRel again.
        /// </summary>
        DevRelatedInfo DevRel
        {
            get
            {
                return CSysMess.MessCur.DevRel;
            }
        }

        DevMess Mess
        {
            get
            {
                return CSysMess.MessCur.Mess;
            }
        }
        
        void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo devRel, DevMess dm)
        {
            // Clearing the flag before ValidateLoaded makes it refill the boxes for the new device
            // instead of keeping the previous device's values.
            this.IsOneLoad = false;
            this.ValidateLoaded();
        }

        void CSysMess_CurDMChanged(string guid, DevRelatedInfo devRel, DevMess dm)
        {
        }

        public void UpdateText()
        {
            // Dereferences DevRel without a check; ValidateLoaded calls this only after a null
            // test. The group box is always emptied, and LinkID is shown in its ToString form.
            tbxIP.Text = DevRel.IP;
            tbxGroup.Text = "";
            tbxName.Text = DevRel.Name;
            tbxModel.Text = DevRel.ModelName;
            tbxLinkID.Text = DevRel.LinkID.ToString();
        }
        #region 输入框事件
        private void tbxIP_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remembered so that Escape can restore it. The focus border brush comes from myGrid.
            this.oldip = this.tbxIP.Text;
            this.tbxIP.BorderBrush = this.myGrid.tbx_FocusBorderBrush;
        }

        private void tbxIP_LostFocus(object sender, RoutedEventArgs e)
        {
            this.tbxIP.BorderBrush = this.myGrid.tbx_LostFokusBorderBrush;
        }

        private void tbxIP_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter applies the box text to the whole selection, not only to the current
                // device.
                UpdateIP(tbxIP.Text);
            }

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.tbxIP.Text = this.oldip;
                
            }
        }

        private void tbxName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                UpdateName(CSysMess.MessCur.DevRel, tbxName.Text);

            }

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.tbxName.Text = oldname;
            }
        }

        private void tbxName_GotFocus(object sender, RoutedEventArgs e)
        {
            this.oldname = this.tbxName.Text;
            this.tbxName.BorderBrush = this.myGrid.tbx_FocusBorderBrush;
        }

        private void tbxName_LostFocus(object sender, RoutedEventArgs e)
        {
            this.tbxName.BorderBrush = this.myGrid.tbx_LostFokusBorderBrush;
        }
        #endregion
        /// <summary>
        /// 改IP
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateIP(string ip)
        {
            // The main window's selection (NpaHost): every selected device in its focusList gets
            // the new address.
            NpaHost mainForm = NpaHost.Inst;
            // A copy of the selection taken before any change. Its Count is what the reload
            // callback compares the row count against.
            List<DevRelatedInfo> list = new List<DevRelatedInfo>();

            foreach (DevRelatedInfo item in mainForm.focusList)
            {
                list.Add(item);
            }

            for (int i = 0; i < list.Count; i++)
            {
                DevRelatedInfo rel = list[i];

                // The address is validated only for entries whose IP differs from it. An invalid
                // address returns at the first such entry, so entries processed earlier already
                // carry the new IP and no reload runs.
                if (rel.IP != ip)
                {
                    if (!this.ValidateIP(ip))
                    {
                        return;
                    }
                    rel.IP = ip;
                }
            }

            //重新刷新界面
            Sql.Query("SELECT a.* FROM dev_link_device a LEFT JOIN dev_link_room c USING('GUID_ROOM','GUID_TABLE') LEFT JOIN dev_link_table b USING('GUID_TABLE') WHERE 1 ORDER BY b.POSITION ASC,c.POSITION ASC, a.POSITION ASC", delegate(DataSet ds)
            {
                // The query returns every device row (WHERE 1), ordered by table position, then
                // room position, then device position. The callback builds a fresh DevMess from
                // the first table.
                DevMess d = new DevMess();
                d.Insert(ds.Tables[0]);

                // If the reloaded row count is smaller than the number of selected entries, the
                // freshly built DevMess is discarded and CSysMess.MessCur.Devs keeps its previous
                // content. Returning true is the callback's result either way.
                if (ds.Tables[0].Rows.Count < list.Count)
                {
                    return true;
                }
                //更新Custom
                CSysMess.MessCur.Devs = d;

                // Walks the focus list from the end. Each slot whose own device now reports the
                // new IP is stored again, and the focus view is redrawn.
                for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
                {
                    DevRelatedInfo newRel = mainForm.focusList[i];

                    if (newRel.IP == ip)
                    {
                        // Storing the entry back into the same slot leaves it unchanged.
                        // UpdateFocus runs once per matching slot, so with three selected devices
                        // all now at the new IP the focus view is redrawn three times.
                        mainForm.focusList[i] = newRel;
                        mainForm.UpdateFocus(this, true);
                    }

                }

                return true;
            });
        }

        /// <summary>
        /// Renames every selected device, not only the one passed in. The rel parameter is
        /// overwritten by each focus-list entry. The selection comes from NpaHost, since this
        /// method is static and has no control of its own.
        /// </summary>
        public static void UpdateName(DevRelatedInfo rel, string name)
        {
            // Same flow as UpdateIP but with no validation: any name, including an empty one, goes
            // through Dev.ModifyName for each entry whose name differs by ordinal comparison.
            NpaHost mainForm = NpaHost.Inst;
            List<DevRelatedInfo> list = new List<DevRelatedInfo>();

            foreach (DevRelatedInfo item in mainForm.focusList)
            {
                list.Add(item);
            }

            for (int i = 0; i < list.Count; i++)
            {
                rel = list[i];

                if (rel.Name != name)
                {
                    Dev.ModifyName(rel, name);
                }

            }

            //重新刷新界面
            Sql.Query("SELECT a.* FROM dev_link_device a LEFT JOIN dev_link_room c USING('GUID_ROOM','GUID_TABLE') LEFT JOIN dev_link_table b USING('GUID_TABLE') WHERE 1 ORDER BY b.POSITION ASC,c.POSITION ASC, a.POSITION ASC", delegate(DataSet ds)
            {
                DevMess d = new DevMess();
                d.Insert(ds.Tables[0]);

                // As in UpdateIP, a reload with fewer rows than selected entries leaves the previous
                // device set in place.
                if (ds.Tables[0].Rows.Count < list.Count)
                {
                    return true;
                }
                //更新Custom
                CSysMess.MessCur.Devs = d;

                // Entries now carrying the new name redraw the focus view once each. null is
                // passed as the sender because a static method has no instance to pass.
                for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
                {
                    DevRelatedInfo newRel = mainForm.focusList[i];

                    if (newRel.Name == name)
                    {
                        mainForm.focusList[i] = newRel;
                        mainForm.UpdateFocus(null, true);
                    }

                }

                return true;
            });

        }

        private bool ValidateIP(string validateString)
        {
            Regex rx1 = new System.Text.RegularExpressions.Regex(@"^(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|[1-9])\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)$");

            if (rx1.IsMatch(validateString))
            {
                return true;
            }
            return false;
        }

        private void IsCompanyEntity()
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Covers a device chosen before the control was loaded.
            this.ValidateLoaded();
        }
    }
}
