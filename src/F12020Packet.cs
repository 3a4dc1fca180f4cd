using System;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.IO.Ports;

namespace SaiChe
{
    #region 2020数据结构
    /// <summary>
    /// 60-byte car motion record: six floats, six ushorts, then six floats. The packet decoder
    /// steps through the cars 60 bytes at a time.
    /// </summary>
    struct F12020CarMotionData
    {
        /* type:float
value:4 bytes
description: x-coordinate
*/ 
        public float m_worldPositionX; 

        /* type:float
value:4 bytes
description: y-coordinate
*/
        public float m_worldPositionY;

        /* type:float
value:4 bytes
description：z-coordinate
*/
        public float m_worldPositionZ;     

        /* type:float
value:4 bytes
description：velocity in x-axis
*/
        public float m_worldVelocityX;

        /* type:float
value:4 bytes
description：velocity in y-axis
*/
        public float m_worldVelocityY;

        /* type:float
value:4 bytes
description: velocity in z-axis
*/
        public float m_worldVelocityZ;  

        /* type:uint16
value:2 bytes
description: World space forward X direction (normalised as 16 bit)
*/

        public ushort m_worldForwardDirX;  

        /* type:uint16
value:2 bytes
description: World space forward Y direction (normalised as 16 bit)
*/
        public ushort m_worldForwardDirY;  

        /* type:uint16
value:2 bytes
description: World space forward Z direction (normalised as 16 bit)
*/
        public ushort m_worldForwardDirZ;  

        /* type:uint16
value:2 bytes
description: World space right X direction (normalised as 16 bit)
*/
        public ushort m_worldRightDirX;    

        /* type:uint16
value:2 bytes
description: World space right Y direction (normalised as 16 bit)
*/
        public ushort m_worldRightDirY;    

        /* type:uint16
value:2 bytes
description: World space right Z direction (normalised as 16 bit)
*/
        public ushort m_worldRightDirZ;   
/*
type:float
value:4 bytes
description: Lateral G-Force component
*/
        public float m_gForceLateral;

        /*
type:float
value:4 bytes
description: Longitudinal G-Force component
*/
        public float m_gForceLongitudinal;

        /*
type:float
value:4 bytes
description: Vertical G-Force component
*/
        public float m_gForceVertical;

        /*
type:float
value:4 bytes
description: Yaw angle in radians
*/
        public float m_yaw;

        /*
type:float
value:4 bytes
description: Pitch angle in radians
*/
        public float m_pitch;

        /*
type:float
value:4 bytes
description: Roll angle in radians
*/
        public float m_roll;


        /* 
        
        从字节转换
        */
        public static F12020CarMotionData FromByteArray(byte[] data, int startIndex)
        {
            // The bytes read run from startIndex through startIndex + 59. A short buffer throws an
            // ArgumentException, and BitConverter uses the host's byte order.
            F12020CarMotionData instance = new F12020CarMotionData()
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
    /// Motion packet: a 24-byte header, 22 car records and the player-only wheel arrays. Only the
    /// suspension, wheel speed and wheelSlip arrays are filled in.
    /// </summary>
    struct F12020PacketMotionData
    {

        /* type:PacketHeader
value:24 bytes
description: Header
*/
        public F12020PacketHeader header;


        
        /// <summary>
        /// Private and never read after decoding, but still filled in for all 22 cars.
        /// </summary>
        private F12020CarMotionData[] m_carMotionData;


        
/*
One value for suspension position per wheel.
type:float [4]
value:16 bytes
Note: All wheel arrays have the following order: RL, RR, FL, FR
*/

        public float[] m_suspensionPosition;
//描述:悬架速度水平
/*One value for suspension velocity per wheel.
type:float [4]
value:16 bytes
Note: All wheel arrays have the following order: RL, RR, FL, FR
*/
        public float[] m_suspensionVelocity;

/*One value for suspension acceleration per wheel.
type:float [4]
value:16 bytes
Note: All wheel arrays have the following order: RL, RR, FL, FR
*/
//描述:悬架加速度
        public float[] m_suspensionAcceleration;
/* One  value for wheel speed per wheel.
type:float[4]
value:16 bytes
Note: All wheel arrays have the following order: RL, RR, FL, FR
*/
//描述:秒速 @ RL, RR, FL, FR
        public float[] m_wheelSpeed;
/* One  value for wheel Slip per wheel.
type:float[4]
value:16 bytes
Note: All wheel arrays have the following order: RL, RR, FL, FR
*/
//描述:卷滑 @ RL, RR, FL, FR
        public float[] wheelSlip; 
//type:float
//value:4 bytes
//描述:玩家本位坐标
//Velocity in local space
        public float m_localVelocityX;
//type:float
//value:4 bytes
//描述:玩家本位坐标
//Velocity in local space
        public float m_localVelocityY;
//type:float
//value:4 bytes
//描述:玩家本位坐标
//Velocity in local space
        public float m_localVelocityZ;
/* 
type:float
value:4 bytes
描述:本体坐标系中的角速度
Angular velocity x-component
*/
    public float m_angularVelocityX;
/* 
type:float
value:4 bytes
描述:本体坐标系中的角速度
Angular velocity y-component
*/
        public float m_angularVelocityY;
/* 
type:float
value:4 bytes
描述:本体坐标系中的角速度
Angular velocity z-component
*/
        public float m_angularVelocityZ;
/* 
type:float
value:4 bytes
描述:本体坐标中的角加速度
Angular acceleration x-component
*/
        public float m_angularAccelerationX;
/* 
type:float
value:4 bytes
描述:本体坐标中的角加速度
 Angular acceleration y-component
*/
        public float m_angularAccelerationY;
/* 
type:float
value:4 bytes
描述:本体坐标中的角加速度
Angular acceleration z-component
 */
        public float m_angularAccelerationZ;
/* 
type:float
value:4 bytes
描述:前轮偏航角
 Current front wheels angle in radians
 */
        public float m_frontWheelsAngle;


        /// <summary>
        /// The wheel block starts at 24 + 22*60 = 1344. The last wheelSlip float sits at 1420, so
        /// the packet must be at least 1424 bytes long or BitConverter throws.
        /// </summary>
        public static F12020PacketMotionData FromByteArray(byte[] data)
        {
            // The five arrays are back to back, 16 bytes each: position 1344, velocity 1360,
            // acceleration 1376, wheel speed 1392, slip 1408. Within each array the order is RL,
            // RR, FL, FR.
            F12020PacketMotionData instance = new F12020PacketMotionData()
            {
                header = F12020PacketHeader.FromByteArray(data),
                m_carMotionData = new F12020CarMotionData[22],
                m_suspensionPosition = new[] { BitConverter.ToSingle(data, 1344), BitConverter.ToSingle(data, 1348), BitConverter.ToSingle(data, 1352), BitConverter.ToSingle(data, 1356) },
                m_suspensionVelocity = new[] { BitConverter.ToSingle(data, 1360), BitConverter.ToSingle(data, 1364), BitConverter.ToSingle(data, 1368), BitConverter.ToSingle(data, 1372) },

                m_suspensionAcceleration = new[] { BitConverter.ToSingle(data, 1376), BitConverter.ToSingle(data, 1380), BitConverter.ToSingle(data, 1384), BitConverter.ToSingle(data, 1388) },
                m_wheelSpeed = new[] { BitConverter.ToSingle(data, 1392), BitConverter.ToSingle(data, 1396), BitConverter.ToSingle(data, 1400), BitConverter.ToSingle(data, 1404) },
                wheelSlip = new[] { BitConverter.ToSingle(data, 1408), BitConverter.ToSingle(data, 1412), BitConverter.ToSingle(data, 1416), BitConverter.ToSingle(data, 1420) }
            };
            // Car i starts at 24 + i*60, so car 0 is at 24 and car 21 at 1284, and car 21 ends
            // where the wheel block begins at 1344.
            for (int i = 0; i < 22; i++)
            {
                instance.m_carMotionData[i] = F12020CarMotionData.FromByteArray(data, 24 + (i * 60));
            }
            return instance;
        }
    }

    /// <summary>
    /// Status packet: the header plus one status record for each of the 22 cars.
    /// </summary>
    struct F12020PacketCarStatusData
    {
        /*type:PacketHeader
value:24 bytes
description: Header
*/
        public F12020PacketHeader header;


        
        public F12020CarStatusData[] carStatusData;
        public static F12020PacketCarStatusData FromByteArray(byte[] data)
        {
            F12020PacketCarStatusData instance = new F12020PacketCarStatusData()
            {
                header = F12020PacketHeader.FromByteArray(data),
                carStatusData = new F12020CarStatusData[22],


            };
            // Assumes the status records also begin at byte 24 and repeat every 60 bytes.
            for (int i = 0; i < 22; i++)
            {
                instance.carStatusData[i] = F12020CarStatusData.FromByteArray(data, 24 + (i * 60));
            }
            return instance;


        }
    }

    /// <summary>
    /// The header fields that are read: packetFormat (uint16) at byte 0, packetId at byte 5 and
    /// playerCarIndex at byte 22. A packet shorter than 23 bytes throws.
    /// </summary>
    struct F12020PacketHeader
    {
        public ushort packetFormat;

        public byte packetId;

        public byte playerCarIndex;

        public static F12020PacketHeader FromByteArray(byte[] data)
        {
            F12020PacketHeader instance = new F12020PacketHeader()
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
    struct F12020CarStatusData
    {
        public byte tractionControl;

        public byte antiLockBrakes;

        public static F12020CarStatusData FromByteArray(byte[] data, int startIndex)
        {
            F12020CarStatusData instance = new F12020CarStatusData()
            {
                tractionControl = data[startIndex],
                antiLockBrakes = data[startIndex + 1]
            };
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Receives UDP packets on 20777 and keeps the player's TC, ABS and wheel slip from the newest
    /// matching packets. Values persist until a newer packet replaces them.
    /// </summary>
    class F12020Packet
    {
        /// <summary>
        /// Never returns, so call it from a dedicated thread. Binding the port throws if it is
        /// already in use, because only the parse errors inside the loop are caught.
        /// </summary>
        public void GetF12020()
        {
                // Create a UDP client and bind it to port 20777
                UdpClient udpClient = new UdpClient(20777);
                // Matches any remote address and port. Receive replaces it with the sender of each
                // datagram.
                IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Any, 0);

                // Nonblocking poll. When the socket is empty it waits 50 ms and still prints the
                // current values.
                while (true)
                {
                    // Check if there is data available
                    if (udpClient.Available > 0)
                    {
                        // Receive the packet
                        byte[] receivedBytes = udpClient.Receive(ref iPEndPoint);
                        // A truncated or malformed datagram raises an ArgumentException or
                        // IndexOutOfRangeException. It is dropped, and the loop carries on with
                        // the next datagram.
                        try
                        {
                            // The header is read before anything else so that other seasons'
                            // packets are rejected before the 2020 offsets are applied to them.
                            F12020PacketHeader header = F12020PacketHeader.FromByteArray(receivedBytes);
                            //判断比赛年份
                            /*packetFormat 年  2019 2020*/

                            if (header.packetFormat != 2020)
                            {
                                // Unsupported formats are logged per packet and do not touch TC,
                                // ABS or wheelSlip.
                                Console.WriteLine($"Packet format {header.packetFormat} not supported. For now only F1 2020 is supported.");
                            }
                        //判断ID类型
                        /*F12020PacketMotionData     0
                         * F12020PacketCarStatusData 7
                         */

                        else
                            {
                                // Only motion (0) and status (7) update the state. Other ids fall
                                // through and change nothing.
                                if (header.packetId == 0)
                                {
                                    F12020PacketMotionData obj = F12020PacketMotionData.FromByteArray(receivedBytes);
                                    // Replaces the reference, so the printed array is always the
                                    // one from the latest motion packet.
                                    wheelSlip = obj.wheelSlip;
                                }
                                else if (header.packetId == 7)
                                {
                                    F12020PacketCarStatusData obj = F12020PacketCarStatusData.FromByteArray(receivedBytes);
                                    // The index comes from the packet, so it is bounds-checked
                                    // against 22. An index of 22 or more keeps the previous TC and
                                    // ABS.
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
                    // Runs on every loop pass, whether or not a packet was just decoded.
                    Console.WriteLine(str);
            }
        }
        
        /// <summary>
        /// 0 until the first status packet with a valid player index arrives.
        /// </summary>
        public byte TC = 0;
        public byte ABS = 0;
        /// <summary>
        /// Starts as four zeros so the output line can index 0–3 before any motion packet arrives.
        /// </summary>
        public float[] wheelSlip = new float[4];
    }

}
