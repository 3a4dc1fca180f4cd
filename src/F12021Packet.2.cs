using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SaiChe
{
    /// <summary>
    /// Holds the latest TC, ABS and wheel slip read from the telemetry stream; fields are written
    /// by the receive loop and read from other threads without locking.
    /// </summary>
    class F12021Packet
    {
        public byte TC = 0;
        public byte ABS = 0;

        public float[] wheelSlip = new float[4];
        public void GetF12021()
        {
            // Binds the fixed UDP telemetry port; a second instance, or a second call while this
            // client is open, fails to bind. The client is never closed, since the loop below
            // never exits.
            UdpClient udpClient = new UdpClient(20777);
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                // Polls instead of blocking in Receive, so an idle socket costs one 50 ms sleep
                // per pass rather than a hang.
                if (udpClient.Available > 0)
                {
                    byte[] receive_byte_array = udpClient.Receive(ref remote);
                    F12021PacketHeader pH = F12021PacketHeader.FromByteArray(receive_byte_array);
                    // Only the 2021 packet format is decoded; any other year is logged and
                    // dropped, so TC and ABS keep their last values.
                    if (pH.packetFormat != 2021)
                    {
                        Console.WriteLine(string.Format("Packet format {0} not supported. For now only F1 2021 is supported.", pH.packetFormat));
                    }
                    else if (pH.packetId == 0)//Motion包，需要车轮偏转Wheel Slip率
                    {
                        F12021PacketMotionData pMotion = F12021PacketMotionData.FromByteArray(receive_byte_array);
                        wheelSlip = pMotion.wheelSlip;
                    }
                    else if (pH.packetId == 7)//CarStatus包，需要TC\ABS信息
                    {
                        F12021PacketCarStatusData pCarStatus = F12021PacketCarStatusData.FromByteArray(receive_byte_array);
                        // Car status holds one entry per car; the header's player index picks the
                        // local car.
                        TC = pCarStatus.carStatusData[pH.playerCarIndex].tractionControl;
                        ABS = pCarStatus.carStatusData[pH.playerCarIndex].antiLockBrakes;
                    }
                }
                else
                {
                    Thread.Sleep(50);
                }
                // Logged every pass, including idle ones, so this prints about twenty lines a
                // second with no traffic.
                string str = string.Format("TC是{0},ABS是{1},", TC, ABS) + $"车轮偏转率是{wheelSlip[0]},{wheelSlip[1]},{wheelSlip[2]},{wheelSlip[3]}";
                Console.WriteLine(str);
            }
        }
    }
}
