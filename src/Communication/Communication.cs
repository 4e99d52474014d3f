/*
 * Drives a serial link to a motor controller: it builds 16-byte checksummed query frames, sends
 * them with retries, and runs a background reader thread that either parses binary reply packets
 * or, during an upgrade, scans received text for bootloader markers. Call InitSerialPort and
 * SetSerialPortName first, then OpenSerialPort, which opens the port and starts the reader.
 * Queries and the reader share m_TaskFlag and the result fields: a query clears the flag, and the
 * reader sets it when it parses a reply. StartUpdate walks the UpgradeState machine while the
 * reader advances it from markers, and the reader raises ReadyForDownloadFileEvent after the "CC"
 * marker once StartUpdate has returned.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESC_Config;
using Xmodem;
using Ymodem;

namespace Communication
{
    enum BoardState
    {
        BOARD_UNINITIALIZED,
        BOOTLOADER_WAIT_FOR_ERASE_FLASH,
        BOOTLOADER_WAIT_FOR_START_APP,
        BOOTLOADER_NOT_FOUND_APP,
        BOOTLOADER_ERASE_FLASH,
        BOOTLOADER_ERASE_FLASH_SUCCESS,
        BOOTLOADER_ERASE_FLASH_ERROR,
        BOOTLOADER_WAIT_FOR_UPDATE_FILE,
        BOOTLOADER_UPDATE_FLASH_ERROR,
        BOOTLOADER_UPDATE_FILE_ERROR,
        BOOTLOADER_UPDATE_SUCCESS
    }
    /// <summary>
    /// Upgrade progress shared by two threads: StartUpdate sets the early states and polls, while
    /// the reader thread sets the erase and file-wait states from text markers; access it only
    /// through ReadUpgradeState and SetUpgradeState.
    /// </summary>
    enum UpgradeState
    {
        UPGRADE_UNINITIALIZED,
        UPGRADE_START,
        UPGRADE_JUMP_TO_BOOTLOADER,
        UPGRADE_WAIT_FOR_ERASE_FLASH,
        UPGRADE_ERASEING_FLASH,
        UPGRADE_ERASE_FLASH_SUCCESS,
        UPGRADE_ERASE_FLASH_FAIL,
        UPGRADE_WAIT_FOR_UPDATE_FILE
    }

    /// <summary>
    /// With no padding the frame is 16 bytes: two head bytes, a length byte, six 16-bit fields (12
    /// bytes, the value put in len) and a check byte; the ushorts are laid out in the machine's
    /// byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataPacket
    {
        public byte head1;
        public byte head2;
        public byte len;

        public ushort ctrlMode;
        public ushort ppm;
        public ushort ledRed;
        public ushort ledGreen;
        public ushort resv1;
        public ushort resv2;

        public byte checkSum;
    }

    public struct PACKET_STATE_STR
    {
        public bool packetValid;
        public int length;
        public int error;
    }

    internal class Communication
    {

        public event EventHandler UpgradeInfoEvent;
        public event EventHandler ReadyForDownloadFileEvent;

        private SerialPort m_SerialPort = new SerialPort();
        private Thread m_SerialThread;
        private ESC_Config.ESC_Config m_ESCConfig;

        /// <summary>
        /// Bytes received but not yet consumed; the reader thread trims it, and OpenSerialPort
        /// clears it before starting a new reader.
        /// </summary>
        private List<Byte> m_RecvDataList = new List<Byte>();

        /// <summary>
        /// Command word for the fault query; 0x05 is what SetCheckErrorOffset(0) would produce.
        /// </summary>
        private ushort m_CheckErrorOffset = 0x05;

        /// <summary>
        /// These two flags route the next 16-byte payload: one to the serial-number string, the
        /// other to the fault string; the serial-number flag is checked first if both are set.
        /// </summary>
        private bool m_FlagCheckSN = false;
        private bool m_FlagCheckError = false;
        /// <summary>
        /// Cleared by each query and set by the reader whenever an 8- or 16-byte payload is parsed;
        /// the getters return empty text while it is false.
        /// </summary>
        private bool m_TaskFlag = false;
        /// <summary>
        /// While true, the reader treats input as text markers instead of binary packets, and after
        /// closing the port it waits for this to drop.
        /// </summary>
        private bool m_FlagUpgrade = false;

        /// <summary>
        /// Raw codes from the 8-byte version reply, turned into text by the getters.
        /// </summary>
        private short m_AppVersion;
        private short m_MotorType;
        private short m_HWID;
        private string m_SNStr;
        private string m_ErrorStr;

        DataPacket m_SendPacketData = new DataPacket();

        /// <summary>
        /// Keeps the reader loop running; clearing it ends the thread, which then closes the port
        /// itself.
        /// </summary>
        private bool m_OpenFlag = false;
        /// <summary>
        /// Guards only m_UpgradeState.
        /// </summary>
        private object m_FlagLock = new object();
        private UpgradeState m_UpgradeState;

        //串口初始化
        public void InitSerialPort()
        {
            // Only the baud rate is set; other port settings keep their SerialPort defaults. A
            // fresh lookup table is built on every call.
            m_SerialPort.BaudRate = 115200;
            m_ESCConfig = new ESC_Config.ESC_Config();
            m_ESCConfig.InitData();
        }

        //设置串口编号
        public void SetSerialPortName(string port_name)
        {
            m_SerialPort.PortName = port_name;
        }
        //打开串口
        public void OpenSerialPort()
        {
            // Reopening: clearing m_OpenFlag lets the old reader leave its loop and close the
            // port; the 200 ms pause gives it time, and the port is closed here if it is still
            // open.
            if (m_OpenFlag || m_SerialPort.IsOpen)
            {
                m_OpenFlag = false;
                Delay(200);
                if (m_SerialPort.IsOpen)
                {
                    m_SerialPort.Close();
                }
            }
            // Reset before the new thread starts so it begins in packet mode with an empty buffer.
            m_OpenFlag = true;
            m_FlagUpgrade = false;
            SetUpgradeState(UpgradeState.UPGRADE_UNINITIALIZED);
            m_RecvDataList.Clear();
            m_SerialPort.Open();
            m_SerialThread = new Thread(SerialPort_DataReceived);
            m_SerialThread.Start();

        }
        //关闭串口
        public void CloseSerialPort()
        {
            // Only signals the reader thread; that thread closes the port when it next checks its
            // loop condition, so the port may stay open briefly after this returns.
            m_OpenFlag = false;
        }


        //查询版本信息
        public void QueryVersionInfo()
        {
            // Reset so the fields hold no values from an earlier reply.
            m_AppVersion = 0;
            m_MotorType = 0;
            m_HWID = 0;

            m_SendPacketData.head1 = 0xAA;
            m_SendPacketData.head2 = 0x55;
            m_SendPacketData.len = 12;
            m_SendPacketData.ctrlMode = 1;
            m_SendPacketData.ppm = 9600;
            m_SendPacketData.ledGreen = 352;
            m_SendPacketData.ledRed = 0;
            m_SendPacketData.resv1 = 0;
            m_SendPacketData.resv2 = 0;

            // The summed copy leaves out the last byte, and the result is written into that last
            // position of the marshalled frame.
            byte[] send_data = StructureToByteArray(m_SendPacketData);
            byte[] check_data = new byte[send_data.Length - 1];
            Array.Copy(send_data, check_data, check_data.Length);

            send_data[send_data.Length - 1] = CalcCheckSum(check_data);

            m_TaskFlag = false;
            int index = 0;

            // Up to five sends 100 ms apart; the loop stops once the reader sets m_TaskFlag, so an
            // unanswered query takes about 500 ms.
            while (index++ < 5)
            {
                m_SerialPort.Write(send_data, 0, send_data.Length);
                Delay(100);
                if (m_TaskFlag)
                {
                    break;
                }
            }
        }
        //获取软件版本号
        public string GetAppVersion()
        {
            if (!m_TaskFlag)
                return "";
            // High byte is the major and low byte the minor number, padded to two digits: 0x0103
            // gives "V1.03  (0x103)".
            string app_info = string.Format("V{0:D}.{1:D2}", (m_AppVersion >> 8) & 0xFF, m_AppVersion & 0xFF);
            string version_hex = string.Format("  (0x{0:X2})", m_AppVersion);
            app_info += version_hex;
            return app_info;
        }
        //获取电机类型信息
        public string GetMotorType()
        {
            if (!m_TaskFlag)
                return "";
            string info;
            // Codes missing from the table show "Unknow" plus the raw code, e.g. 99 gives "Unknow
            // (99)".
            if (m_ESCConfig.m_MotorTypeList.ContainsKey(m_MotorType))
            {
                info = m_ESCConfig.m_MotorTypeList[m_MotorType];
            }
            else
            {
                info = "Unknow";

            }

            string type_code = string.Format("  ({0:D})", m_MotorType);
            info += type_code;

            return info;
        }
        //取得硬件版本信息
        public string GetHWVersion()
        {
            if (!m_TaskFlag)
                return "";
            string info;
            if (m_ESCConfig.m_HWIDList.ContainsKey(m_HWID))
            {
                info = m_ESCConfig.m_HWIDList[m_HWID];
            }
            else
            {
                info = "Unknow";
            }

            // Hex without padding: 0x201 is shown as "  (0x201)".
            string hex_ver = string.Format("  (0x{0:X})", m_HWID);
            info += hex_ver;

            return info;
        }

        //查询SN号
        public void QuerySNInfo()
        {
            m_SNStr = "";
            // Set before sending so the 16-byte reply is taken as the serial number;
            // ParseESCPacket clears it after one reply.
            m_FlagCheckSN = true;

            m_SendPacketData.head1 = 0xAA;
            m_SendPacketData.head2 = 0x55;
            m_SendPacketData.len = 12;
            m_SendPacketData.ctrlMode = 4;
            m_SendPacketData.ppm = 9600;
            m_SendPacketData.ledGreen = 0;
            m_SendPacketData.ledRed = 0;
            m_SendPacketData.resv1 = 0;
            m_SendPacketData.resv2 = 0;

            byte[] send_data = StructureToByteArray(m_SendPacketData);
            byte[] check_data = new byte[send_data.Length - 1];
            Array.Copy(send_data, check_data, check_data.Length);

            send_data[send_data.Length - 1] = CalcCheckSum(check_data);

            m_TaskFlag = false;
            int index = 0;

            while (index++ < 5)
            {
                m_SerialPort.Write(send_data, 0, send_data.Length);
                Delay(100);
                if (m_TaskFlag)
                {
                    break;
                }
            }
        }
        //返回SN号信息
        public string GetSNInfo()
        {
            if (!m_TaskFlag)
                return "";
            else
                return m_SNStr;
        }

        /// <summary>
        /// Puts the offset in the high byte and keeps 0x05 in the low byte: offset 3 gives 0x0305.
        /// Offsets above 0xFF lose their upper bits in the 16-bit shift, so 0x1FF gives 0xFF05. The
        /// value is used by the next QueryErrorInfo.
        /// </summary>
        public void SetCheckErrorOffset(UInt16 offset)
        {
            UInt16 error_offset = offset;
            error_offset <<= 8;
            error_offset += 0x05;

            m_CheckErrorOffset = error_offset;
        }
        //查询故障信息
        public void QueryErrorInfo()
        {
            m_ErrorStr = "";
            // This flag sends the next 16-byte reply to the fault-code formatter. The serial-number
            // flag, left set by an unanswered serial-number query, is cleared so it cannot take it.
            m_FlagCheckSN = false;
            m_FlagCheckError = true;

            m_SendPacketData.head1 = 0xAA;
            m_SendPacketData.head2 = 0x55;
            m_SendPacketData.len = 12;
            // The fault request carries the stored command word, and ppm is 0 here, unlike the
            // other two queries.
            m_SendPacketData.ctrlMode = m_CheckErrorOffset;
            m_SendPacketData.ppm = 0;
            m_SendPacketData.ledGreen = 0;
            m_SendPacketData.ledRed = 0;
            m_SendPacketData.resv1 = 0;
            m_SendPacketData.resv2 = 0;

            byte[] send_data = StructureToByteArray(m_SendPacketData);
            byte[] check_data = new byte[send_data.Length - 1];
            Array.Copy(send_data, check_data, check_data.Length);

            send_data[send_data.Length - 1] = CalcCheckSum(check_data);

            m_TaskFlag = false;
            int index = 0;

            while (index++ < 5)
            {
                m_SerialPort.Write(send_data, 0, send_data.Length);
                Delay(100);
                if (m_TaskFlag)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns eight four-digit hex words each followed by a space, or empty text while
        /// m_TaskFlag is false.
        /// </summary>
        public string GetErrorInfo()
        {
            if (!m_TaskFlag)
                return "";
            else
                return m_ErrorStr;
        }

        //查询当前升级状态
        public UpgradeState ReadUpgradeState()
        {
            // Locked because StartUpdate and the reader thread both read and write the state.
            Monitor.Enter(m_FlagLock);
            UpgradeState state = m_UpgradeState;
            Monitor.Exit(m_FlagLock);
            return state;
        }

        //设置Upgrade的状态
        public void SetUpgradeState(UpgradeState state)
        {
            Monitor.Enter(m_FlagLock);
            m_UpgradeState = state;
            Monitor.Exit(m_FlagLock);
        }

        //发送升级命令
        public bool StartUpdate()
        {
            bool upgrade_ret = false;

            UpdateUpgradeInfo("开始升级...");

            // Setting m_FlagUpgrade first switches the reader to text-marker mode; the 2 s pause
            // comes before the state machine starts.
            m_FlagUpgrade = true;
            SetUpgradeState(UpgradeState.UPGRADE_START);
            Delay(2000);
            int timeout_count = 0;
            bool exit_flag = false;

            // At most ten passes, each handling the current state once. Passes used by the early
            // states count, so after a successful erase about seven passes of 500 ms (roughly 3.5
            // s) remain for the "CC" marker.
            while (timeout_count++ < 10)
            {
                switch (ReadUpgradeState())
                {
                    case UpgradeState.UPGRADE_START:
                        SetUpgradeState(UpgradeState.UPGRADE_JUMP_TO_BOOTLOADER);
                        break;
                    case UpgradeState.UPGRADE_JUMP_TO_BOOTLOADER:
                        int jump_loader_count = 0;
                        bool jump_loader_success_flag = false;
                        UpdateUpgradeInfo("Jump to Bootloader...");
                        // Re-sends the jump frame every 500 ms, up to six times, while the state
                        // is unchanged; any state set by the reader counts as success.
                        while (jump_loader_count++ < 6)
                        {
                            if (ReadUpgradeState() == UpgradeState.UPGRADE_JUMP_TO_BOOTLOADER)
                            {
                                SetAppToBootloader();
                            }
                            Delay(500);
                            if (ReadUpgradeState() != UpgradeState.UPGRADE_JUMP_TO_BOOTLOADER)
                            {
                                jump_loader_success_flag = true;
                                break;
                            }
                        }
                        if (jump_loader_success_flag)
                        {
                            UpdateUpgradeInfo("Jump to Bootloader Success...");
                        }
                        else
                        {
                            UpdateUpgradeInfo("Jump to  Bootloader Failure(Unimportant)...");
                        }

                        // Moves on whatever the jump result, replacing any state the reader set
                        // meanwhile.
                        SetUpgradeState(UpgradeState.UPGRADE_WAIT_FOR_ERASE_FLASH);
                        break;
                    case UpgradeState.UPGRADE_WAIT_FOR_ERASE_FLASH:
                        UpdateUpgradeInfo("Start Erase Flash...");
                        bool new_protocol_flag = false;
                        int retry_index = 0;
                        // Up to ten sends 200 ms apart, alternating the two command forms and
                        // starting with the single-byte form, until the reader reports a new
                        // state.
                        while (retry_index++ < 10)
                        {
                            if (ReadUpgradeState() == UpgradeState.UPGRADE_WAIT_FOR_ERASE_FLASH)
                            {
                                SendUpgradeCmd(new_protocol_flag);
                                new_protocol_flag = !new_protocol_flag;
                            }
                            Delay(200);
                            if (ReadUpgradeState() != UpgradeState.UPGRADE_WAIT_FOR_ERASE_FLASH)
                            {
                                break;
                            }
                        }
                        UpdateUpgradeInfo("Processing Erase Flash...");
                        retry_index = 0;
                        bool finish_flag = false;
                        // Then polls every 500 ms, up to 15 times (about 7.5 s), for the reader's
                        // success or failure marker; ERASEING_FLASH keeps it polling.
                        while (retry_index++ < 15)
                        {
                          
                            if (ReadUpgradeState() == UpgradeState.UPGRADE_ERASE_FLASH_SUCCESS)
                            {
                                UpdateUpgradeInfo("Erase Flash Success...");
                                finish_flag = true;
                                break;
                            }
                            else if (ReadUpgradeState() == UpgradeState.UPGRADE_ERASE_FLASH_FAIL)
                            {
                                UpdateUpgradeInfo("Erase Flash Failure...");
                                finish_flag = true;
                                exit_flag = true;
                                upgrade_ret = false;
                                break;
                            }
                            Delay(500);
                        }
                        if (!finish_flag)
                        {
                            //擦除超时
                            UpdateUpgradeInfo("Erase Flash Timeout Failure...");
                            exit_flag = true;
                            upgrade_ret = false;
                        }
                        break;
                    // Reached on later passes; these only wait 500 ms for the reader to advance
                    // the state.
                    case UpgradeState.UPGRADE_ERASEING_FLASH:
                        Delay(500);
                        break;
                    case UpgradeState.UPGRADE_ERASE_FLASH_SUCCESS:
                        Delay(500);
                        break;
                    case UpgradeState.UPGRADE_ERASE_FLASH_FAIL:
                        upgrade_ret = false;
                        exit_flag = true;
                        break;
                    // Set by the reader on "CC"; the only path that returns true.
                    case UpgradeState.UPGRADE_WAIT_FOR_UPDATE_FILE:
                        UpdateUpgradeInfo("Downloading File...");
                        exit_flag = true;
                        upgrade_ret = true;
                        break;
                }
                if (exit_flag)
                {
                    break;
                }
            }

            // Running out of passes without an exit counts as failure.
            if (!exit_flag)
            {
                upgrade_ret = false;
            }

            // Cleared last: the reader, having seen "CC", waits on this flag before raising
            // ReadyForDownloadFileEvent.
            m_FlagUpgrade = false;

            return upgrade_ret;
        }


        //程序跳转到Bootloader
        private void SetAppToBootloader()
        {
            // Frame in the AA 55 layout with length 3 (3 + 3 + 1 = 7 bytes); the last byte is 0x03
            // + 0x20 + 0x20 = 0x43, the CalcCheckSum of bytes 3 to 5.
            byte[] send_data = new byte[7] { 0xAA, 0x55, 0x03, 0x03, 0x20, 0x20, 0x43 };
            m_SerialPort.Write(send_data, 0, 7);

        }

        //发送新旧协议的升级命令
        private void SendUpgradeCmd(bool new_protocol_flag)
        {
            if (new_protocol_flag)
            {
                // Five bytes in the 0xEE layout that CheckBootloaderDataPack reads: head, length
                // 2, two payload bytes and one check byte.
                byte[] send_data = new byte[5] { 0xEE, 0x02, 0x11, 0x04, 0x05 };
                m_SerialPort.Write(send_data, 0, 5);

            }
            else
            {
                // The other form is a single byte, written twice.
                byte[] send_data = new byte[1] { 0x45 };
                m_SerialPort.Write(send_data, 0, 1);
                m_SerialPort.Write(send_data, 0, 1);
            }
        }

        //升级信息提示 
        private void UpdateUpgradeInfo(string info)
        {
            // The text itself is passed as the event sender; handlers run synchronously on the
            // thread that called StartUpdate.
            info += "\r\n";
            UpgradeInfoEvent(info, new EventArgs());
        }

        //串口线程处理
        private void SerialPort_DataReceived()
        {
            // Reads only what is waiting, so the loop keeps cycling while no data arrives and sees
            // m_OpenFlag change promptly.
            while (m_OpenFlag && m_SerialPort.IsOpen)
            {
                // Caps growth in text mode, where the buffer is otherwise never trimmed.
                if (m_RecvDataList.Count > 1024)    //清除脏数据
                {
                    m_RecvDataList.Clear();
                }
                // Read only what is waiting: under Mono a read of 0 bytes blocks until data comes.
                byte[] recv_buffer = new byte[m_SerialPort.BytesToRead];
                if (recv_buffer.Length > 0)
                {
                    m_SerialPort.Read(recv_buffer, 0, recv_buffer.Length);
                }
                for (int i = 0; i < recv_buffer.Length; i++)
                {
                    m_RecvDataList.Add(recv_buffer[i]);
                }
                if (m_FlagUpgrade)
                {
                    // The whole accumulated buffer is searched each pass, so a marker seen earlier
                    // keeps matching; the else-if order sets priority, e.g. once "Erase Success"
                    // has arrived, an earlier "Start Flash" no longer applies.
                    string res_str = System.Text.Encoding.ASCII.GetString(m_RecvDataList.ToArray());
                    if (res_str.Contains("CC"))
                    {
                        // Stops this thread so the port is closed before ReadyForDownloadFileEvent
                        // is raised.
                        m_OpenFlag = false;
                        SetUpgradeState(UpgradeState.UPGRADE_WAIT_FOR_UPDATE_FILE);
                    }
                    else if (res_str.Contains("Erase Fail"))
                    {
                        SetUpgradeState(UpgradeState.UPGRADE_ERASE_FLASH_FAIL);
                    }
                    //Start Flash    Erase Success    begin Ymodem
                    else if (res_str.Contains("Erase Success"))
                    {
                        SetUpgradeState(UpgradeState.UPGRADE_ERASE_FLASH_SUCCESS);
                    }
                    else if (res_str.Contains("Start Flash"))
                    {
                        SetUpgradeState(UpgradeState.UPGRADE_ERASEING_FLASH);
                    }
                    else if (res_str.Contains("begin Ymodem"))
                    {
                        SetUpgradeState(UpgradeState.UPGRADE_WAIT_FOR_ERASE_FLASH);
                    }
                }
                //查看电调反馈过来的数据包
                else{
                    // next_index marks the end of the last parsed packet; bytes before it are
                    // dropped after the scan.
                    int next_index = 0;
                    byte[] recv_data = m_RecvDataList.ToArray();
                    int i = 0;
                    // Tries a packet at each offset; a valid one is consumed whole, otherwise the
                    // scan moves one byte. Example: 5 junk bytes, a 12-byte packet and 3 bytes of
                    // a following packet give next_index 17 and keep those 3 bytes for the next
                    // pass.
                    while (i < recv_data.Length)
                    {
                        int len = recv_data.Length - i;
                        byte[] test_data = new byte[len];
                        Array.Copy(recv_data, i, test_data, 0, len);
                        byte packLen = CheckESCDataPack(test_data);
                        if (packLen > 0)
                        {
                            byte[] parse_data = new byte[packLen];
                            Array.Copy(test_data, parse_data, parse_data.Length);
                            i += packLen;

                            ParseESCPacket(parse_data);
                            next_index = i;
                        }
                        else
                        {
                            i++;
                        }
                    }

                    // With no packet found, next_index is 0 and the whole buffer is kept, so a
                    // partial packet can complete on a later pass.
                    int res_len = recv_data.Length - next_index;
                    if (res_len > 0)
                    {
                        byte[] last_data = new byte[recv_data.Length - next_index];
                        Array.Copy(recv_data, next_index, last_data, 0, last_data.Length);
                        m_RecvDataList = last_data.ToList();
                    }
                    else
                    {
                        m_RecvDataList.Clear();
                    }

                    // A valid packet is at most 32 bytes, so more than 64 leftover bytes are
                    // discarded.
                    if (m_RecvDataList.Count > 64)    //清除脏数据
                    {
                        m_RecvDataList.Clear();
                    }
                }
            }

            // Reached when m_OpenFlag is cleared (by CloseSerialPort, OpenSerialPort or the "CC"
            // marker) or the port closes.
            if (m_SerialPort.IsOpen)
            {
                m_SerialPort.Close();
            }

            while (m_FlagUpgrade) ;

            // After StartUpdate finishes, readiness is reported only if it ended on the "CC"
            // marker; the state is reset first so the event fires once per upgrade.
            if (ReadUpgradeState() == UpgradeState.UPGRADE_WAIT_FOR_UPDATE_FILE)
            {
                SetUpgradeState(UpgradeState.UPGRADE_UNINITIALIZED);
                ReadyForDownloadFileEvent(true , new EventArgs());
            }
        }

        //检查ESC数据包
        private byte CheckESCDataPack(byte[] pack_data)
        {
            // Returns the full length if pack_data starts with a complete AA 55 packet whose
            // checksum matches, else 0. Length is 3 header bytes + payload length + 1 check byte:
            // payload 8 gives 12, payload 12 gives 16.
            const byte HEAD1 = 0xAA;
            const byte HEAD2 = 0x55;
            byte packLen = 0;

            // Fewer than three bytes cannot hold the length byte yet.
            if (pack_data.Length < 3)
                return packLen;

            if (pack_data[0] != HEAD1 || pack_data[1] != HEAD2)
                return packLen;

            byte ctrl_len = pack_data[2];
            int total_len = 0;

            total_len += 3; // heads + length
            total_len += ctrl_len;
            total_len += 1; // check_sum

            // A packet longer than 32 bytes is rejected.
            if (total_len > pack_data.Length || total_len > 32)
                return packLen;

            byte check_sum = pack_data[total_len - 1];
            byte[] check_data = new byte[total_len - 1];
            Array.Copy(pack_data, check_data, check_data.Length);
            byte calc_sum = CalcCheckSum(check_data);

            if (check_sum == calc_sum)
            {
                packLen = (byte)total_len;
                return packLen;
            }
            else
            {
                return packLen;
            }
        }
        /// <summary>
        /// Acts only on payloads of 8 or 16 bytes; other lengths are dropped without setting
        /// m_TaskFlag. An 8-byte payload yields version, motor type and hardware ID as
        /// little-endian words at offsets 0, 2 and 4; a 16-byte one goes to the serial number or
        /// fault text according to the flags.
        /// </summary>
        private void ParseESCPacket(byte[] pack_buffer)
        {
            byte cmdLen = pack_buffer[2];

            // One extra byte is allocated so that cmd_buffer[16] can be set to 0 for 16-byte
            // payloads. The serial number is taken from the payload bytes only.
            byte[] cmd_buffer = new byte[cmdLen + 1];
            Array.Copy(pack_buffer, 3, cmd_buffer, 0, cmdLen);
            if (cmdLen == 8)
            {
                m_AppVersion = BytesToInt16(cmd_buffer, 0);
                m_MotorType = BytesToInt16(cmd_buffer, 2);
                m_HWID = BytesToInt16(cmd_buffer, 4);
                m_TaskFlag = true;
            }
            else if (cmdLen == 16)
            {
                cmd_buffer[16] = 0;
                if (m_FlagCheckSN)
                {
                    // ASCII of all 16 payload bytes, upper-cased; clearing the flag means only one
                    // reply is taken.
                    m_SNStr = System.Text.Encoding.ASCII.GetString(cmd_buffer, 0, cmdLen);
                    m_SNStr = m_SNStr.ToUpper();
                    m_FlagCheckSN = false;
                }
                else if (m_FlagCheckError)
                {
                    m_ErrorStr = "";
                    // Eight little-endian words, each as four hex digits plus a space: bytes 0x34,
                    // 0x12 give "1234 ".
                    for (UInt32 i = 0; i < 16; i += 2)
                    {
                        ushort error_data = (ushort)(cmd_buffer[i] + (cmd_buffer[i + 1] << 8));
                        string error_str = error_data.ToString("X4");
                        m_ErrorStr += error_str;
                        m_ErrorStr += " ";
                    }
                    m_FlagCheckError = false;
                }
                m_TaskFlag = true;
            }
        }

        //检查Bootloader数据包
        private byte CheckBootloaderDataPack(byte[] pack_data)
        {
            // Same check as CheckESCDataPack for frames with one 0xEE head byte: length is 2 +
            // payload length + 1, so payload 2 gives 5 bytes.
            const byte HEAD1 = 0xEE;
            byte packLen = 0;

            if (pack_data.Length < 3)
                return packLen;

            if (pack_data[0] != HEAD1)
                return packLen;

            byte ctrl_len = pack_data[1];
            int total_len = 0;

            total_len += 2; // heads + length
            total_len += ctrl_len;
            total_len += 1; // check_sum

            if (total_len > pack_data.Length || total_len > 32)
                return packLen;

            byte check_sum = pack_data[total_len - 1];
            byte[] check_data = new byte[total_len - 1];
            Array.Copy(pack_data, check_data, check_data.Length);
            byte calc_sum = CalcCheckSum(check_data);

            if (check_sum == calc_sum)
            {
                packLen = (byte)total_len;
                return packLen;
            }
            else
            {
                return packLen;
            }
        }
        private void ParseBootloaderPacket(byte[] pack_buffer)
        {
            byte start_id = pack_buffer[3];
        }

        //字节转换
        private Int16 BytesToInt16(byte[] src, int offset)
        {
            // Little-endian: bytes 0x03, 0x01 give 0x0103; a high byte of 0x80 or more yields a
            // negative value.
            Int16 value = (Int16)((src[offset] & 0xFF) | ((src[offset + 1] & 0xFF) << 8));
            return value;
        }
        /// <summary>
        /// Same little-endian read as BytesToInt16, without sign.
        /// </summary>
        private UInt16 BytesToUInt16(byte[] src, int offset)
        {
            UInt16 value = (UInt16)((src[offset] & 0xFF) | ((src[offset + 1] & 0xFF) << 8));
            return value;
        }

        /// <summary>
        /// Copies a struct's marshalled layout into a new array through a temporary unmanaged
        /// block; for DataPacket, Pack = 1 makes it 16 bytes.
        /// </summary>
        private byte[] StructureToByteArray(object obj)
        {
            int len = Marshal.SizeOf(obj);
            byte[] arr = new byte[len];
            IntPtr ptr = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(obj, ptr, true);
            Marshal.Copy(ptr, arr, 0, len);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Busy-waits for at least the given time, calling Application.DoEvents so a caller on the
        /// UI thread keeps processing window messages.
        /// </summary>
        public static void Delay(int milliSecond)
        {
            int start = Environment.TickCount;
            while (Math.Abs(Environment.TickCount - start) < milliSecond)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Sums bytes from index 3 onward, skipping the header and length. The byte overflows
        /// modulo 256 by design.
        /// </summary>
        private byte CalcCheckSum(byte[] pack_buffer)
        {
            // Callers pass the frame without its last byte, so the check byte is never summed;
            // 0xF0 + 0x20 wraps to 0x10.
            byte sum = 0;
            for (int i = 3; i < pack_buffer.Length; i++)
            {
                sum += pack_buffer[i];
            }
            return sum;
        }
    }
}
