/*
 * Drives a device over a serial port from a single window. The three query buttons each open the
 * port through the shared Communication object, run one query, close the port and copy its results
 * into read-only boxes. The update button opens the port and calls StartUpdate. The file is sent
 * only after Communication raises ReadyForDownloadFileEvent, when a Ymodem sender is started on
 * its own thread with the chosen file and port. Events from Communication and Ymodem carry their
 * value in the sender argument and are passed to the UI thread with Invoke, which appends feedback
 * text, moves the progress bar and restores the buttons at the end.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;

namespace IAP
{
    public partial class mainForm : Form
    {

        /// <summary>
        /// Shared by every handler for opening, querying and closing the port; its port name
        /// follows the combo box selection.
        /// </summary>
        Communication.Communication m_Communication = null;
        Thread m_DownloadThread;
        Ymodem.Ymodem m_Ymodem = null;

        /// <summary>
        /// Set once a file is chosen; UpdateButton_Click stops with a message while it is false.
        /// Cancelling the dialog later does not clear it.
        /// </summary>
        public bool m_ChooseFileFlag = false;

        public mainForm()
        {
            // Communication is created and both events are wired before InitializeComponent builds
            // the controls; the handlers reach controls only through Invoke.
            m_Communication = new Communication.Communication();
            m_Communication.InitSerialPort();
            m_Communication.UpgradeInfoEvent += (RefreshFeedbackInfoEvent);
            m_Communication.ReadyForDownloadFileEvent += (StartDownloadEvent);

            InitializeComponent();
        }

        private void mainForm_Load(object sender, EventArgs e)
        {
            // Each pass adds a port name and sets the text back to the first item, so the box
            // shows the first port; with no ports the loop never runs and the text stays empty.
            foreach (string item in SerialPort.GetPortNames())
            {
                m_SerialPortComboBox.Items.Add(item);
                m_SerialPortComboBox.Text = m_SerialPortComboBox.Items[0].ToString();
            };
        }

        private void mainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The port is closed before Environment.Exit ends the whole process, which also stops
            // a download thread that is still running.
            m_Communication.CloseSerialPort();
            Environment.Exit(0);
        }

        private void SerialPortComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_Communication.SetSerialPortName(m_SerialPortComboBox.SelectedItem.ToString());
        }


        private void SelectFileButton_Click(object sender, EventArgs e)
        {
            // A fresh dialog is shown on each click; on Cancel the earlier path and flag stay as
            // they were.
            OpenFileDialog choose_file_dialog = new OpenFileDialog();

            if (choose_file_dialog.ShowDialog() == DialogResult.OK)
            {
                m_FilePathTextBox.Text = choose_file_dialog.FileName;
                m_ChooseFileFlag = true;
            }
        }

        private void QueryVersionButton_Click(object sender, EventArgs e)
        {
            // All four buttons are disabled so no second port operation can start while this one
            // holds the port.
            m_QuerySNButton.Enabled = false;
            m_QueryVersionButton.Enabled = false;
            m_QueryErrorButton.Enabled = false;
            m_UpdateButton.Enabled = false;

            m_MotorTypeTextBox.Text = "";
            m_SoftVersionTextBox.Text = "";
            m_HardwareVersionTextBox.Text = "";

            try
            {
                m_Communication.OpenSerialPort();
                m_Communication.QueryVersionInfo();                               
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:" + ex.Message, "Error");
            }
            
            // Close runs after the catch, so the port is released whether or not the query threw,
            // and the getters are read in both cases.
            m_Communication.CloseSerialPort();

            m_SoftVersionTextBox.Text = m_Communication.GetAppVersion();
            m_MotorTypeTextBox.Text = m_Communication.GetMotorType();
            m_HardwareVersionTextBox.Text = m_Communication.GetHWVersion();

            // Pumps messages for about 100 ms so the refilled boxes repaint before the buttons
            // come back.
            Delay(100);

            m_QuerySNButton.Enabled = true;
            m_QueryVersionButton.Enabled = true;
            m_QueryErrorButton.Enabled = true;
            m_UpdateButton.Enabled = true;
        }

        /// <summary>
        /// Same open, query, close, read sequence as the version query, but only the SN box is
        /// filled.
        /// </summary>
        private void QuerySNButton_Click(object sender, EventArgs e)
        {
            m_QuerySNButton.Enabled = false;
            m_QueryVersionButton.Enabled = false;
            m_QueryErrorButton.Enabled = false;
            m_UpdateButton.Enabled = false;

            m_SNTextBox.Text = "";

            try
            {
                m_Communication.OpenSerialPort();
                m_Communication.QuerySNInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:" + ex.Message, "Error");
            }

            m_Communication.CloseSerialPort();

            m_SNTextBox.Text = m_Communication.GetSNInfo();
         
            Delay(100);

            m_QuerySNButton.Enabled = true;
            m_QueryVersionButton.Enabled = true;
            m_QueryErrorButton.Enabled = true;
            m_UpdateButton.Enabled = true;
        }

        /// <summary>
        /// Same sequence for the fault code; the offset it uses is set on Communication separately,
        /// whenever the offset box changes.
        /// </summary>
        private void QueryErrorButton_Click(object sender, EventArgs e)
        {
            m_QuerySNButton.Enabled = false;
            m_QueryVersionButton.Enabled = false;
            m_QueryErrorButton.Enabled = false;
            m_UpdateButton.Enabled = false;

            m_ErrorCodeTextBox.Text = "";

            try
            {
                m_Communication.OpenSerialPort();
                m_Communication.QueryErrorInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:" + ex.Message, "Error");
            }

            m_Communication.CloseSerialPort();

            m_ErrorCodeTextBox.Text = m_Communication.GetErrorInfo();

            Delay(100);

            m_QuerySNButton.Enabled = true;
            m_QueryVersionButton.Enabled = true;
            m_QueryErrorButton.Enabled = true;
            m_UpdateButton.Enabled = true;
        }

        /// <summary>
        /// The transfer does not start here. A true result from StartUpdate leaves the port open
        /// and the buttons disabled, and the file is sent only when ReadyForDownloadFileEvent fires.
        /// </summary>
        private void UpdateButton_Click(object sender, EventArgs e)
        {
             m_FeedbackInfoTextBox.Text = "";

            m_QuerySNButton.Enabled = false;
            m_QueryVersionButton.Enabled = false;
            m_QueryErrorButton.Enabled = false;

            // Without a chosen file only the three query buttons are re-enabled, as the update
            // button has not been disabled yet.
            if (m_ChooseFileFlag == false)
            {
                MessageBox.Show("Error:请选择固件！");
                m_QuerySNButton.Enabled = true;
                m_QueryVersionButton.Enabled = true;
                m_QueryErrorButton.Enabled = true;
                return;
            }
                      
            m_MotorTypeTextBox.Text = "";
            m_SoftVersionTextBox.Text = "";
            m_HardwareVersionTextBox.Text = "";

            m_SNTextBox.Text = "";
            m_ErrorCodeTextBox.Text = "";

            m_QueryVersionButton.Enabled = false;
            m_UpdateInfoLabel.Visible = true;
            m_UpdateInfoLabel.Text = "连接中...";
            m_UpdateButton.Text = "连接中...";
            m_UpdateButton.Enabled = false;

            bool isable = false;

            try
            {
                // OpenSerialPort and StartUpdate share one try, so a failure in either closes the
                // port, shows the exception and restores the idle button state.
                m_Communication.OpenSerialPort();
                isable = m_Communication.StartUpdate();               
            }
            catch (Exception ex)
            {
                m_Communication.CloseSerialPort();
                MessageBox.Show("Error:" + ex.Message, "Error");
                m_UpdateButton.Text = "升级";
                m_UpdateInfoLabel.Visible = true;
                m_UpdateInfoLabel.Text = "连接失败！";
                m_QuerySNButton.Enabled = true;
                m_QueryVersionButton.Enabled = true;
                m_QueryErrorButton.Enabled = true;
                m_UpdateButton.Enabled = true;
                return;
            }

            // A false result takes the same restore path plus a checklist message; a true result
            // leaves the port open and every button disabled until UploadFileResult runs.
            if (isable == false)
            {
                m_Communication.CloseSerialPort();
                m_UpdateButton.Text = "升级";
                m_UpdateInfoLabel.Visible = true;
                m_UpdateInfoLabel.Text = "连接失败！";
                m_QuerySNButton.Enabled = true;
                m_QueryVersionButton.Enabled = true;
                m_QueryErrorButton.Enabled = true;
                m_UpdateButton.Enabled = true;
                MessageBox.Show("升级失败:\n1.电调需要重新上电;\n2.检查串口线是否正常;\n3.检查串口地线是否连接正常", "Error");
            }
        }

       
        #region 接口数据交换

        private delegate void SafeCallDelegate(string text);

        private delegate void RefreshFeedbackInfoProgress(string nowValue);
        /// <summary>
        /// The feedback text arrives as sender; Invoke appends it on the UI thread and blocks the
        /// raising thread until the append finishes.
        /// </summary>
        private void RefreshFeedbackInfoEvent(Object sender, EventArgs e)
        {
            string value = Convert.ToString(sender);
            RefreshFeedbackInfoProgress progress = new RefreshFeedbackInfoProgress(RefreshFeedbackInfo);
            this.Invoke(progress, new object[] { value });
        }
        private void RefreshFeedbackInfo(string content)
        {
            m_FeedbackInfoTextBox.AppendText(content);
        }

        private delegate void StartDownloadProgress(bool flag);      
        private void StartDownloadEvent(Object sender, EventArgs e)
        {
            bool value = Convert.ToBoolean(sender);
            StartDownloadProgress progress = new StartDownloadProgress(StartDownLoadFile);
            this.Invoke(progress, new object[] { value });
        }
        private void StartDownLoadFile(bool flag)
        {
            m_UpdateButton.Text = "下载中";
            m_UpdateInfoLabel.Text = "下载中...";

            // Path and port come from the controls at this moment, with the baud rate fixed at
            // 115200.
            m_Ymodem = new Ymodem.Ymodem();
            m_Ymodem.Path = m_FilePathTextBox.Text;
            m_Ymodem.PortName = m_SerialPortComboBox.SelectedItem.ToString();
            m_Ymodem.BaudRate = 115200;
            // Both events are subscribed before the thread starts, so no progress or result report
            // is raised without a handler.
            m_Ymodem.NowDownloadProgressEvent += (NowDownloadProgressEvent);
            m_Ymodem.DownloadResultEvent += (DownloadFinishEvent);

            m_DownloadThread = new Thread(m_Ymodem.YmodemUploadFile);
            m_DownloadThread.Start();
        }

        private delegate void NowDownloadProgress(int nowValue);
        private void NowDownloadProgressEvent(Object sender, EventArgs e)
        {
            // The count is applied to ProgressBar.Value, which keeps its default 0 to 100 range
            // here, so a value outside it throws in UploadFileProgress.
            int value = Convert.ToInt32(sender);

            NowDownloadProgress progress = new NowDownloadProgress(UploadFileProgress);
            this.Invoke(progress, new object[] { value });
        }

        private void UploadFileProgress(int count)
        {
            m_DownloadProgressBar.Value = count;
        }

        private delegate void DownloadFinish(bool finish);      
        private void DownloadFinishEvent(Object sender, EventArgs e)
        {
            // A direct unbox: sender must be a boxed bool, otherwise InvalidCastException is
            // thrown on the raising thread.
            bool value = (bool)sender;
            DownloadFinish progress = new DownloadFinish(UploadFileResult);

            this.Invoke(progress, new object[] { value });        
        }
        private void UploadFileResult(bool result)
        {
            // Both branches reset the button text, re-enable all four buttons and the port box,
            // and return the bar to 0; only success forces the label visible.
            if (result == true)
            {
                m_UpdateInfoLabel.Visible = true;
                m_UpdateInfoLabel.Text = "下载成功!";
                RefreshFeedbackInfo("下载成功!");

                m_UpdateButton.Text = "升级";
                m_QuerySNButton.Enabled = true;
                m_QueryVersionButton.Enabled = true;
                m_QueryErrorButton.Enabled = true;
                m_UpdateButton.Enabled = true;
                m_SerialPortComboBox.Enabled = true;

                m_DownloadProgressBar.Value = 0;
            }
            else
            {
                m_UpdateButton.Text = "升级";
                m_UpdateInfoLabel.Text = "下载失败！";
                RefreshFeedbackInfo("下载失败!");

                m_QuerySNButton.Enabled = true;
                m_QueryVersionButton.Enabled = true;
                m_QueryErrorButton.Enabled = true;
                m_UpdateButton.Enabled = true;
                m_SerialPortComboBox.Enabled = true;

                m_DownloadProgressBar.Value = 0;
            }

            // The version, SN and fault boxes are emptied after either result, so values read
            // before the update are not shown afterwards.
            m_MotorTypeTextBox.Text = "";
            m_SoftVersionTextBox.Text = "";
            m_HardwareVersionTextBox.Text = "";

            m_SNTextBox.Text = "";
            m_ErrorCodeTextBox.Text = "";

            m_QueryVersionButton.Enabled = true;
        }

        #endregion

        #region 故障查询偏移
        private void ErrorOffsetTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // byte.Parse accepts 0 to 255: "12" sets offset 12, while "" (as the box is being
                // cleared) or "300" throws, shows a message and keeps the previous offset.
                byte new_error_offset = byte.Parse(m_ErrorOffsetTextBox.Text);
                m_Communication.SetCheckErrorOffset(new_error_offset);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
           
        }
        #endregion


        /// <summary>
        /// Loops on Application.DoEvents until Environment.TickCount has moved milliSecond ms past
        /// the start, so Delay(100) keeps the UI responsive for about 100 ms while busy-waiting.
        /// </summary>
        public static void Delay(int milliSecond)
        {
            int start = Environment.TickCount;
            while (Math.Abs(Environment.TickCount - start) < milliSecond)
            {
                Application.DoEvents();
            }
        }
        
    }
}
