/*
 * Virtual controller: a stand-in for the ESC, for a machine with no controller. It sits on one
 * end of a pseudo-terminal pair (stubs/start.sh) and answers what the program sends, computed
 * from its settings: application frames, the jump to its bootloader, the erase command and a
 * YMODEM receive that stores the firmware file.
 * Settings: --port --version --motor --hwid --sn --faults (codes, eight a page) --erase ok|fail
 * --store (where the firmware is written) --nak-block (a block number refused once).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace VirtualEsc
{
    class Program
    {
        const byte SOH = 0x01;
        const byte STX = 0x02;
        const byte EOT = 0x04;
        const byte ACK = 0x06;
        const byte NAK = 0x15;

        static SerialPort m_Port;
        static Dictionary<string, string> m_Settings = new Dictionary<string, string>
        {
            { "port", "/tmp/virtual-esc/esc" }, { "version", "0x0412" }, { "motor", "128" },
            { "hwid", "0x201" }, { "sn", "esc-0123456789ab" }, { "erase", "ok" },
            { "faults", "0x11,0x22,0x33,0x44,0x55,0x66,0x77,0x88,0x1234,0xfc55" },
            { "store", "/tmp/virtual-esc/firmware.bin" }, { "nak-block", "-1" }
        };

        static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                m_Settings[args[i].TrimStart('-')] = args[i + 1];
            }
            m_Port = new SerialPort(m_Settings["port"], 115200);
            m_Port.ReadTimeout = 500;
            m_Port.Open();
            Console.WriteLine("Virtual controller on " + m_Port.PortName);
            while (true)
            {
                RunApplication();
                RunBootloader();
            }
        }

        static int Number(string text)
        {
            return Convert.ToInt32(text, text.StartsWith("0x") ? 16 : 10);
        }

        /// <summary>
        /// Answers frames AA 55 len payload checksum (the payload's byte sum) until the jump command.
        /// </summary>
        static void RunApplication()
        {
            List<byte> buffer = new List<byte>();
            while (true)
            {
                int value = Read();
                if (value < 0)
                {
                    continue;
                }
                buffer.Add((byte)value);
                while (buffer.Count > 0 && (buffer[0] != 0xAA || (buffer.Count > 1 && buffer[1] != 0x55)))
                {
                    buffer.RemoveAt(0);
                }
                if (buffer.Count < 3 || buffer.Count < buffer[2] + 4)
                {
                    continue;
                }
                byte[] payload = buffer.GetRange(3, buffer[2]).ToArray();
                bool valid = Sum(payload) == buffer[buffer.Count - 1];
                buffer.Clear();
                if (!valid)
                {
                    continue;
                }
                if (payload.SequenceEqual(new byte[] { 0x03, 0x20, 0x20 }))
                {
                    return;
                }
                if (payload.Length == 12)
                {
                    Answer(payload[0] | payload[1] << 8);
                }
            }
        }

        static void Answer(int ctrl_mode)
        {
            List<byte> reply = new List<byte>();
            if (ctrl_mode == 1)
            {
                foreach (string name in new[] { "version", "motor", "hwid" })
                {
                    int value = Number(m_Settings[name]);
                    reply.AddRange(new[] { (byte)value, (byte)(value >> 8) });
                }
                reply.AddRange(new byte[2]);
            }
            else if (ctrl_mode == 4)
            {
                reply.AddRange(Encoding.ASCII.GetBytes(m_Settings["sn"].PadRight(16).Substring(0, 16)));
            }
            else if ((ctrl_mode & 0xFF) == 5)
            {
                // The high byte is the page; codes past the end of the list are 0.
                int[] faults = m_Settings["faults"].Split(',').Select(Number).ToArray();
                for (int i = (ctrl_mode >> 8) * 8; i < (ctrl_mode >> 8) * 8 + 8; i++)
                {
                    int code = i < faults.Length ? faults[i] : 0;
                    reply.AddRange(new[] { (byte)code, (byte)(code >> 8) });
                }
            }
            else
            {
                return;
            }
            byte[] frame = new byte[] { 0xAA, 0x55, (byte)reply.Count }.Concat(reply).Concat(new[] { Sum(reply) }).ToArray();
            m_Port.Write(frame, 0, frame.Length);
        }

        static void RunBootloader()
        {
            m_Port.Write("begin Ymodem\r\n");
            // The erase command is EE 02 11 04 05, or the old single 0x45.
            List<byte> recent = new List<byte>();
            while (!recent.EndsWith(0x45) && !recent.EndsWith(0xEE, 0x02, 0x11, 0x04, 0x05))
            {
                int value = Read();
                if (value >= 0)
                {
                    recent.Add((byte)value);
                }
            }
            m_Port.Write("Start Flash\r\n");
            System.Threading.Thread.Sleep(300);
            m_Port.DiscardInBuffer();
            if (m_Settings["erase"] == "fail")
            {
                m_Port.Write("Erase Fail\r\n");
                return;
            }
            m_Port.Write("Erase Success\r\n");
            ReceiveFile();
        }

        /// <summary>
        /// YMODEM receiver, CRC mode. Asks with 'C' for each block 0; gives up after 30 s of silence.
        /// </summary>
        static void ReceiveFile()
        {
            List<byte> file = new List<byte>();
            int size = 0;
            int expected = 0;
            int silence = 0;
            bool eot_seen = false;
            bool nak_done = false;
            while (silence < 60)
            {
                int head = Read();
                if (head < 0)
                {
                    silence++;
                    Send(expected <= 1 ? (byte)'C' : NAK);
                    continue;
                }
                silence = 0;
                if (head == EOT)
                {
                    // The first EOT is refused once, as receivers commonly do; the second ends the file.
                    Send(eot_seen ? ACK : NAK);
                    if (eot_seen)
                    {
                        Send((byte)'C');
                        expected = 0;
                    }
                    eot_seen = true;
                    continue;
                }
                if (head != SOH && head != STX)
                {
                    continue;
                }
                int length = head == SOH ? 128 : 1024;
                byte[] block = new byte[length + 4];
                int count = 0;
                int value = 0;
                while (count < block.Length && (value = Read()) >= 0)
                {
                    block[count++] = (byte)value;
                }
                byte[] data = block.Skip(2).Take(length).ToArray();
                int crc = block[length + 2] << 8 | block[length + 3];
                bool good = count == block.Length && block[0] + block[1] == 0xFF && block[0] == (byte)expected && Crc(data) == crc;
                if (good && block[0] == Number(m_Settings["nak-block"]) && !nak_done)
                {
                    // Told to refuse this block once, as if it came damaged.
                    nak_done = true;
                    good = false;
                }
                if (!good)
                {
                    m_Port.DiscardInBuffer();
                    Send(NAK);
                    continue;
                }
                if (expected == 0 && data[0] == 0)
                {
                    // The empty block 0 closes the batch; the file is stored before it is acknowledged.
                    File.WriteAllBytes(m_Settings["store"], file.Take(size).ToArray());
                    Send(ACK);
                    return;
                }
                Send(ACK);
                if (expected > 0)
                {
                    file.AddRange(data);
                    expected++;
                }
                else
                {
                    string[] fields = Encoding.ASCII.GetString(data).Split('\0');
                    size = int.Parse(fields[1].Split(' ')[0]);
                    expected = 1;
                    Send((byte)'C');
                }
            }
        }

        static int Read()
        {
            try
            {
                return m_Port.ReadByte();
            }
            catch (TimeoutException)
            {
                return -1;
            }
        }

        static void Send(byte value)
        {
            m_Port.Write(new[] { value }, 0, 1);
        }

        static byte Sum(IEnumerable<byte> bytes)
        {
            byte sum = 0;
            foreach (byte value in bytes)
            {
                sum += value;
            }
            return sum;
        }

        /// <summary>
        /// CRC-16 of XMODEM/YMODEM (polynomial 0x1021, start 0), by the byte-wise shift form.
        /// </summary>
        static int Crc(byte[] bytes)
        {
            int crc = 0;
            foreach (byte value in bytes)
            {
                crc = ((crc >> 8) | (crc << 8)) & 0xFFFF;
                crc ^= value;
                crc ^= (crc & 0xFF) >> 4;
                crc = (crc ^ (crc << 12)) & 0xFFFF;
                crc ^= (crc & 0xFF) << 5;
            }
            return crc;
        }
    }

    static class ListExtensions
    {
        public static bool EndsWith(this List<byte> list, params byte[] tail)
        {
            return list.Count >= tail.Length && list.Skip(list.Count - tail.Length).SequenceEqual(tail);
        }
    }
}
