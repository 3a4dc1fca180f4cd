using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SaiChe
{
    #region 2019数据结构

    /// <summary>
    /// Per-car motion record as laid out in the packet: six floats, six ushorts, then six floats.
    /// That is 24 + 12 + 24 = 60 bytes, and the caller relies on this as its stride.
    /// </summary>
    struct F12019CarMotionData
    {
        public float m_worldPositionX; 

        public float m_worldPositionY;

        public float m_worldPositionZ;     

        public float m_worldVelocityX;

        public float m_worldVelocityY;

        public float m_worldVelocityZ;     

        public ushort m_worldForwardDirX;  

        public ushort m_worldForwardDirY;  

        public ushort m_worldForwardDirZ;  

        public ushort m_worldRightDirX;    

        public ushort m_worldRightDirY;    

        public ushort m_worldRightDirZ;    

        public float m_gForceLateral;

        public float m_gForceLongitudinal;

        public float m_gForceVertical;     

        public float m_yaw;

        public float m_pitch;

        public float m_roll;



        /// <summary>
        /// Reads one car's record starting at startIndex. Offsets 0–20 are floats, 24–34 are 2-byte
        /// ushorts and 36–56 are floats again, so the last byte read is startIndex + 59. Too few
        /// bytes throws an ArgumentException and nothing is returned.
        /// </summary>
        public static F12019CarMotionData FromByteArray(byte[] data, int startIndex)
        {
            // BitConverter uses the machine's byte order, so these values decode correctly only on
            // a little-endian host.
            F12019CarMotionData instance = new F12019CarMotionData()
            {
                m_worldPositionX = BitConverter.ToSingle(data, startIndex),
                m_worldPositionY = BitConverter.ToSingle(data, startIndex + 4),
                m_worldPositionZ = BitConverter.ToSingle(data, startIndex + 8),
                m_worldVelocityX = BitConverter.ToSingle(data, startIndex + 12),
                m_worldVelocityY = BitConverter.ToSingle(data, startIndex + 16),
                m_worldVelocityZ = BitConverter.ToSingle(data, startIndex + 20),
                m_worldForwardDirX = BitConverter.ToUInt16(data, startIndex + 24),
                m_worldForwardDirY = BitConverter.ToUInt16(data, startIndex + 26),
                m_worldForwardDirZ = BitConverter.ToUInt16(data, startIndex + 28),
                m_worldRightDirX = BitConverter.ToUInt16(data, startIndex + 30),
                m_worldRightDirY = BitConverter.ToUInt16(data, startIndex + 32),
                m_worldRightDirZ = BitConverter.ToUInt16(data, startIndex + 34),
                m_gForceLateral = BitConverter.ToSingle(data, startIndex + 36),
                m_gForceLongitudinal = BitConverter.ToSingle(data, startIndex + 40),
                m_gForceVertical = BitConverter.ToSingle(data, startIndex + 44),
                m_yaw = BitConverter.ToSingle(data, startIndex + 48),
                m_pitch = BitConverter.ToSingle(data, startIndex + 52),
                m_roll = BitConverter.ToSingle(data, startIndex + 56)
            };
            return instance;
        }
    }

    /// <summary>
    /// Motion packet: the header, 20 fixed-size car records, then four-wheel arrays for the
    /// player's car only. Of those arrays, only the first five are decoded here.
    /// </summary>
    struct F12019PacketMotionData
        {
        public F12019PacketHeader header;
        /*
                        PacketHeader 体头,该数据包的开始   23 bytes
        */

        private F12019CarMotionData[] m_carMotionData;

        /*
                首部之后的数据基于20辆车的数组。其中包含各辆车的以下数据:
                必要时，您可以使用playerCarIndex字段确定玩家车辆
        */

        /*
                데이터는 플레이어 차량의 내부 서스펜션 값을 갖고 있습니다.
                m_carMotionData에서 추가 데이터를 읽어 볼 수도 있습니다.
        */


        /*
                若要使用这些新字段，必须启用UDP遥感。

                类型:float[4]
                体积:16 bytes
                描述:[RL, RR, FL, FR] 左后轮  右后轮  左前轮  右前轮
        */
        public float[] m_suspensionPosition;

        /*
               type:float[4]
               体积:16 bytes
               描述:[RL, RR, FL, FR]
        */
        public float[] m_suspensionVelocity;

        /*
                type:float[4]
                体积:16 bytes
                描述: [RL, RR, FL, FR]
        */
        //描述:悬架加速度
        public float[] m_suspensionAcceleration;

        /*
                type:float[4]
                体积:16 bytes
                描述: 秒速 @ RL, RR, FL, FR
        */
        public float[] m_wheelSpeed;

        /*
                卷滑
                type:float[4]
                体积:16 bytes
                描述: 卷滑 @ RL, RR, FL, FR
        */
        //卷轮滑移比
        public float[] wheelSlip; 

        /*
                它基于玩家车辆 (以米为单位):
                类型:float
                体积:4 bytes
                描述:玩家本位坐标
        */
        public float m_localVelocityX;

        /*
                类型:float
                体积:4 bytes
                描述:玩家本体坐标
        */
        public float m_localVelocityY;

        /*
                类型:float
                体积:4 bytes
                描述:玩家本体坐标
        */
        public float m_localVelocityZ;



        /*
                角速度
                类型:float
                体积:4 bytes
                描述:本体坐标系中的角速度
        */
        public float m_angularVelocityX;

        /*
                类型:float
                体积:4 bytes
                描述:本体坐标系中的角速度
        */
        public float m_angularVelocityY;

        /*
                类型:float
                体积:4 bytes
                描述:本体坐标系中的角速度
        */
        public float m_angularVelocityZ;



        /*
                类型:float
                体积:4 bytes
                描述:本体坐标中的角加速度
        */
        public float m_angularAccelerationX;

        /*
                类型:float
                体积:4 bytes
                描述:本体坐标中的角加速度
        */
        public float m_angularAccelerationY;

        /*
                类型:float
                体积:4 bytes
                描述:本体坐标中的角加速度
        */
        public float m_angularAccelerationZ;

        /*
                类型:float
                体积:4 bytes
                描述:前轮偏航角
        */
        public float m_frontWheelsAngle;

        /// <summary>
        /// Needs a buffer that reaches the last wheelSlip float at 1299, so at least 1303 bytes.
        /// Shorter input throws an ArgumentException from BitConverter, which the receive loop
        /// catches and skips.
        /// </summary>
        public static F12019PacketMotionData FromByteArray(byte[] data)
        {
            // Each wheel array holds four consecutive floats, 16 bytes, in RL, RR, FL, FR order.
            // For example, suspension position reads 1223, 1227, 1231, 1235, and velocity starts
            // right after, at 1239.
            F12019PacketMotionData instance = new F12019PacketMotionData()
            {
                header = F12019PacketHeader.FromByteArray(data),
                m_carMotionData = new F12019CarMotionData[20],
                m_suspensionPosition = new[] { BitConverter.ToSingle(data, 1223), BitConverter.ToSingle(data, 1227), BitConverter.ToSingle(data, 1231), BitConverter.ToSingle(data, 1235) },
                m_suspensionVelocity = new[] { BitConverter.ToSingle(data, 1239), BitConverter.ToSingle(data, 1243), BitConverter.ToSingle(data, 1247), BitConverter.ToSingle(data, 1251) },
                m_suspensionAcceleration = new[] { BitConverter.ToSingle(data, 1255), BitConverter.ToSingle(data, 1259), BitConverter.ToSingle(data, 1263), BitConverter.ToSingle(data, 1267) },
                m_wheelSpeed = new[] { BitConverter.ToSingle(data, 1271), BitConverter.ToSingle(data, 1275), BitConverter.ToSingle(data, 1279), BitConverter.ToSingle(data, 1283) },
                wheelSlip = new[] { BitConverter.ToSingle(data, 1287), BitConverter.ToSingle(data, 1291), BitConverter.ToSingle(data, 1295), BitConverter.ToSingle(data, 1299) }
            };
            // The car records start after the 23-byte header and are 60 bytes apart. Car i starts
            // at 23 + i*60, so car 19 starts at 1163 and ends at 1222.
            for (int i = 0; i < 20; i++)
            {
                instance.m_carMotionData[i] = F12019CarMotionData.FromByteArray(data, 23 + (i * 60));
            }
            return instance;
        }
    }

    /// <summary>
    /// Status packet: the header followed by 20 per-car status records.
    /// </summary>
    struct F12019PacketCarStatusData
    {
        public F12019PacketHeader header;

        public F12019CarStatusData[] carStatusData;

        public static F12019PacketCarStatusData FromByteArray(byte[] data)
        {
            F12019PacketCarStatusData instance = new F12019PacketCarStatusData()
            {
                header = F12019PacketHeader.FromByteArray(data),
                carStatusData = new F12019CarStatusData[20],
            };
            // Starts after the 23-byte header with a 56-byte stride, so car 19 is read from
            // offset 1087.
            for (int i = 0; i < 20; i++)
            {
                instance.carStatusData[i] = F12019CarStatusData.FromByteArray(data, 23 + (i * 56));
            }
            return instance;
        }
    }

    /// <summary>
    /// The header fields that are read: packetFormat (uint16) at byte 0, packetId at byte 5 and
    /// playerCarIndex at byte 22. A packet shorter than 23 bytes throws.
    /// </summary>
    struct F12019PacketHeader
    {
        public ushort packetFormat;

        public byte packetId;

        public byte playerCarIndex;

        public static F12019PacketHeader FromByteArray(byte[] data)
        {
            F12019PacketHeader instance = new F12019PacketHeader()
            {
                packetFormat = BitConverter.ToUInt16(data, 0),
                packetId = data[5],
                playerCarIndex = data[22]
            };
            return instance;
        }
    }

    /// <summary>
    /// One car's status record: traction control at startIndex and ABS at startIndex + 1.
    /// </summary>
    struct F12019CarStatusData
    {
        public byte tractionControl;

        public byte antiLockBrakes;

        public static F12019CarStatusData FromByteArray(byte[] data, int startIndex)
        {
            F12019CarStatusData instance = new F12019CarStatusData()
            {
                tractionControl = data[startIndex],
                antiLockBrakes = data[startIndex + 1]
            };
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Owns the UDP socket and the latest player values. TC, ABS and wheelSlip are overwritten
    /// whenever a matching packet arrives, and they keep their previous values between packets.
    /// </summary>
    class F12019Packet
    {
        /// <summary>
        /// Blocks the calling thread forever, so run it on its own thread. Binding 20777 fails with
        /// a SocketException if another socket already holds that port, and that exception is not
        /// caught here.
        /// </summary>
        public void GetF12019()
        {
                // Create a UDP client and bind it to port 20777
                UdpClient udpClient = new UdpClient(20777);
                // Any address with port 0 accepts datagrams from any sender. Receive overwrites it
                // with the actual sender on each call.
                IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Any, 0);

                // Polls instead of blocking in Receive. When no datagram is waiting it sleeps 50
                // ms, so an idle loop still prints about 20 lines per second.
                while (true)
                {
                    // Check if there is data available
                    if (udpClient.Available > 0)
                    {
                        // Receive the packet
                        byte[] receivedBytes = udpClient.Receive(ref iPEndPoint);
                        // Only ArgumentException (which includes ArgumentOutOfRangeException) and
                        // IndexOutOfRangeException are swallowed. Any other exception ends the
                        // loop.
                        try
                        {
                            // The header is decoded first because the format and id in it decide
                            // which packet layout applies. The remaining bytes are not read when
                            // the format differs.
                            F12019PacketHeader header = F12019PacketHeader.FromByteArray(receivedBytes);
                            //判断比赛年份
                            /*packetFormat 年  2019 2020*/

                            if (header.packetFormat != 2019)
                            {
                                // Packets from other seasons are reported and dropped, and the
                                // stored values stay unchanged.
                                Console.WriteLine($"Packet format {header.packetFormat} not supported. For now only F1 2019 is supported.");
                            }
                        //判断ID类型
                        /*F12019PacketMotionData     0
                         * F12019PacketCarStatusData 7
                         */

                        else
                            {
                                // Only ids 0 (motion) and 7 (status) are decoded. Every other id
                                // is ignored without any output.
                                if (header.packetId == 0)
                                {
                                    F12019PacketMotionData obj = F12019PacketMotionData.FromByteArray(receivedBytes);
                                    // Stores a reference to the newly decoded array rather than
                                    // copying values into the old one. Each motion packet
                                    // therefore replaces the array that gets printed.
                                    wheelSlip = obj.wheelSlip;
                                }
                                else if (header.packetId == 7)
                                {
                                    F12019PacketCarStatusData obj = F12019PacketCarStatusData.FromByteArray(receivedBytes);
                                    // playerCarIndex comes from the wire, so it is checked against
                                    // the 20 records before use. An out-of-range index leaves TC
                                    // and ABS untouched.
                                    if (header.playerCarIndex < obj.carStatusData.Length)
                                    {
                                        TC = obj.carStatusData[header.playerCarIndex].tractionControl;
                                        ABS = obj.carStatusData[header.playerCarIndex].antiLockBrakes;
                                    }
                                }
                            }
                        }
                        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
                        {
                            // Skip packets that are too short or malformed
                        }
                    }
                    else
                    {
                        // Wait some time for more data
                        Thread.Sleep(50);
                    }
                /* 实时输出
                 * 
                 */ 
                    string str = $"TC是{TC},ABS是{ABS}," + $"车轮偏转率是{wheelSlip[0]},{wheelSlip[1]},{wheelSlip[2]},{wheelSlip[3]}";
                    // Printed on every pass, including passes with no new data. Before the first
                    // packets arrive it shows 0 for TC and ABS and four zero slips.
                    Console.WriteLine(str);
            }
        }
        
        /// <summary>
        /// Both stay 0 until the first valid status packet sets them.
        /// </summary>
        public byte TC = 0;
        public byte ABS = 0;
        /// <summary>
        /// Four zeros by default, so the wheelSlip[0..3] reads in the loop never fail before the
        /// first motion packet.
        /// </summary>
        public float[] wheelSlip = new float[4];
    }

}
