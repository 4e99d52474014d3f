using System.Windows.Forms;
using Communication;

namespace IAP
{
    public partial class mainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
            this.m_SerialPortComboBox = new System.Windows.Forms.ComboBox();
            this.m_DownloadProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_SerialLabel = new System.Windows.Forms.Label();
            this.m_FirmwareGroupBox = new System.Windows.Forms.GroupBox();
            this.m_QueryErrorButton = new System.Windows.Forms.Button();
            this.m_QuerySNButton = new System.Windows.Forms.Button();
            this.m_QueryVersionButton = new System.Windows.Forms.Button();
            this.m_ErrorOffsetTextBox = new System.Windows.Forms.TextBox();
            this.m_ErrorCodeTextBox = new System.Windows.Forms.TextBox();
            this.m_SNTextBox = new System.Windows.Forms.TextBox();
            this.m_MotorTypeTextBox = new System.Windows.Forms.TextBox();
            this.m_HardwareVersionTextBox = new System.Windows.Forms.TextBox();
            this.m_SoftVersionTextBox = new System.Windows.Forms.TextBox();
            this.m_ErrorCodeLabel = new System.Windows.Forms.Label();
            this.m_ErrorOffsetLabel = new System.Windows.Forms.Label();
            this.m_SNLabel = new System.Windows.Forms.Label();
            this.m_MotorTypeLabel = new System.Windows.Forms.Label();
            this.m_HardwareLabel = new System.Windows.Forms.Label();
            this.m_SoftVersionLabel = new System.Windows.Forms.Label();
            this.m_FeedbackInfoTextBox = new System.Windows.Forms.TextBox();
            this.m_UpdateButton = new System.Windows.Forms.Button();
            this.m_DownloadGroupBox = new System.Windows.Forms.GroupBox();
            this.m_UpdateInfoLabel = new System.Windows.Forms.Label();
            this.m_SelectFileButton = new System.Windows.Forms.Button();
            this.m_FilePathTextBox = new System.Windows.Forms.TextBox();
            this.m_DownLoadConfigGroupBox = new System.Windows.Forms.GroupBox();
            this.m_FeedbackInfoGroupBox = new System.Windows.Forms.GroupBox();
            this.m_FirmwareGroupBox.SuspendLayout();
            this.m_DownloadGroupBox.SuspendLayout();
            this.m_DownLoadConfigGroupBox.SuspendLayout();
            this.m_FeedbackInfoGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SerialPortComboBox
            // 
            this.m_SerialPortComboBox.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_SerialPortComboBox.FormattingEnabled = true;
            this.m_SerialPortComboBox.Location = new System.Drawing.Point(120, 26);
            this.m_SerialPortComboBox.Name = "m_SerialPortComboBox";
            this.m_SerialPortComboBox.Size = new System.Drawing.Size(101, 29);
            this.m_SerialPortComboBox.TabIndex = 2;
            this.m_SerialPortComboBox.SelectedIndexChanged += new System.EventHandler(this.SerialPortComboBox_SelectedIndexChanged);
            // 
            // m_DownloadProgressBar
            // 
            this.m_DownloadProgressBar.Location = new System.Drawing.Point(21, 26);
            this.m_DownloadProgressBar.Name = "m_DownloadProgressBar";
            this.m_DownloadProgressBar.Size = new System.Drawing.Size(388, 30);
            this.m_DownloadProgressBar.TabIndex = 4;
            // 
            // m_OpenFileDialog
            // 
            this.m_OpenFileDialog.FileName = "OpenFileDialog";
            // 
            // m_SerialLabel
            // 
            this.m_SerialLabel.AutoSize = true;
            this.m_SerialLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_SerialLabel.Location = new System.Drawing.Point(19, 36);
            this.m_SerialLabel.Name = "m_SerialLabel";
            this.m_SerialLabel.Size = new System.Drawing.Size(67, 14);
            this.m_SerialLabel.TabIndex = 6;
            this.m_SerialLabel.Text = "串口选择";
            // 
            // m_FirmwareGroupBox
            // 
            this.m_FirmwareGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.m_FirmwareGroupBox.Controls.Add(this.m_QueryErrorButton);
            this.m_FirmwareGroupBox.Controls.Add(this.m_QuerySNButton);
            this.m_FirmwareGroupBox.Controls.Add(this.m_QueryVersionButton);
            this.m_FirmwareGroupBox.Controls.Add(this.m_ErrorOffsetTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_ErrorCodeTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_SNTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_MotorTypeTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_HardwareVersionTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_SoftVersionTextBox);
            this.m_FirmwareGroupBox.Controls.Add(this.m_ErrorCodeLabel);
            this.m_FirmwareGroupBox.Controls.Add(this.m_ErrorOffsetLabel);
            this.m_FirmwareGroupBox.Controls.Add(this.m_SNLabel);
            this.m_FirmwareGroupBox.Controls.Add(this.m_MotorTypeLabel);
            this.m_FirmwareGroupBox.Controls.Add(this.m_HardwareLabel);
            this.m_FirmwareGroupBox.Controls.Add(this.m_SoftVersionLabel);
            this.m_FirmwareGroupBox.Location = new System.Drawing.Point(24, 162);
            this.m_FirmwareGroupBox.Name = "m_FirmwareGroupBox";
            this.m_FirmwareGroupBox.Size = new System.Drawing.Size(578, 250);
            this.m_FirmwareGroupBox.TabIndex = 8;
            this.m_FirmwareGroupBox.TabStop = false;
            this.m_FirmwareGroupBox.Text = "版本查询";
            // 
            // m_QueryErrorButton
            // 
            this.m_QueryErrorButton.Location = new System.Drawing.Point(461, 193);
            this.m_QueryErrorButton.Name = "m_QueryErrorButton";
            this.m_QueryErrorButton.Size = new System.Drawing.Size(108, 48);
            this.m_QueryErrorButton.TabIndex = 28;
            this.m_QueryErrorButton.Text = "查询故障";
            this.m_QueryErrorButton.UseVisualStyleBackColor = true;
            this.m_QueryErrorButton.Click += new System.EventHandler(this.QueryErrorButton_Click);
            // 
            // m_QuerySNButton
            // 
            this.m_QuerySNButton.Location = new System.Drawing.Point(461, 107);
            this.m_QuerySNButton.Name = "m_QuerySNButton";
            this.m_QuerySNButton.Size = new System.Drawing.Size(110, 53);
            this.m_QuerySNButton.TabIndex = 27;
            this.m_QuerySNButton.Text = "查询SN";
            this.m_QuerySNButton.UseVisualStyleBackColor = true;
            this.m_QuerySNButton.Click += new System.EventHandler(this.QuerySNButton_Click);
            // 
            // m_QueryVersionButton
            // 
            this.m_QueryVersionButton.Location = new System.Drawing.Point(461, 26);
            this.m_QueryVersionButton.Name = "m_QueryVersionButton";
            this.m_QueryVersionButton.Size = new System.Drawing.Size(111, 57);
            this.m_QueryVersionButton.TabIndex = 26;
            this.m_QueryVersionButton.Text = "查询版本";
            this.m_QueryVersionButton.UseVisualStyleBackColor = true;
            this.m_QueryVersionButton.Click += new System.EventHandler(this.QueryVersionButton_Click);
            // 
            // m_ErrorOffsetTextBox
            // 
            this.m_ErrorOffsetTextBox.Location = new System.Drawing.Point(31, 206);
            this.m_ErrorOffsetTextBox.Name = "m_ErrorOffsetTextBox";
            this.m_ErrorOffsetTextBox.Size = new System.Drawing.Size(67, 23);
            this.m_ErrorOffsetTextBox.TabIndex = 25;
            this.m_ErrorOffsetTextBox.Text = "0";
            this.m_ErrorOffsetTextBox.TextChanged += new System.EventHandler(this.ErrorOffsetTextBox_TextChanged);
            // 
            // m_ErrorCodeTextBox
            // 
            this.m_ErrorCodeTextBox.Location = new System.Drawing.Point(119, 206);
            this.m_ErrorCodeTextBox.Name = "m_ErrorCodeTextBox";
            this.m_ErrorCodeTextBox.ReadOnly = true;
            this.m_ErrorCodeTextBox.Size = new System.Drawing.Size(336, 23);
            this.m_ErrorCodeTextBox.TabIndex = 25;
            // 
            // m_SNTextBox
            // 
            this.m_SNTextBox.Location = new System.Drawing.Point(120, 134);
            this.m_SNTextBox.Name = "m_SNTextBox";
            this.m_SNTextBox.ReadOnly = true;
            this.m_SNTextBox.Size = new System.Drawing.Size(290, 23);
            this.m_SNTextBox.TabIndex = 25;
            // 
            // m_MotorTypeTextBox
            // 
            this.m_MotorTypeTextBox.Location = new System.Drawing.Point(120, 99);
            this.m_MotorTypeTextBox.Name = "m_MotorTypeTextBox";
            this.m_MotorTypeTextBox.ReadOnly = true;
            this.m_MotorTypeTextBox.Size = new System.Drawing.Size(290, 23);
            this.m_MotorTypeTextBox.TabIndex = 25;
            // 
            // m_HardwareVersionTextBox
            // 
            this.m_HardwareVersionTextBox.Location = new System.Drawing.Point(120, 62);
            this.m_HardwareVersionTextBox.Name = "m_HardwareVersionTextBox";
            this.m_HardwareVersionTextBox.ReadOnly = true;
            this.m_HardwareVersionTextBox.Size = new System.Drawing.Size(290, 23);
            this.m_HardwareVersionTextBox.TabIndex = 25;
            // 
            // m_SoftVersionTextBox
            // 
            this.m_SoftVersionTextBox.Location = new System.Drawing.Point(120, 26);
            this.m_SoftVersionTextBox.Name = "m_SoftVersionTextBox";
            this.m_SoftVersionTextBox.ReadOnly = true;
            this.m_SoftVersionTextBox.Size = new System.Drawing.Size(290, 23);
            this.m_SoftVersionTextBox.TabIndex = 25;
            // 
            // m_ErrorCodeLabel
            // 
            this.m_ErrorCodeLabel.AutoSize = true;
            this.m_ErrorCodeLabel.Location = new System.Drawing.Point(117, 185);
            this.m_ErrorCodeLabel.Name = "m_ErrorCodeLabel";
            this.m_ErrorCodeLabel.Size = new System.Drawing.Size(67, 14);
            this.m_ErrorCodeLabel.TabIndex = 24;
            this.m_ErrorCodeLabel.Text = "故障代码";
            // 
            // m_ErrorOffsetLabel
            // 
            this.m_ErrorOffsetLabel.AutoSize = true;
            this.m_ErrorOffsetLabel.Location = new System.Drawing.Point(30, 185);
            this.m_ErrorOffsetLabel.Name = "m_ErrorOffsetLabel";
            this.m_ErrorOffsetLabel.Size = new System.Drawing.Size(37, 14);
            this.m_ErrorOffsetLabel.TabIndex = 24;
            this.m_ErrorOffsetLabel.Text = "偏移";
            // 
            // m_SNLabel
            // 
            this.m_SNLabel.AutoSize = true;
            this.m_SNLabel.Location = new System.Drawing.Point(75, 137);
            this.m_SNLabel.Name = "m_SNLabel";
            this.m_SNLabel.Size = new System.Drawing.Size(23, 14);
            this.m_SNLabel.TabIndex = 24;
            this.m_SNLabel.Text = "SN";
            // 
            // m_MotorTypeLabel
            // 
            this.m_MotorTypeLabel.AutoSize = true;
            this.m_MotorTypeLabel.Location = new System.Drawing.Point(30, 102);
            this.m_MotorTypeLabel.Name = "m_MotorTypeLabel";
            this.m_MotorTypeLabel.Size = new System.Drawing.Size(67, 14);
            this.m_MotorTypeLabel.TabIndex = 24;
            this.m_MotorTypeLabel.Text = "电机类型";
            // 
            // m_HardwareLabel
            // 
            this.m_HardwareLabel.AutoSize = true;
            this.m_HardwareLabel.Location = new System.Drawing.Point(28, 65);
            this.m_HardwareLabel.Name = "m_HardwareLabel";
            this.m_HardwareLabel.Size = new System.Drawing.Size(67, 14);
            this.m_HardwareLabel.TabIndex = 15;
            this.m_HardwareLabel.Text = "电调硬件";
            // 
            // m_SoftVersionLabel
            // 
            this.m_SoftVersionLabel.AutoSize = true;
            this.m_SoftVersionLabel.Location = new System.Drawing.Point(28, 29);
            this.m_SoftVersionLabel.Name = "m_SoftVersionLabel";
            this.m_SoftVersionLabel.Size = new System.Drawing.Size(67, 14);
            this.m_SoftVersionLabel.TabIndex = 14;
            this.m_SoftVersionLabel.Text = "软件版本";
            // 
            // m_FeedbackInfoTextBox
            // 
            this.m_FeedbackInfoTextBox.Location = new System.Drawing.Point(9, 15);
            this.m_FeedbackInfoTextBox.Multiline = true;
            this.m_FeedbackInfoTextBox.Name = "m_FeedbackInfoTextBox";
            this.m_FeedbackInfoTextBox.ReadOnly = true;
            this.m_FeedbackInfoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_FeedbackInfoTextBox.Size = new System.Drawing.Size(569, 123);
            this.m_FeedbackInfoTextBox.TabIndex = 9;
            // 
            // m_UpdateButton
            // 
            this.m_UpdateButton.Location = new System.Drawing.Point(460, 26);
            this.m_UpdateButton.Name = "m_UpdateButton";
            this.m_UpdateButton.Size = new System.Drawing.Size(111, 62);
            this.m_UpdateButton.TabIndex = 8;
            this.m_UpdateButton.Text = "升级";
            this.m_UpdateButton.UseVisualStyleBackColor = true;
            this.m_UpdateButton.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // m_DownloadGroupBox
            // 
            this.m_DownloadGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.m_DownloadGroupBox.Controls.Add(this.m_UpdateInfoLabel);
            this.m_DownloadGroupBox.Controls.Add(this.m_DownloadProgressBar);
            this.m_DownloadGroupBox.Controls.Add(this.m_UpdateButton);
            this.m_DownloadGroupBox.Location = new System.Drawing.Point(25, 568);
            this.m_DownloadGroupBox.Name = "m_DownloadGroupBox";
            this.m_DownloadGroupBox.Size = new System.Drawing.Size(577, 111);
            this.m_DownloadGroupBox.TabIndex = 9;
            this.m_DownloadGroupBox.TabStop = false;
            this.m_DownloadGroupBox.Text = "下载";
            // 
            // m_UpdateInfoLabel
            // 
            this.m_UpdateInfoLabel.AutoSize = true;
            this.m_UpdateInfoLabel.Location = new System.Drawing.Point(18, 70);
            this.m_UpdateInfoLabel.Name = "m_UpdateInfoLabel";
            this.m_UpdateInfoLabel.Size = new System.Drawing.Size(75, 14);
            this.m_UpdateInfoLabel.TabIndex = 6;
            this.m_UpdateInfoLabel.Text = "下载成功!";
            this.m_UpdateInfoLabel.Visible = false;
            // 
            // m_SelectFileButton
            // 
            this.m_SelectFileButton.Location = new System.Drawing.Point(12, 81);
            this.m_SelectFileButton.Name = "m_SelectFileButton";
            this.m_SelectFileButton.Size = new System.Drawing.Size(101, 34);
            this.m_SelectFileButton.TabIndex = 8;
            this.m_SelectFileButton.Text = "选择固件";
            this.m_SelectFileButton.UseVisualStyleBackColor = true;
            this.m_SelectFileButton.Click += new System.EventHandler(this.SelectFileButton_Click);
            // 
            // m_FilePathTextBox
            // 
            this.m_FilePathTextBox.Location = new System.Drawing.Point(119, 66);
            this.m_FilePathTextBox.Multiline = true;
            this.m_FilePathTextBox.Name = "m_FilePathTextBox";
            this.m_FilePathTextBox.ReadOnly = true;
            this.m_FilePathTextBox.Size = new System.Drawing.Size(452, 65);
            this.m_FilePathTextBox.TabIndex = 7;
            // 
            // m_DownLoadConfigGroupBox
            // 
            this.m_DownLoadConfigGroupBox.Controls.Add(this.m_FilePathTextBox);
            this.m_DownLoadConfigGroupBox.Controls.Add(this.m_SelectFileButton);
            this.m_DownLoadConfigGroupBox.Controls.Add(this.m_SerialPortComboBox);
            this.m_DownLoadConfigGroupBox.Controls.Add(this.m_SerialLabel);
            this.m_DownLoadConfigGroupBox.Location = new System.Drawing.Point(24, 12);
            this.m_DownLoadConfigGroupBox.Name = "m_DownLoadConfigGroupBox";
            this.m_DownLoadConfigGroupBox.Size = new System.Drawing.Size(578, 144);
            this.m_DownLoadConfigGroupBox.TabIndex = 10;
            this.m_DownLoadConfigGroupBox.TabStop = false;
            this.m_DownLoadConfigGroupBox.Text = "下载设置";
            // 
            // m_FeedbackInfoGroupBox
            // 
            this.m_FeedbackInfoGroupBox.Controls.Add(this.m_FeedbackInfoTextBox);
            this.m_FeedbackInfoGroupBox.Location = new System.Drawing.Point(24, 418);
            this.m_FeedbackInfoGroupBox.Name = "m_FeedbackInfoGroupBox";
            this.m_FeedbackInfoGroupBox.Size = new System.Drawing.Size(578, 144);
            this.m_FeedbackInfoGroupBox.TabIndex = 11;
            this.m_FeedbackInfoGroupBox.TabStop = false;
            this.m_FeedbackInfoGroupBox.Text = "反馈窗口";
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.ClientSize = new System.Drawing.Size(625, 682);
            this.Controls.Add(this.m_FeedbackInfoGroupBox);
            this.Controls.Add(this.m_DownLoadConfigGroupBox);
            this.Controls.Add(this.m_DownloadGroupBox);
            this.Controls.Add(this.m_FirmwareGroupBox);
            this.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.Name = "mainForm";
            this.Text = "ZENNONO.6";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.mainForm_FormClosed);
            this.Load += new System.EventHandler(this.mainForm_Load);
            this.m_FirmwareGroupBox.ResumeLayout(false);
            this.m_FirmwareGroupBox.PerformLayout();
            this.m_DownloadGroupBox.ResumeLayout(false);
            this.m_DownloadGroupBox.PerformLayout();
            this.m_DownLoadConfigGroupBox.ResumeLayout(false);
            this.m_DownLoadConfigGroupBox.PerformLayout();
            this.m_FeedbackInfoGroupBox.ResumeLayout(false);
            this.m_FeedbackInfoGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox m_SerialPortComboBox;
        private System.Windows.Forms.ProgressBar m_DownloadProgressBar;
        private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;
        private System.Windows.Forms.Label m_SerialLabel;
        private System.Windows.Forms.GroupBox m_FirmwareGroupBox;
        private System.Windows.Forms.GroupBox m_DownloadGroupBox;
        private System.Windows.Forms.Button m_UpdateButton;
        private System.Windows.Forms.TextBox m_FeedbackInfoTextBox;
        private System.Windows.Forms.Label m_HardwareLabel;
        private System.Windows.Forms.Label m_SoftVersionLabel;
        private System.Windows.Forms.Label m_UpdateInfoLabel;
        private System.Windows.Forms.Label m_MotorTypeLabel;
        private System.Windows.Forms.Button m_SelectFileButton;
        private System.Windows.Forms.TextBox m_FilePathTextBox;
        private System.Windows.Forms.GroupBox m_DownLoadConfigGroupBox;
        private System.Windows.Forms.GroupBox m_FeedbackInfoGroupBox;
        private System.Windows.Forms.TextBox m_MotorTypeTextBox;
        private System.Windows.Forms.TextBox m_HardwareVersionTextBox;
        private System.Windows.Forms.TextBox m_SoftVersionTextBox;
        private System.Windows.Forms.Button m_QueryVersionButton;
        private System.Windows.Forms.Button m_QuerySNButton;
        private System.Windows.Forms.TextBox m_SNTextBox;
        private System.Windows.Forms.Label m_SNLabel;
        private System.Windows.Forms.TextBox m_ErrorOffsetTextBox;
        private System.Windows.Forms.TextBox m_ErrorCodeTextBox;
        private System.Windows.Forms.Label m_ErrorCodeLabel;
        private System.Windows.Forms.Label m_ErrorOffsetLabel;
        private System.Windows.Forms.Button m_QueryErrorButton;
    }
    
    
}
