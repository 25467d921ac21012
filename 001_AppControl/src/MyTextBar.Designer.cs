namespace AppControl
{
    partial class MyTextBar
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.upDowTxt = new AppControl.MyUpDownText();
            this.btn_Mute = new AppControl.MyImageButton();
            this.btn_Phase = new AppControl.MyImageButton();
            this.tBar = new AppControl.MyNewTrackBar();
            this.pTick = new System.Windows.Forms.PictureBox();
            this.pEq = new System.Windows.Forms.PictureBox();
            this.btn_ChannelText = new AppControl.MyImageButton();
            this.lbl_Text = new AppControl.MyLable();
            this.level = new AppControl.MyLevel();
            this.EqIcon = new AppControl.MyEqIcon();
            this.pBox_Lock = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pTick)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pEq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBox_Lock)).BeginInit();
            this.SuspendLayout();
            // 
            // upDowTxt
            // 
            this.upDowTxt.BackColor = System.Drawing.SystemColors.Window;
            this.upDowTxt.DeAccelerationFactor = 0.05F;
            this.upDowTxt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.upDowTxt.LargeInterval = 10F;
            this.upDowTxt.Location = new System.Drawing.Point(796, 3);
            this.upDowTxt.MaxSpeed = 0.4F;
            this.upDowTxt.Name = "upDowTxt";
            this.upDowTxt.Places = 0;
            this.upDowTxt.ReadOnly = false;
            this.upDowTxt.ShowUpDown = true;
            this.upDowTxt.Size = new System.Drawing.Size(79, 29);
            this.upDowTxt.TabIndex = 2;
            this.upDowTxt.Text = "自动";
            this.upDowTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.upDowTxt.ValueChanged += new System.EventHandler(this.upDowTxt_ValueChanged);
            this.upDowTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upDowTxt_KeyPress);
            this.upDowTxt.Click += new System.EventHandler(this.upDowTxt_Click);
            this.upDowTxt.LostFocus += new System.EventHandler(this.upDowTxt_LostFocus);
            // 
            // btn_Mute
            // 
            this.btn_Mute.BackColor = System.Drawing.Color.Transparent;
            this.btn_Mute.Location = new System.Drawing.Point(694, 7);
            this.btn_Mute.MuteState = LibInterface.EnumMuteState.e_Normal;
            this.btn_Mute.Name = "btn_Mute";
            this.btn_Mute.Size = new System.Drawing.Size(46, 24);
            this.btn_Mute.TabIndex = 3;
            this.btn_Mute.Text = "Phase";
            this.btn_Mute.TextalwaysHightlight = false;
            this.btn_Mute.Click += new System.EventHandler(this.btn_Mute_Click);
            // 
            // btn_Phase
            // 
            this.btn_Phase.BackColor = System.Drawing.Color.Transparent;
            this.btn_Phase.Location = new System.Drawing.Point(1782, 0);
            this.btn_Phase.MuteState = LibInterface.EnumMuteState.e_Normal;
            this.btn_Phase.Name = "btn_Phase";
            this.btn_Phase.Size = new System.Drawing.Size(82, 35);
            this.btn_Phase.TabIndex = 4;
            this.btn_Phase.Text = "Phase";
            this.btn_Phase.TextalwaysHightlight = false;
            this.btn_Phase.Click += new System.EventHandler(this.btn_Phase_Click);
            // 
            // tBar
            // 
            this.tBar.BackColor = System.Drawing.Color.White;
            this.tBar.BackColored = System.Drawing.Color.White;
            this.tBar.BarInnerColor = System.Drawing.Color.Gainsboro;
            this.tBar.ElapsedInnerColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.tBar.LargeChange = ((uint)(10u));
            this.tBar.LeftToRight = System.Windows.Forms.LeftRightAlignment.Right;
            this.tBar.Location = new System.Drawing.Point(101, 10);
            this.tBar.Name = "tBar";
            this.tBar.Size = new System.Drawing.Size(500, 24);
            this.tBar.TabIndex = 0;
            this.tBar.TextOffset = 134;
            this.tBar.TextRightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tBar.TickFrequency = 10;
            this.tBar.TickStyle = System.Windows.Forms.TickStyle.BottomRight;
            this.tBar.Value = 10;
            this.tBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseMove);
            this.tBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseUp);
            this.tBar.Scroll += new System.EventHandler(this.tBar_Scroll);
            this.tBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_MouseDown);
            this.tBar.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseWheel);
            // 
            // pTick
            // 
            this.pTick.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(128)))));
            this.pTick.Location = new System.Drawing.Point(101, 33);
            this.pTick.Name = "pTick";
            this.pTick.Size = new System.Drawing.Size(500, 16);
            this.pTick.TabIndex = 7;
            this.pTick.TabStop = false;
            this.pTick.Paint += new System.Windows.Forms.PaintEventHandler(this.pTick_Paint);
            this.pTick.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_MouseDown);
            // 
            // pEq
            // 
            this.pEq.BackColor = System.Drawing.Color.Red;
            this.pEq.Location = new System.Drawing.Point(1886, 10);
            this.pEq.MaximumSize = new System.Drawing.Size(200, 24);
            this.pEq.MinimumSize = new System.Drawing.Size(100, 2);
            this.pEq.Name = "pEq";
            this.pEq.Size = new System.Drawing.Size(150, 24);
            this.pEq.TabIndex = 0;
            this.pEq.TabStop = false;
            // 
            // btn_ChannelText
            // 
            this.btn_ChannelText.BackColor = System.Drawing.Color.Transparent;
            this.btn_ChannelText.Location = new System.Drawing.Point(3, 13);
            this.btn_ChannelText.MuteState = LibInterface.EnumMuteState.e_Normal;
            this.btn_ChannelText.Name = "btn_ChannelText";
            this.btn_ChannelText.Size = new System.Drawing.Size(97, 31);
            this.btn_ChannelText.TabIndex = 2;
            this.btn_ChannelText.Text = "SPKR-1";
            this.btn_ChannelText.TextalwaysHightlight = false;
            this.btn_ChannelText.Click += new System.EventHandler(this.btn_ChannelText_Click);
            // 
            // lbl_Text
            // 
            this.lbl_Text.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Text.Location = new System.Drawing.Point(2000, 0);
            this.lbl_Text.Name = "lbl_Text";
            this.lbl_Text.Size = new System.Drawing.Size(100, 35);
            this.lbl_Text.TabIndex = 6;
            // 
            // level
            // 
            this.level.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(79)))), ((int)(((byte)(79)))));
            this.level.EndColor = System.Drawing.Color.Orange;
            this.level.Location = new System.Drawing.Point(590, 10);
            this.level.Name = "level";
            this.level.ShowClipping = false;
            this.level.ShowTicks = false;
            this.level.Size = new System.Drawing.Size(100, 24);
            this.level.StartColor = System.Drawing.Color.Green;
            this.level.Style = AppControl.EnumMeterStyle.Horizontal;
            this.level.TabIndex = 0;
            this.level.Text = "SPKR-1";
            this.level.TopOffset = 10;
            this.level.Value = 10F;
            // 
            // EqIcon
            // 
            this.EqIcon.BackColor = System.Drawing.Color.Transparent;
            this.EqIcon.Location = new System.Drawing.Point(1886, 10);
            this.EqIcon.Name = "EqIcon";
            this.EqIcon.Size = new System.Drawing.Size(150, 24);
            this.EqIcon.TabIndex = 9;
            this.EqIcon.Text = "SPKR-1";
            this.EqIcon.Click += new System.EventHandler(this.EqIcon_Click);
            // 
            // pBox_Lock
            // 
            this.pBox_Lock.BackColor = System.Drawing.Color.Transparent;
            this.pBox_Lock.Location = new System.Drawing.Point(2050, 10);
            this.pBox_Lock.MaximumSize = new System.Drawing.Size(20, 24);
            this.pBox_Lock.MinimumSize = new System.Drawing.Size(20, 24);
            this.pBox_Lock.Name = "pBox_Lock";
            this.pBox_Lock.Size = new System.Drawing.Size(20, 24);
            this.pBox_Lock.TabIndex = 10;
            this.pBox_Lock.TabStop = false;
            this.pBox_Lock.Visible = false;
            // 
            // MyTextBar
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.pBox_Lock);
            this.Controls.Add(this.EqIcon);
            this.Controls.Add(this.pEq);
            this.Controls.Add(this.pTick);
            this.Controls.Add(this.level);
            this.Controls.Add(this.lbl_Text);
            this.Controls.Add(this.btn_Phase);
            this.Controls.Add(this.btn_Mute);
            this.Controls.Add(this.upDowTxt);
            this.Controls.Add(this.btn_ChannelText);
            this.Controls.Add(this.tBar);
            this.Name = "MyTextBar";
            this.Size = new System.Drawing.Size(1284, 40);
            ((System.ComponentModel.ISupportInitialize)(this.pTick)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pEq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBox_Lock)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private MyImageButton btn_ChannelText;
        private MyImageButton btn_Mute;
        private MyImageButton btn_Phase;
        private MyNewTrackBar tBar;
        private MyUpDownText upDowTxt;
        private MyLable lbl_Text;
        private MyLevel level;
        private System.Windows.Forms.PictureBox pTick;
        private System.Windows.Forms.PictureBox pEq;
        private MyEqIcon EqIcon;
        private System.Windows.Forms.PictureBox pBox_Lock;
    }
}
