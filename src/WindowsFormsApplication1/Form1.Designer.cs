using System;
using System.Windows.Forms;
using HidSharp;

namespace WindowsFormsApplication1
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.Label label_Time;
        public System.Windows.Forms.TextBox textBox_FormInfo;
        public System.Windows.Forms.ProgressBar progressBar_form;
        private System.Windows.Forms.Button button_Exit;
        private System.Windows.Forms.Button button_download;
        public System.Windows.Forms.TextBox textBox_path;
        private System.Windows.Forms.Button button_FileOpen;
        private System.Windows.Forms.TextBox textBox_delay;
        private System.Windows.Forms.Label label2;
        private CheckBox checkBox_libmode;
        private ComboBox cbo_hidlist;
        private Label label5;
        private Label label6;
        private Label label4;
        private Label label1;
        private Label label3;
        private Button button_OpenDev;

        /// <summary>
        /// Windows 窗体设计器支持所必需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label_Time = new System.Windows.Forms.Label();
            this.textBox_FormInfo = new System.Windows.Forms.TextBox();
            this.progressBar_form = new System.Windows.Forms.ProgressBar();
            this.button_Exit = new System.Windows.Forms.Button();
            this.button_download = new System.Windows.Forms.Button();
            this.textBox_path = new System.Windows.Forms.TextBox();
            this.button_FileOpen = new System.Windows.Forms.Button();
            this.textBox_delay = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox_libmode = new System.Windows.Forms.CheckBox();
            this.cbo_hidlist = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.button_OpenDev = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Time
            // 
            this.label_Time.AutoSize = true;
            this.label_Time.Location = new System.Drawing.Point(77, 139);
            this.label_Time.Name = "label_Time";
            this.label_Time.Size = new System.Drawing.Size(0, 13);
            this.label_Time.TabIndex = 81;
            // 
            // textBox_FormInfo
            // 
            this.textBox_FormInfo.BackColor = System.Drawing.Color.LightGray;
            this.textBox_FormInfo.ForeColor = System.Drawing.Color.Red;
            this.textBox_FormInfo.Location = new System.Drawing.Point(83, 173);
            this.textBox_FormInfo.Name = "textBox_FormInfo";
            this.textBox_FormInfo.ReadOnly = true;
            this.textBox_FormInfo.Size = new System.Drawing.Size(177, 20);
            this.textBox_FormInfo.TabIndex = 70;
            // 
            // progressBar_form
            // 
            this.progressBar_form.Location = new System.Drawing.Point(83, 139);
            this.progressBar_form.Name = "progressBar_form";
            this.progressBar_form.Size = new System.Drawing.Size(177, 23);
            this.progressBar_form.TabIndex = 77;
            // 
            // button_Exit
            // 
            this.button_Exit.Location = new System.Drawing.Point(278, 171);
            this.button_Exit.Name = "button_Exit";
            this.button_Exit.Size = new System.Drawing.Size(67, 25);
            this.button_Exit.TabIndex = 79;
            this.button_Exit.Text = "Close";
            this.button_Exit.UseVisualStyleBackColor = true;
            this.button_Exit.Click += new System.EventHandler(this.button_Exit_Click);
            // 
            // button_download
            // 
            this.button_download.Location = new System.Drawing.Point(277, 139);
            this.button_download.Name = "button_download";
            this.button_download.Size = new System.Drawing.Size(67, 25);
            this.button_download.TabIndex = 78;
            this.button_download.Text = "Start";
            this.button_download.UseVisualStyleBackColor = true;
            this.button_download.Click += new System.EventHandler(this.button_download_Click);
            // 
            // textBox_path
            // 
            this.textBox_path.Location = new System.Drawing.Point(83, 110);
            this.textBox_path.Name = "textBox_path";
            this.textBox_path.Size = new System.Drawing.Size(177, 20);
            this.textBox_path.TabIndex = 76;
            // 
            // button_FileOpen
            // 
            this.button_FileOpen.Location = new System.Drawing.Point(277, 110);
            this.button_FileOpen.Name = "button_FileOpen";
            this.button_FileOpen.Size = new System.Drawing.Size(67, 25);
            this.button_FileOpen.TabIndex = 74;
            this.button_FileOpen.Text = "OpenFile";
            this.button_FileOpen.UseVisualStyleBackColor = true;
            this.button_FileOpen.Click += new System.EventHandler(this.button_FileOpen_Click);
            // 
            // textBox_delay
            // 
            this.textBox_delay.Location = new System.Drawing.Point(83, 81);
            this.textBox_delay.MaxLength = 5;
            this.textBox_delay.Name = "textBox_delay";
            this.textBox_delay.Size = new System.Drawing.Size(42, 20);
            this.textBox_delay.TabIndex = 88;
            this.textBox_delay.Text = "5";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 89;
            this.label2.Text = "Delay(ms)";
            // 
            // checkBox_libmode
            // 
            this.checkBox_libmode.AutoSize = true;
            this.checkBox_libmode.Enabled = false;
            this.checkBox_libmode.Location = new System.Drawing.Point(26, 216);
            this.checkBox_libmode.Name = "checkBox_libmode";
            this.checkBox_libmode.Size = new System.Drawing.Size(74, 17);
            this.checkBox_libmode.TabIndex = 90;
            this.checkBox_libmode.Text = "字库模式";
            this.checkBox_libmode.UseVisualStyleBackColor = true;
            this.checkBox_libmode.Visible = false;
            // 
            // cbo_hidlist
            // 
            this.cbo_hidlist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbo_hidlist.FormattingEnabled = true;
            this.cbo_hidlist.Location = new System.Drawing.Point(77, 13);
            this.cbo_hidlist.Name = "cbo_hidlist";
            this.cbo_hidlist.Size = new System.Drawing.Size(268, 21);
            this.cbo_hidlist.TabIndex = 101;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(24, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 13);
            this.label5.TabIndex = 100;
            this.label5.Text = "Device:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(24, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(257, 13);
            this.label6.TabIndex = 102;
            this.label6.Text = "Steps: 1.Open Device; 2.Select bin file; 3.DownLoad";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 176);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 105;
            this.label4.Text = "Status：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 145);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 104;
            this.label1.Text = "Progress：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 103;
            this.label3.Text = "FilePath：";
            // 
            // button_OpenDev
            // 
            this.button_OpenDev.Location = new System.Drawing.Point(277, 79);
            this.button_OpenDev.Name = "button_OpenDev";
            this.button_OpenDev.Size = new System.Drawing.Size(67, 25);
            this.button_OpenDev.TabIndex = 106;
            this.button_OpenDev.Text = "Open Dev";
            this.button_OpenDev.UseVisualStyleBackColor = true;
            this.button_OpenDev.Click += new System.EventHandler(this.button_OpenDev_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 207);
            this.Controls.Add(this.button_OpenDev);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbo_hidlist);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBox_libmode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_delay);
            this.Controls.Add(this.label_Time);
            this.Controls.Add(this.textBox_FormInfo);
            this.Controls.Add(this.progressBar_form);
            this.Controls.Add(this.button_Exit);
            this.Controls.Add(this.button_download);
            this.Controls.Add(this.textBox_path);
            this.Controls.Add(this.button_FileOpen);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "SYLEDOR MCH-200 FW DownLoad Tools V1.0.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
