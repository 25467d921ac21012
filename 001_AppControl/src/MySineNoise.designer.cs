namespace AppControl
{
    partial class MySineNoise
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txt_Gain = new AppControl.MyUpDownText();
            this.txt_Freq = new AppControl.MyUpDownText();
            this.lbl_Freq = new AppControl.MyLable();
            this.lbl_Gain = new AppControl.MyLable();
            this.myPanel3 = new AppControl.MyPanel();
            this.pnl = new AppControl.MyPanel();
            this.btn_On = new AppControl.MyBaseButton();
            this.myPanel2 = new AppControl.MyPanel();
            this.myPanel1 = new AppControl.MyPanel();
            this.lbl_txt = new AppControl.MyLable();
            this.kob_Freq = new AppControl.MyKnobButton();
            this.kob_Gain = new AppControl.MyKnobButton();
            this.myPanel3.SuspendLayout();
            this.pnl.SuspendLayout();
            this.myPanel2.SuspendLayout();
            this.myPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txt_Gain
            // 
            this.txt_Gain.BackColor = System.Drawing.Color.Transparent;
            this.txt_Gain.ForeColor = System.Drawing.Color.White;
            this.txt_Gain.Location = new System.Drawing.Point(12, 37);
            this.txt_Gain.Name = "txt_Gain";
            this.txt_Gain.ShowUpDown = true;
            this.txt_Gain.Size = new System.Drawing.Size(77, 21);
            this.txt_Gain.TabIndex = 7;
            this.txt_Gain.Text = "1.000000";
            this.txt_Gain.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_Gain.Click += new System.EventHandler(this.txt_Gain_Click);
            this.txt_Gain.ValueChanged += new System.EventHandler(this.txt_Gain_ValueChanged);
            // 
            // txt_Freq
            // 
            this.txt_Freq.BackColor = System.Drawing.Color.Transparent;
            this.txt_Freq.ForeColor = System.Drawing.Color.White;
            this.txt_Freq.Location = new System.Drawing.Point(4, 37);
            this.txt_Freq.Name = "txt_Freq";
            this.txt_Freq.ShowUpDown = true;
            this.txt_Freq.Size = new System.Drawing.Size(77, 21);
            this.txt_Freq.TabIndex = 7;
            this.txt_Freq.Text = "1500";
            this.txt_Freq.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_Freq.Click += new System.EventHandler(this.txt_Freq_Click);
            this.txt_Freq.ValueChanged += new System.EventHandler(this.txt_Freq_ValueChanged);
            // 
            // lbl_Freq
            // 
            this.lbl_Freq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_Freq.AutoSize = true;
            this.lbl_Freq.ForeColor = System.Drawing.Color.White;
            this.lbl_Freq.Location = new System.Drawing.Point(18, 115);
            this.lbl_Freq.Name = "lbl_Freq";
            this.lbl_Freq.Size = new System.Drawing.Size(35, 12);
            this.lbl_Freq.TabIndex = 10;
            this.lbl_Freq.Text = "LabelA";
            this.lbl_Freq.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_Gain
            // 
            this.lbl_Gain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_Gain.AutoSize = true;
            this.lbl_Gain.ForeColor = System.Drawing.Color.White;
            this.lbl_Gain.Location = new System.Drawing.Point(20, 115);
            this.lbl_Gain.Name = "lbl_Gain";
            this.lbl_Gain.Size = new System.Drawing.Size(35, 12);
            this.lbl_Gain.TabIndex = 11;
            this.lbl_Gain.Text = "LabelB";
            this.lbl_Gain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // myPanel3
            // 
            this.myPanel3.Controls.Add(this.pnl);
            this.myPanel3.Location = new System.Drawing.Point(138, 0);
            this.myPanel3.Name = "myPanel3";
            this.myPanel3.Size = new System.Drawing.Size(95, 150);
            this.myPanel3.TabIndex = 14;
            // 
            // pnl
            // 
            this.pnl.Controls.Add(this.btn_On);
            this.pnl.Location = new System.Drawing.Point(-4, -1);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(104, 160);
            this.pnl.TabIndex = 14;
            // 
            // btn_On
            // 
            this.btn_On.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_On.BackColor = System.Drawing.Color.Transparent;
            this.btn_On.BindingDesign = System.Drawing.Color.Transparent;
            this.btn_On.BorderType = AppHelper.MouseState.元素;
            this.btn_On.ForeColor = System.Drawing.Color.White;
            this.btn_On.GNewTick = 0;
            this.btn_On.KnobHeightSize = 80;
            this.btn_On.KnobImageGray = null;
            this.btn_On.KnobImageHighLight = null;
            this.btn_On.KnobImageNormal = null;
            this.btn_On.KnobImagePressDown = null;
            this.btn_On.KnobStyle = AppHelper.MouseKnobStyle.鼠标移动高亮;
            this.btn_On.KnobWidthSize = 80;
            this.btn_On.Location = new System.Drawing.Point(6, 95);
            this.btn_On.MouseFont = new System.Drawing.Font("Segoe UI", 9F);
            this.btn_On.MouseFontAgainstColor = System.Drawing.Color.DimGray;
            this.btn_On.MouseForeDisableColor = System.Drawing.Color.Gray;
            this.btn_On.MouseForeDownColor = System.Drawing.Color.White;
            this.btn_On.MouseForeFocusColor = System.Drawing.Color.Black;
            this.btn_On.MouseForeNormalColor = System.Drawing.Color.White;
            this.btn_On.Name = "btn_On";
            this.btn_On.Renderer = null;
            this.btn_On.RotateImageList = null;
            this.btn_On.Size = new System.Drawing.Size(80, 62);
            this.btn_On.Style = AppHelper.MouseState.无;
            this.btn_On.TabIndex = 1;
            this.btn_On.Text = "myBaseButton2";
            this.btn_On.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_On.UseVisualStyleBackColor = false;
            this.btn_On.Click += new System.EventHandler(this.btn_On_Click);
            // 
            // myPanel2
            // 
            this.myPanel2.BackColor = System.Drawing.Color.Transparent;
            this.myPanel2.Controls.Add(this.lbl_txt);
            this.myPanel2.Controls.Add(this.kob_Gain);
            this.myPanel2.Controls.Add(this.lbl_Gain);
            this.myPanel2.Controls.Add(this.txt_Gain);
            this.myPanel2.Location = new System.Drawing.Point(0, 0);
            this.myPanel2.Name = "myPanel2";
            this.myPanel2.Size = new System.Drawing.Size(92, 150);
            this.myPanel2.TabIndex = 13;
            // 
            // myPanel1
            // 
            this.myPanel1.BackColor = System.Drawing.Color.Transparent;
            this.myPanel1.Controls.Add(this.kob_Freq);
            this.myPanel1.Controls.Add(this.lbl_Freq);
            this.myPanel1.Controls.Add(this.txt_Freq);
            this.myPanel1.Location = new System.Drawing.Point(46, 0);
            this.myPanel1.Name = "myPanel1";
            this.myPanel1.Size = new System.Drawing.Size(92, 150);
            this.myPanel1.TabIndex = 15;
            // 
            // lbl_txt
            // 
            this.lbl_txt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_txt.AutoSize = true;
            this.lbl_txt.BackColor = System.Drawing.SystemColors.Control;
            this.lbl_txt.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lbl_txt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(1)))), ((int)(((byte)(1)))));
            this.lbl_txt.Location = new System.Drawing.Point(21, 1);
            this.lbl_txt.Name = "lbl_txt";
            this.lbl_txt.Size = new System.Drawing.Size(39, 14);
            this.lbl_txt.TabIndex = 22;
            this.lbl_txt.Text = "myLable";
            this.lbl_txt.Visible = false;
            // 
            // kob_Freq
            // 
            this.kob_Freq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.kob_Freq.BackgroundBmpAngle = 0F;
            this.kob_Freq.BackgroundKnobStyle = AppHelper.MouseKnobStyle.鼠标移动高亮;
            this.kob_Freq.BackgroundLoc = new System.Drawing.Point(48, -12);
            this.kob_Freq.BackgroundMoveType = MouseMoveType.垂直;
            this.kob_Freq.BgImageWidthSize = 40;
            this.kob_Freq.BindingDesign = System.Drawing.Color.Transparent;
            this.kob_Freq.BindKnobName = true;
            this.kob_Freq.BindKnobValue = true;
            this.kob_Freq.BorderType = AppHelper.MouseState.元素;
            this.kob_Freq.Enabled = false;
            this.kob_Freq.ImageWidthSize = 40;
            this.kob_Freq.Location = new System.Drawing.Point(4, 82);
            this.kob_Freq.Name = "kob_Freq";
            this.kob_Freq.return直线起始点 = new System.Drawing.Point(0, 0);
            // 
            // kob_Gain
            // 
            this.kob_Gain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.kob_Gain.BackgroundBmpAngle = 0F;
            this.kob_Gain.BackgroundKnobStyle = AppHelper.MouseKnobStyle.鼠标移动高亮;
            this.kob_Gain.BackgroundLoc = new System.Drawing.Point(46, -12);
            this.kob_Gain.BackgroundMoveType = MouseMoveType.垂直;
            this.kob_Gain.BgImageWidthSize = 40;
            this.kob_Gain.BindingDesign = System.Drawing.Color.Transparent;
            this.kob_Gain.BindKnobName = true;
            this.kob_Gain.BindKnobValue = true;
            this.kob_Gain.BorderType = AppHelper.MouseState.元素;
            this.kob_Gain.ImageWidthSize = 40;
            this.kob_Gain.Location = new System.Drawing.Point(12, 81);
            this.kob_Gain.Name = "kob_Gain";
            this.kob_Gain.return直线起始点 = new System.Drawing.Point(0, 0);
            this.kob_Gain.ValueChanged += new System.EventHandler(this.kob_Gain_ValueChanged);
            // 
            // MySineNoise
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.myPanel2);
            this.Controls.Add(this.myPanel1);
            this.Controls.Add(this.myPanel3);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "MySineNoise";
            this.Size = new System.Drawing.Size(233, 150);
            this.myPanel3.ResumeLayout(false);
            this.pnl.ResumeLayout(false);
            this.myPanel2.ResumeLayout(false);
            this.myPanel2.PerformLayout();
            this.myPanel1.ResumeLayout(false);
            this.myPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private MyUpDownText txt_Gain;
        private MyUpDownText txt_Freq;
        private MyLable lbl_Freq;
        private MyLable lbl_Gain;
        private MyPanel myPanel3;
        private MyPanel pnl;
        private MyBaseButton btn_On;
        private MyPanel myPanel2;
        private MyPanel myPanel1;
        private MyLable lbl_txt;
        private MyKnobButton kob_Freq;
        private MyKnobButton kob_Gain;
    }
}
