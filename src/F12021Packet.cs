/*
 * Listens for F1 2021 UDP telemetry on port 20777 and decodes two packet kinds: motion (packetId
 * 0) and car status (packetId 7). Each datagram's header is decoded first, and its packetFormat
 * and packetId decide whether the same byte array goes to a full packet decoder. From motion
 * packets only the player car's four wheelSlip floats are kept, and from status packets only the
 * traction control and ABS bytes at playerCarIndex. These values live in three public fields of
 * F12021Packet, which GetF12021 overwrites as packets arrive and prints on every pass of its
 * endless loop.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SaiChe
{
    #region 2021数据结构

    /// <summary>
    /// One car's 60-byte motion record, of which there are 22 back to back after the header.
    /// </summary>
    struct F12021CarMotionData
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
        /// Six floats at offsets 0 to 20, six uint16 direction values at 24 to 34, then six floats
        /// at 36 to 56. The last float ends at startIndex + 59, so data must hold 60 bytes from
        /// startIndex.
        /// </summary>
        public static F12021CarMotionData FromByteArray(byte[] data, int startIndex)
        {
            F12021CarMotionData instance = new F12021CarMotionData()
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
    /// The header, 22 car records, then wheel arrays for the player's car only. Only the first five
    /// arrays are filled by FromByteArray, so the local velocity, angular and front wheel fields
    /// keep their default of 0.
    /// </summary>
    struct F12021PacketMotionData
        {
        public F12021PacketHeader header;
        /*
                        PacketHeader 体头,该数据包的开始   24 bytes
        */

        private F12021CarMotionData[] m_carMotionData;

        /*
                首部之后的数据基于22辆车的数组。其中包含各辆车的以下数据:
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
        /// Car 21 starts at 24 + 21*60 = 1284 and ends at 1343, so the wheel arrays begin at 1344,
        /// each 16 bytes in RL, RR, FL, FR order. The last wheelSlip float is read at 1420, so data
        /// needs at least 1424 bytes.
        /// </summary>
        public static F12021PacketMotionData FromByteArray(byte[] data)
        {
            F12021PacketMotionData instance = new F12021PacketMotionData()
            {
                header = F12021PacketHeader.FromByteArray(data),
                m_carMotionData = new F12021CarMotionData[22],
                m_suspensionPosition = new[] { BitConverter.ToSingle(data, 1344), BitConverter.ToSingle(data, 1348), BitConverter.ToSingle(data, 1352), BitConverter.ToSingle(data, 1356) },
                m_suspensionVelocity = new[] { BitConverter.ToSingle(data, 1360), BitConverter.ToSingle(data, 1364), BitConverter.ToSingle(data, 1368), BitConverter.ToSingle(data, 1372) },
                m_suspensionAcceleration = new[] { BitConverter.ToSingle(data, 1376), BitConverter.ToSingle(data, 1380), BitConverter.ToSingle(data, 1384), BitConverter.ToSingle(data, 1388) },
                m_wheelSpeed = new[] { BitConverter.ToSingle(data, 1392), BitConverter.ToSingle(data, 1396), BitConverter.ToSingle(data, 1400), BitConverter.ToSingle(data, 1404) },
                wheelSlip = new[] { BitConverter.ToSingle(data, 1408), BitConverter.ToSingle(data, 1412), BitConverter.ToSingle(data, 1416), BitConverter.ToSingle(data, 1420) },
            };
            // Car i starts at 24 + i*60, right after the 24-byte header; car 0 is at 24 and car 1
            // at 84.
            for (int i = 0; i < 22; i++)
            {
                instance.m_carMotionData[i] = F12021CarMotionData.FromByteArray(data, 24 + (i * 60));
            }
            return instance;
        }
    }

    struct F12021PacketCarStatusData
    {
        public F12021PacketHeader header;

        public F12021CarStatusData[] carStatusData;

        /// <summary>
        /// Car 21's two bytes are read at 1011 and 1012, so data needs at least 1013 bytes.
        /// </summary>
        public static F12021PacketCarStatusData FromByteArray(byte[] data)
        {
            F12021PacketCarStatusData instance = new F12021PacketCarStatusData()
            {
                header = F12021PacketHeader.FromByteArray(data),
                carStatusData = new F12021CarStatusData[22],
            };
            // Starts after the 24-byte header with a 47-byte stride: car i at 24 + i*47, so car 21
            // is read from offset 1011.
            for (int i = 0; i < 22; i++)
            {
                instance.carStatusData[i] = F12021CarStatusData.FromByteArray(data, 24 + (i * 47));
            }
            return instance;
        }
    }

    /// <summary>
    /// The header fields that are read: packetFormat (uint16) at byte 0, packetId at byte 5 and
    /// playerCarIndex at byte 22. A packet shorter than 23 bytes throws.
    /// </summary>
    struct F12021PacketHeader
    {
        public ushort packetFormat;

        public byte packetId;

        public byte playerCarIndex;

        public static F12021PacketHeader FromByteArray(byte[] data)
        {
            F12021PacketHeader instance = new F12021PacketHeader()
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
    struct F12021CarStatusData
    {
        public byte tractionControl;

        public byte antiLockBrakes;

        public static F12021CarStatusData FromByteArray(byte[] data, int startIndex)
        {
            F12021CarStatusData instance = new F12021CarStatusData()
            {
                tractionControl = data[startIndex],
                antiLockBrakes = data[startIndex + 1]
            };
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// The three public fields are the only state shared between packets. Each motion or status
    /// packet replaces part of it, and the print line reads all of it.
    /// </summary>
    class F12021Packet
    {
        public byte TC = 0;
        public byte ABS = 0;

        /// <summary>
        /// Starting with four zeros lets the print line index wheelSlip[0] to [3] before any motion
        /// packet arrives. After that it holds the array built by the last decoded motion packet.
        /// </summary>
        public float[] wheelSlip = new float[4];
        /// <summary>
        /// Never returns, so it occupies the calling thread for as long as the program runs.
        /// </summary>
        public void GetF12021()
        {
            UdpClient udpClient = new UdpClient(20777);
            // Any with port 0 accepts a sender of any address; Receive overwrites this with the
            // actual sender on each call.
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                // Receive is only called when bytes are waiting, so the loop never blocks on the
                // socket and still prints while no traffic comes in.
                if (udpClient.Available > 0)
                {
                    byte[] receive_byte_array = udpClient.Receive(ref remote);
                    F12021PacketHeader pH = F12021PacketHeader.FromByteArray(receive_byte_array);
                    // The format is checked before packetId, so a datagram of another year is
                    // reported and dropped. A 2021 packet whose id is neither 0 nor 7 falls
                    // through every branch and leaves the fields unchanged.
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
                        // playerCarIndex from the header selects one of the 22 decoded records;
                        // for example, an index of 3 copies the bytes at 24 + 3*47 = 165 and 166.
                        TC = pCarStatus.carStatusData[pH.playerCarIndex].tractionControl;
                        ABS = pCarStatus.carStatusData[pH.playerCarIndex].antiLockBrakes;
                    }
                }
                else
                {
                    // With no data waiting the loop pauses 50 ms, so the idle console output
                    // repeats about twenty times a second.
                    Thread.Sleep(50);
                }
                // Runs after every pass, whether or not a packet was read, so it shows the latest
                // TC, ABS and wheelSlip values even when they are unchanged.
                string str = string.Format("TC是{0},ABS是{1},", TC, ABS) + $"车轮偏转率是{wheelSlip[0]},{wheelSlip[1]},{wheelSlip[2]},{wheelSlip[3]}";
                Console.WriteLine(str);
            }
        }
    }
}
