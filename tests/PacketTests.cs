using System;
using Xunit;

namespace SaiChe.Tests
{
    public class PacketTests
    {
        /// <summary>
        /// A zeroed packet of the given length with the header's format, id and player index set.
        /// </summary>
        public static byte[] Packet(int length, ushort format, byte id, byte playerCarIndex)
        {
            byte[] data = new byte[length];
            BitConverter.GetBytes(format).CopyTo(data, 0);
            data[5] = id;
            data[22] = playerCarIndex;
            return data;
        }

        /// <summary>
        /// A car-status packet (id 7) in which car i has TC 10 + i and ABS 40 + i; the defaults
        /// are the 2020 layout.
        /// </summary>
        public static byte[] CarStatusPacket(ushort format, byte playerCarIndex, int headerLength = 24, int cars = 22, int stride = 60)
        {
            byte[] data = Packet(headerLength + cars * stride, format, 7, playerCarIndex);
            for (int i = 0; i < cars; i++)
            {
                data[headerLength + i * stride] = (byte)(10 + i);
                data[headerLength + 1 + i * stride] = (byte)(40 + i);
            }
            return data;
        }

        [Fact]
        public void F12021CarStatusPacketGivesHeaderAndPlayerTcAndAbs()
        {
            F12021PacketCarStatusData packet = F12021PacketCarStatusData.FromByteArray(CarStatusPacket(2021, 21, 24, 22, 47));

            Assert.Equal(2021, packet.header.packetFormat);
            Assert.Equal(7, packet.header.packetId);
            Assert.Equal(21, packet.header.playerCarIndex);
            Assert.Equal(31, packet.carStatusData[packet.header.playerCarIndex].tractionControl);
            Assert.Equal(61, packet.carStatusData[packet.header.playerCarIndex].antiLockBrakes);
        }
    }
}
