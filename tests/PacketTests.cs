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
        /// A car-status packet (id 7) in which car i has TC 10 + i and ABS 40 + i.
        /// </summary>
        public static byte[] CarStatusPacket(ushort format, byte playerCarIndex)
        {
            byte[] data = Packet(24 + 22 * 60, format, 7, playerCarIndex);
            for (int i = 0; i < 22; i++)
            {
                data[24 + i * 60] = (byte)(10 + i);
                data[25 + i * 60] = (byte)(40 + i);
            }
            return data;
        }

        [Fact]
        public void F12021CarStatusPacketGivesHeaderAndPlayerTcAndAbs()
        {
            F12021PacketCarStatusData packet = F12021PacketCarStatusData.FromByteArray(CarStatusPacket(2021, 3));

            Assert.Equal(2021, packet.header.packetFormat);
            Assert.Equal(7, packet.header.packetId);
            Assert.Equal(3, packet.header.playerCarIndex);
            Assert.Equal(13, packet.carStatusData[packet.header.playerCarIndex].tractionControl);
            Assert.Equal(43, packet.carStatusData[packet.header.playerCarIndex].antiLockBrakes);
        }
    }
}
