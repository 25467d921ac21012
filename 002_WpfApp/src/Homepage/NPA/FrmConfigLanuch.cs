using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Homepage.NPA
{
    using Message = DevOperate.Message;

    /// <summary>
    /// The amplifiers' wiring check (FrmDeviceSetting's btnInitON): shown, it turns the check on at each selected device
    /// ("KEYROOT_COM_INIT_SET(0x01)", read back) and lists them; closed, it takes the current device's check status
    /// (markStatus) and each listed device's work status (SocValue), then raises EventClosed.
    /// </summary>
    public class FrmConfigLanuch : Window
    {
        public NpaHost mainForm = NpaHost.Inst;
        public int markStatus;
        public event Action EventClosed;
        private readonly ListBox list = new ListBox();

        public FrmConfigLanuch()
        {
            Title = "接线检测";
            Width = 320;
            Height = 240;
            Button ok = new Button { Content = "OK", Margin = new Thickness(4) };
            ok.Click += (s, e) => Close();
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(list);
            Content = panel;
            Loaded += (s, e) =>
            {
                foreach (DevRelatedInfo rel in mainForm.focusList)
                    list.Items.Add(rel.Name + "  " + rel.IP + (SendCheck(rel, true) ? "" : "  -"));
            };
            Closed += (s, e) =>
            {
                foreach (DevRelatedInfo rel in mainForm.rlRelatedList)
                    rel.SocValue = Operation.StringHelper.Integer("0x" + Message.Ach.Manage.GetState(rel.Guid + "_COM_STANBY_SET").Split(',')[0]);
                markStatus = CSysMess.MessCur.DevRel?.Mess?.Mark?.MarkStatus ?? 0;
                EventClosed?.Invoke();
            };
        }

        /// <summary>Turns the wiring check of a connected device on or off; false when it has no client.</summary>
        public static bool SendCheck(DevRelatedInfo rel, bool on)
        {
            Message mim = Message.GetClientByIp(rel.IP);
            return mim != null && mim.Send(rel.Mess.KeyRoot + "_COM_INIT_SET(" + (on ? "0x01" : "0x00") + ")", new DataInfo().DataDispos);
        }
    }
}
