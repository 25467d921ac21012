using System;
using System.Runtime.CompilerServices;
namespace AppControl
{
    partial class MyValueBar
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region 组件设计器生成的代码

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbl_Text = new AppControl.MyLable();
            this.lbl_Value = new AppControl.MyLable();
            this.tBar = new AppControl.MyNewTrackBar();

            this.SuspendLayout();
            this.tBar.Scroll += new System.EventHandler(this.tBar_Scroll);
            this.tBar.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseWheel);

            // 
            // lbl_Value
            // 
            this.lbl_Value.ForeColor = System.Drawing.Color.Transparent;
            this.lbl_Value.BackColor = System.Drawing.Color.Black;
            this.lbl_Value.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.lbl_Value.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbl_Value.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl_Value.Font = new System.Drawing.Font("楷体_GB2312", 13.5F, System.Drawing.FontStyle.Bold);
            this.Controls.Add(this.lbl_Value);
            // 
            // lbl_Text
            // 
            this.lbl_Text.Name = "lbl_Text";
            this.lbl_Text.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Text.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbl_Text.Enabled = false;
            this.lbl_Text.ForeColor = System.Drawing.Color.Lime;
            this.lbl_Text.Font = new System.Drawing.Font("楷体_GB2312", 13.5F, System.Drawing.FontStyle.Bold);
            this.lbl_Text.AutoSize = false;
            this.lbl_Text.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        
            this.Controls.Add(this.lbl_Text);
            //TrackBar
            this.tBar.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.tBar.Maximum = 2000;
            this.tBar.Minimum = 0;
            this.tBar.TickFrequency = 50;
            this.tBar.Value = 50;
            this.Controls.Add(this.tBar);             

            // 
            // UserControl 
            // 
            this.Name = "Key";
            this.Size = new System.Drawing.Size(170, 50);
            this.ResumeLayout(false);
        }
        #endregion

        #region 定义的变量
        private MyLable lbl_Text;
        private MyLable lbl_Value;
        private MyNewTrackBar tBar;


        #endregion
    }
}
