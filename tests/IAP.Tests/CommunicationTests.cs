/*
 * Drives Communication against the virtual controller over a socat pseudo-terminal pair set up by
 * Bench. Each query runs between opening and closing the port, and its parsed texts are read
 * afterwards. The expected strings follow from the settings passed to the controller, which packs
 * them into its reply frames. One test starts no controller and checks that unanswered queries
 * leave empty texts; another answers from the far end of the pair itself, writing one reply in two
 * pieces.
 */
using System.IO.Ports;
using System.Threading;
using Xunit;

// Communication waits by pumping window messages, so the tests share one display, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IAP.Tests
{
    public class CommunicationTests
    {
        /// <summary>
        /// The software version, hardware and motor type texts from a controller with these settings.
        /// </summary>
        static string[] QueryVersion(params string[] esc_args)
        {
            // The texts are taken before the using block ends, because disposing the bench kills
            // the controller and socat and deletes their folder.
            using (Bench bench = new Bench(esc_args))
            {
                Communication.Communication communication = bench.Connect();
                communication.OpenSerialPort();
                communication.QueryVersionInfo();
                communication.CloseSerialPort();
                return new[] { communication.GetAppVersion(), communication.GetHWVersion(), communication.GetMotorType() };
            }
        }

        [Fact]
        public void VersionQueryNamesKnownAndUnknownTypes()
        {
            // The controller sends the version, motor and hardware id as little-endian pairs. The
            // expected texts show version 0x0412 as V4.18 and 0x0105 as V1.05, the motor in
            // decimal and the hardware id in hex, and codes 99 and 0x999 are named Unknow.
            Assert.Equal(new[] { "V4.18  (0x412)", "SE14200  (0x500)", "T18_75KV  (133)" },
                QueryVersion("--version", "0x0412", "--motor", "133", "--hwid", "0x500"));
            Assert.Equal(new[] { "V1.05  (0x105)", "Unknow  (0x999)", "Unknow  (99)" },
                QueryVersion("--version", "0x0105", "--motor", "99", "--hwid", "0x999"));
        }

        [Fact]
        public void QueriesInARowGiveTheSerialNumberAndEightFaultCodesOfThePage()
        {
            using (Bench bench = new Bench("--sn", "ab12cd34ef56gh78", "--faults", "1,2,3,4,5,6,7,8,0x9abc,0xdef0"))
            {
                Communication.Communication communication = bench.Connect();
                communication.OpenSerialPort();
                communication.QueryVersionInfo();
                communication.CloseSerialPort();
                communication.OpenSerialPort();
                communication.QuerySNInfo();
                communication.CloseSerialPort();
                Assert.Equal("AB12CD34EF56GH78", communication.GetSNInfo());

                // Offset 1 asks for the second page, which holds codes 8 to 15 of the ten-code
                // list: 0x9abc, 0xdef0, and six places past the end that the controller fills with
                // 0.
                communication.SetCheckErrorOffset(1);
                communication.OpenSerialPort();
                communication.QueryErrorInfo();
                communication.CloseSerialPort();
                Assert.Equal("9ABC DEF0 0000 0000 0000 0000 0000 0000 ", communication.GetErrorInfo());

                // Each receive thread ends and frees the port, so none is left to read a later reply.
                Thread.Sleep(300);
                Assert.False(bench.AppPortHeldOpen());
            }
        }

        [Fact]
        public void QueriesWithoutAnswerGiveEmptyTexts()
        {
            // A null argument array starts socat only, so nothing answers on the far end.
            using (Bench bench = new Bench(null))
            {
                Communication.Communication communication = bench.Connect();
                communication.OpenSerialPort();
                communication.QueryVersionInfo();
                Assert.Equal("", communication.GetAppVersion());
                Assert.Equal("", communication.GetMotorType());
                Assert.Equal("", communication.GetHWVersion());
                communication.QuerySNInfo();
                Assert.Equal("", communication.GetSNInfo());
                communication.QueryErrorInfo();
                Assert.Equal("", communication.GetErrorInfo());
                communication.CloseSerialPort();
            }
        }

        [Fact]
        public void ReplySplitAfterTheBytesAA55FCIsParsed()
        {
            // Fault codes 0x55AA and 0x00FC put AA 55 FC inside the payload; the first write ends
            // before the reply does.
            byte[] reply = new byte[20];
            byte[] head = { 0xAA, 0x55, 16, 0xAA, 0x55, 0xFC, 0x00 };
            head.CopyTo(reply, 0);
            // The checksum is the payload's byte sum: 0xAA + 0x55 + 0xFC = 0x1FB, cut to 0xFB, and
            // the zero bytes add nothing.
            reply[19] = unchecked((byte)(0xAA + 0x55 + 0xFC));
            using (Bench bench = new Bench(null))
            using (SerialPort esc = new SerialPort(bench.EscPort, 115200))
            {
                esc.Open();
                Thread answer = new Thread(() =>
                {
                    // The query frame is 16 bytes: AA 55, a length of 12, twelve payload bytes and
                    // the checksum.
                    byte[] query = new byte[16];
                    for (int count = 0; count < query.Length; )
                    {
                        count += esc.Read(query, count, query.Length - count);
                    }
                    // The first piece is the header plus AA 55 FC 00 00, so it stops inside the
                    // payload just after a false frame start. The pause lets that piece be read
                    // before the rest is written.
                    esc.Write(reply, 0, 8);
                    Thread.Sleep(40);
                    esc.Write(reply, 8, reply.Length - 8);
                });
                answer.Start();

                Communication.Communication communication = bench.Connect();
                communication.OpenSerialPort();
                communication.QueryErrorInfo();
                communication.CloseSerialPort();
                answer.Join();
                Assert.Equal("55AA 00FC 0000 0000 0000 0000 0000 0000 ", communication.GetErrorInfo());
            }
        }
    }
}
