using System;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static SaiChe.Tests.PacketTests;

namespace SaiChe.Tests
{
    public class TelemetryTests
    {
        /// <summary>
        /// A motion packet (id 0) whose four wheelSlip floats, starting at slipIndex, are 0.25,
        /// 0.5, 0.75 and 1.
        /// </summary>
        static byte[] MotionPacket(int length, ushort format, int slipIndex)
        {
            byte[] data = Packet(length, format, 0, 0);
            for (int wheel = 0; wheel < 4; wheel++)
            {
                BitConverter.GetBytes(0.25f * (wheel + 1)).CopyTo(data, slipIndex + wheel * 4);
            }
            return data;
        }

        [Fact]
        public void F12019PacketsGiveHeaderPlayerStatusAndWheelSlip()
        {
            F12019PacketCarStatusData status = F12019PacketCarStatusData.FromByteArray(CarStatusPacket(2019, 19, 23, 20, 56));
            F12019PacketMotionData motion = F12019PacketMotionData.FromByteArray(MotionPacket(1343, 2019, 1287));

            Assert.Equal(2019, status.header.packetFormat);
            Assert.Equal(7, status.header.packetId);
            Assert.Equal(19, status.header.playerCarIndex);
            Assert.Equal(20, status.carStatusData.Length);
            Assert.Equal(29, status.carStatusData[19].tractionControl);
            Assert.Equal(59, status.carStatusData[19].antiLockBrakes);
            Assert.Equal(0, motion.header.packetId);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, motion.wheelSlip);
        }

        /// <summary>
        /// Sends packet to the reader's port every 100 ms until done holds, for five seconds at most.
        /// </summary>
        static void SendUntil(UdpClient sender, byte[] packet, Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++)
            {
                sender.Send(packet, packet.Length, "127.0.0.1", 20777);
                Thread.Sleep(100);
            }
            Assert.True(done());
        }

        /// <summary>
        /// The only test that starts a reader: the port can be bound once in a process.
        /// </summary>
        [Fact]
        public void F12020ReaderKeepsThePlayersValuesFromValidPackets()
        {
            F12020Packet reader = new F12020Packet();
            new Thread(reader.GetF12020) { IsBackground = true }.Start();

            using (UdpClient sender = new UdpClient())
            {
                SendUntil(sender, CarStatusPacket(2020, 2), () => reader.TC == 12 && reader.ABS == 42);

                // Another year's packet, one too short to decode and a player index past the 22
                // cars change nothing; the motion packet sent after them shows they were read.
                byte[] tooShort = new byte[100];
                Array.Copy(CarStatusPacket(2020, 2), tooShort, tooShort.Length);
                foreach (byte[] packet in new[] { CarStatusPacket(2019, 5), tooShort, CarStatusPacket(2020, 22) })
                {
                    sender.Send(packet, packet.Length, "127.0.0.1", 20777);
                }
                SendUntil(sender, MotionPacket(1424, 2020, 1408), () => reader.wheelSlip[3] == 1f);

                Assert.Equal(12, reader.TC);
                Assert.Equal(42, reader.ABS);
                Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, reader.wheelSlip);
            }
        }
    }
}
