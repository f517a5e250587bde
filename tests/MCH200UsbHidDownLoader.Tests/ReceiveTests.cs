/*
 * Checks Form1's receive ring, which is static, through its public RecvTop and RecvEnd indices,
 * PushOne, PopOne and ReadDataFromHid; each test starts from a reset ring.
 */
using System.Diagnostics;
using WindowsFormsApplication1;
using Xunit;

namespace MCH200UsbHidDownLoader.Tests
{
    public class ReceiveTests
    {
        private readonly Form1 form = new Form1();

        public ReceiveTests()
        {
            form.UsbRecvReset();
        }

        [Fact]
        public void RingWrapsAroundInOrder()
        {
            // Starting near the end tests wraparound: eight pushes from 1020 leave RecvEnd at 1020
            // + 8 - 1024 = 4.
            Form1.RecvTop = 1020;
            Form1.RecvEnd = 1020;
            for (byte i = 1; i <= 8; i++)
            {
                Form1.PushOne(i);
            }
            Assert.Equal(4, Form1.RecvEnd);
            for (byte i = 1; i <= 8; i++)
            {
                byte dat;
                Assert.True(form.PopOne(out dat));
                Assert.Equal(i, dat);
            }
            byte none;
            Assert.False(form.PopOne(out none));
        }

        [Fact]
        public void FullRingIsReset()
        {
            Form1.RecvTop = 100;
            Form1.RecvEnd = 100;
            // 1023 pushes from 100 leave RecvEnd at 99, one short of RecvTop; the next push must
            // empty the ring.
            for (int i = 0; i < 1023; i++)
            {
                Form1.PushOne(1);
            }
            Assert.Equal(99, Form1.RecvEnd);
            Form1.PushOne(2);
            Assert.Equal(0, Form1.RecvTop);
            byte dat;
            Assert.False(form.PopOne(out dat));
        }

        [Fact]
        public void ReadDataFromHidReturnsWhatArrived()
        {
            byte[] buff = new byte[4];
            Form1.PushOne(0xBB);
            Stopwatch sw = Stopwatch.StartNew();
            // With one byte queued, the call with 100000 must return 0 in under a second, while
            // the call with 4 and 20 must return that byte.
            Assert.Equal(0, form.ReadDataFromHid(buff, 0, 100000));
            Assert.True(sw.ElapsedMilliseconds < 1000);
            Assert.Equal(1, form.ReadDataFromHid(buff, 4, 20));
            Assert.Equal(0xBB, buff[0]);
        }
    }
}
