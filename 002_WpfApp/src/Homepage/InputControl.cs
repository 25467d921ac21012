/*
 * Builds the home page's channel blocks: a bordered stack of the channel's display name, its gain
 * in dB and a wrap of stage tags. ChannelBlock keeps one tag per stage and shows or collapses it,
 * and the input and output blocks add AFC, delay and FIR tags. Names, EQ and FIR state are read
 * for CSysMess.CurDm, so the current device must be set before SetName, SetEQ or SetNewFIRStatus
 * run.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>A channel block of the home page: its name, gain and the stages in use (EQ, COMP, LIMIT ...).</summary>
    public class ChannelBlock : UserControl
    {
        public string Chan { get; private set; }
        private readonly TextBlock txtName = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock txtGain = new TextBlock();
        private readonly WrapPanel pnlStatus = new WrapPanel();
        /// <summary>
        /// One tag per stage key, made on its first SetStatus and reused after that, so the panel
        /// never holds a tag twice.
        /// </summary>
        private readonly Dictionary<string, TextBlock> statusMap = new Dictionary<string, TextBlock>();

        public ChannelBlock(string chan)
        {
            Chan = chan;
            Margin = new Thickness(2);
            StackPanel panel = new StackPanel();
            panel.Children.Add(txtName);
            panel.Children.Add(txtGain);
            panel.Children.Add(pnlStatus);
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel };
            SetName();
        }

        public void SetName()
        {
            txtName.Text = ChannelNameMgt.GetInstance().GetDisplayChanName(Chan);
        }

        /// <summary>Shows the stage tag (with its text) while on.</summary>
        public void SetStatus(string tag, bool on, string text = null)
        {
            if (!statusMap.TryGetValue(tag, out TextBlock txt))
            {
                txt = new TextBlock { Margin = new Thickness(0, 0, 4, 0), Foreground = Brushes.DarkOrange };
                statusMap[tag] = txt;
                pnlStatus.Children.Add(txt);
            }
            // With no text the key itself shows, so SetComp shows "COMP".
            txt.Text = text ?? tag;
            // The tag is collapsed rather than removed, so it keeps its place in the panel when it
            // shows again.
            txt.Visibility = on ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetGain(double gain)
        {
            txtGain.Text = gain.ToString("0.0") + " dB";
        }

        public void SetEQ()
        {
            SetStatus("EQ", HomeRules.EqActive(CSysMess.CurDm, Chan));
        }

        public void SetComp(bool enabled)
        {
            SetStatus("COMP", enabled);
        }

        public void SetLimit(string chan, bool enabled, double value)
        {
            // For a value of 6 the tag reads "LIMIT 6.0".
            SetStatus("LIMIT", enabled, "LIMIT " + value.ToString("0.0"));
        }

        /// <summary>Shows FIR while the channel has a FIR block that is not bypassed.</summary>
        public void SetNewFIRStatus()
        {
            // The row check keeps the tag hidden when the channel has no FIR block.
            // GetBypassNewFIR alone returns false there, and that would show the tag.
            SetStatus("FIR", DevCmd.Row(CSysMess.CurDm, "FIR", Chan) != null && !DspOperate.GetInstance().GetBypassNewFIR(Chan));
        }
    }

    /// <summary>An input channel block of the home page.</summary>
    public class InputControl : ChannelBlock
    {
        public InputControl(string chan) : base(chan)
        {
        }

        public void SetAFC(bool enabled, uint level)
        {
            SetStatus("AFC", enabled, "AFC " + level);
        }
    }

    /// <summary>An output channel block of the home page.</summary>
    public class OutputControl : ChannelBlock
    {
        public OutputControl(string chan) : base(chan)
        {
        }

        public void SetDelay(bool enabled, double delay)
        {
            SetStatus("DELAY", enabled, "DELAY " + delay.ToString("0.00") + " ms");
        }

        public void SetFIR(bool bypass)
        {
            // A bypassed FIR hides the tag. SetNewFIRStatus uses the same "FIR" key, so whichever
            // call runs last decides the tag.
            SetStatus("FIR", !bypass);
        }
    }
}
