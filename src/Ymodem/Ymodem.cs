using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Ymodem
{
    /// <summary>
    /// Sends one file to the bootloader with YMODEM (CRC mode, 1024-byte blocks) over its own
    /// serial connection, which is closed again at the end in every case.
    /// </summary>
    public class Ymodem
    {
        private const byte SOH = 0x01;
        private const byte STX = 0x02;
        private const byte EOT = 0x04;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte CAN = 0x18;
        private const byte CRC_MODE = 0x43;    // 'C'
        private const int DATA_SIZE = 1024;
        private const int MAX_RETRY = 10;
        private const int REPLY_TIMEOUT = 3000;

        public string Path { get; set; }
        public string PortName { get; set; }
        public int BaudRate { get; set; }

        /// <summary>
        /// The sender is the percent sent so far, 0 to 100.
        /// </summary>
        public event EventHandler NowDownloadProgressEvent;
        /// <summary>
        /// Raised once at the end; the sender is a boxed bool, true when the batch was acknowledged.
        /// </summary>
        public event EventHandler DownloadResultEvent;

        private SerialPort m_SerialPort;
        private Crc16Ccitt m_Crc = new Crc16Ccitt(InitialCrcValue.Zeros);

        public void YmodemUploadFile()
        {
            bool result = false;
            m_SerialPort = new SerialPort();
            try
            {
                byte[] file_data = File.ReadAllBytes(Path);
                m_SerialPort.PortName = PortName;
                m_SerialPort.BaudRate = BaudRate;
                m_SerialPort.ReadTimeout = 100;
                m_SerialPort.Open();
                result = SendFile(file_data);
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (m_SerialPort.IsOpen)
                {
                    m_SerialPort.Close();
                }
            }
            DownloadResultEvent?.Invoke(result, new EventArgs());
        }

        private bool SendFile(byte[] file_data)
        {
            // Block 0 carries the file's name and size, and is sent when the receiver asks with 'C'.
            byte[] header = new byte[128];
            byte[] name_and_size = Encoding.ASCII.GetBytes(System.IO.Path.GetFileName(Path) + "\0" + file_data.Length + "\0");
            Array.Copy(name_and_size, header, name_and_size.Length);
            if (WaitFor(CRC_MODE) != CRC_MODE || !SendBlock(SOH, 0, header) || WaitFor(CRC_MODE) != CRC_MODE)
            {
                return false;
            }

            NowDownloadProgressEvent?.Invoke(0, new EventArgs());
            byte block_number = 1;
            for (int offset = 0; offset < file_data.Length; offset += DATA_SIZE)
            {
                byte[] data = new byte[DATA_SIZE];
                int count = Math.Min(DATA_SIZE, file_data.Length - offset);
                Array.Copy(file_data, offset, data, 0, count);
                for (int i = count; i < DATA_SIZE; i++)
                {
                    data[i] = 0x1A;
                }
                if (!SendBlock(STX, block_number++, data))
                {
                    return false;
                }
                int percent = (int)((long)(offset + count) * 100 / file_data.Length);
                NowDownloadProgressEvent?.Invoke(percent, new EventArgs());
            }

            // EOT is sent again until the receiver acknowledges it.
            int reply = -1;
            for (int retry = 0; retry < MAX_RETRY && reply != ACK; retry++)
            {
                m_SerialPort.Write(new byte[] { EOT }, 0, 1);
                reply = WaitFor(ACK, NAK, CAN);
                if (reply == CAN)
                {
                    return false;
                }
            }

            // An empty block 0 ends the batch.
            return reply == ACK && WaitFor(CRC_MODE) == CRC_MODE && SendBlock(SOH, 0, new byte[128]);
        }

        /// <summary>
        /// Sends a block and waits for ACK; a NAK or no answer sends it again, a CAN ends at once.
        /// </summary>
        private bool SendBlock(byte head, byte block_number, byte[] data)
        {
            byte[] block = new byte[data.Length + 5];
            block[0] = head;
            block[1] = block_number;
            block[2] = (byte)~block_number;
            Array.Copy(data, 0, block, 3, data.Length);
            ushort crc = m_Crc.ComputeChecksum(data);
            block[block.Length - 2] = (byte)(crc >> 8);
            block[block.Length - 1] = (byte)(crc & 0xFF);

            for (int retry = 0; retry < MAX_RETRY; retry++)
            {
                m_SerialPort.Write(block, 0, block.Length);
                int reply = WaitFor(ACK, NAK, CAN);
                if (reply == ACK)
                {
                    return true;
                }
                if (reply == CAN)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first received byte that is one of the wanted ones, or -1 after the timeout.
        /// Other bytes are skipped.
        /// </summary>
        private int WaitFor(params byte[] wanted)
        {
            int start = Environment.TickCount;
            while (Math.Abs(Environment.TickCount - start) < REPLY_TIMEOUT)
            {
                try
                {
                    int value = m_SerialPort.ReadByte();
                    if (Array.IndexOf(wanted, (byte)value) >= 0)
                    {
                        return value;
                    }
                }
                catch (TimeoutException)
                {
                }
            }
            return -1;
        }
    }
}
