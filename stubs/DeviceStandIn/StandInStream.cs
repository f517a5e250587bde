// Stand-in for the USB HID target device, not part of the program: the stream to it. Each 64-byte
// packet whose byte 63 is the XOR of bytes 0..62 has its payload (byte 1 = count, data from byte 2)
// appended to the device's file and is answered 0xBB; a bad one is dropped and answered 0x15.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using HidSharp;

namespace DeviceStandIn
{
    public class StandInStream : HidStream
    {
        private readonly StandInDevice device;
        private readonly Queue<byte[]> answers = new Queue<byte[]>();
        private bool closed = false;

        public override int ReadTimeout { get; set; } = 3000;
        public override int WriteTimeout { get; set; } = 3000;

        public StandInStream(StandInDevice device) : base(device)
        {
            this.device = device;
        }

        private static byte Xor(byte[] packet)
        {
            byte sum = 0;
            for (int i = 0; i < 63; i++)
            {
                sum ^= packet[i];
            }
            return sum;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] packet = new byte[64];
            Array.Copy(buffer, offset, packet, 0, Math.Min(count, 64));
            byte[] answer = new byte[64];
            answer[0] = 0x01;
            answer[1] = 1;
            answer[2] = 0x15;
            lock (answers)
            {
                if (closed)
                {
                    throw new ObjectDisposedException("Closed", (Exception)null);
                }
                if (packet[63] == Xor(packet))
                {
                    using (FileStream file = new FileStream(device.FilePath, FileMode.Append))
                    {
                        file.Write(packet, 2, packet[1]);
                    }
                    answer[2] = 0xBB;
                }
                answer[63] = Xor(answer);
                if (device.BadReports > 0)
                {
                    device.BadReports--;
                    byte[] bad = (byte[])answer.Clone();
                    bad[63] ^= 0xFF;
                    answers.Enqueue(bad);
                }
                answers.Enqueue(answer);
                Monitor.PulseAll(answers);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (answers)
            {
                while (!closed && answers.Count == 0)
                {
                    if (!Monitor.Wait(answers, ReadTimeout))
                    {
                        throw new TimeoutException();
                    }
                }
                if (closed)
                {
                    throw new ObjectDisposedException("Closed", (Exception)null);
                }
                byte[] answer = answers.Dequeue();
                count = Math.Min(count, answer.Length);
                Array.Copy(answer, 0, buffer, offset, count);
                return count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (answers)
            {
                closed = true;
                Monitor.PulseAll(answers);
            }
            base.Dispose(disposing);
        }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Feature reports are refused here with NotSupportedException, whereas HidSharp's real
        /// streams exchange them with the device.
        /// </summary>
        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
