/*
 * Runs the whole upgrade against the virtual controller. Communication's handshake takes the
 * controller into its bootloader and through the erase, then Ymodem sends a generated file on the
 * same pseudo-terminal end. The controller's stored copy is then compared byte for byte with the
 * file. Other cases refuse one block, fail the erase, and give a path with no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace IAP.Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// The upgrade as mainForm joins it: the handshake, then, once the receive thread says the
        /// bootloader is ready, the transfer on the same port. Returns the transfer's result.
        /// </summary>
        static bool Upgrade(Bench bench, string path, List<int> progress)
        {
            Communication.Communication communication = bench.Connect();
            object ready = null;
            ManualResetEvent ready_event = new ManualResetEvent(false);
            communication.UpgradeInfoEvent += (sender, e) => { };
            communication.ReadyForDownloadFileEvent += (sender, e) => { ready = sender; ready_event.Set(); };
            communication.OpenSerialPort();
            Assert.True(communication.StartUpdate());
            Assert.True(ready_event.WaitOne(5000));
            // The ready event's sender must be a boxed true before the transfer starts.
            Assert.Equal(true, ready);

            Ymodem.Ymodem ymodem = new Ymodem.Ymodem();
            ymodem.Path = path;
            ymodem.PortName = bench.AppPort;
            ymodem.BaudRate = 115200;
            object result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            ymodem.NowDownloadProgressEvent += (sender, e) => progress.Add((int)sender);
            ymodem.DownloadResultEvent += (sender, e) => { result = sender; done.Set(); };
            // The upload blocks until it ends, so it runs on its own thread, and the wait below
            // limits it to 60 seconds.
            new Thread(ymodem.YmodemUploadFile).Start();
            Assert.True(done.WaitOne(60000));
            return (bool)result;
        }

        static byte[] Firmware(string path)
        {
            // The file is 3372 bytes: three full 1024-byte blocks, then a fourth with 300 bytes
            // and 724 bytes of 0x1A padding. The controller trims the padding using the size sent
            // in block 0. The fixed seed gives the same bytes on every run.
            byte[] firmware = new byte[3 * 1024 + 300];
            new Random(7).NextBytes(firmware);
            File.WriteAllBytes(path, firmware);
            return firmware;
        }

        [Fact]
        public void UpgradeStoresTheFileOnTheController()
        {
            using (Bench bench = new Bench())
            {
                string path = bench.Store + ".source";
                byte[] firmware = Firmware(path);
                List<int> progress = new List<int>();
                Assert.True(Upgrade(bench, path, progress));
                // Progress after each block is (offset + count) * 100 / 3372, which gives 30, 60,
                // 91 and then 100.
                Assert.Equal(100, progress[progress.Count - 1]);
                Assert.Equal(firmware, File.ReadAllBytes(bench.Store));
            }
        }

        [Fact]
        public void RefusedBlockIsSentAgain()
        {
            // The controller refuses block 2 once, and the sender's resend must still leave an
            // identical file.
            using (Bench bench = new Bench("--nak-block", "2"))
            {
                string path = bench.Store + ".source";
                byte[] firmware = Firmware(path);
                Assert.True(Upgrade(bench, path, new List<int>()));
                Assert.Equal(firmware, File.ReadAllBytes(bench.Store));
            }
        }

        [Fact]
        public void FailedEraseEndsTheHandshake()
        {
            using (Bench bench = new Bench("--erase", "fail"))
            {
                Communication.Communication communication = bench.Connect();
                List<string> info = new List<string>();
                communication.UpgradeInfoEvent += (sender, e) => info.Add((string)sender);
                communication.OpenSerialPort();
                Assert.False(communication.StartUpdate());
                Assert.Contains("Erase Flash Failure...\r\n", info);
                communication.CloseSerialPort();
            }
        }

        [Fact]
        public void MissingFileGivesFalse()
        {
            Ymodem.Ymodem ymodem = new Ymodem.Ymodem();
            ymodem.Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Reading the file throws before the port is opened, so the result is false and the
            // event still fires, on this thread.
            ymodem.PortName = "/dev/null";
            ymodem.BaudRate = 115200;
            object result = null;
            ymodem.DownloadResultEvent += (sender, e) => result = sender;
            ymodem.YmodemUploadFile();
            Assert.Equal(false, result);
        }
    }
}
