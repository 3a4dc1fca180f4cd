/*
 * Drives the HID link to the pedal device in two modes. In normal mode, InitUSB waits on a worker
 * thread for the main connection, opens it, hooks its insert and removal events, and starts a
 * self-renewing read chain. That chain stores axis values in x, y, z and ry and, while getByte is
 * set, copies five reply bytes into getBytes. ChuShiHua0 and ChuShiHua1 send queries and read
 * those bytes after short sleeps to set up panels, combo boxes and sliders. Firmware mode sends
 * the file in 58-byte packets to a second device, one acknowledged packet at a time, then seeks
 * the main device again.
 */
using HidLibrary;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace SaiChe
{
    /// <summary>
    /// MainWindow 的通信功能部分
    /// </summary>
    public partial class MainWindow : Window
    { 
        /// <summary>
        /// Each of the four show timers is wired in the constructor to tick every 5 ms and refresh
        /// one axis meter from the raw values the read chain stores.
        /// </summary>
        private DispatcherTimer showTimer0 = new DispatcherTimer();
        private DispatcherTimer showTimer1 = new DispatcherTimer();
        private DispatcherTimer showTimer2 = new DispatcherTimer();
        private DispatcherTimer showTimer3 = new DispatcherTimer();
        private DispatcherTimer test0 = new DispatcherTimer();
        private DispatcherTimer test1 = new DispatcherTimer();
        private DispatcherTimer test2 = new DispatcherTimer();
        private DispatcherTimer test3 = new DispatcherTimer();
        /// <summary>
        /// USB枚举函数
        /// </summary>
        private void InitUSB()
        {
            // Runs on a worker thread and blocks, checking once a second, until the connection
            // object reports through GetUsb that a device was found.
            while (uSBConnect.GetUsb == false)
                System.Threading.Thread.Sleep(1000);
            if (uSBConnect._hidDeviceMain != null)
            {
                // Opens the device with overlapped reads and writes and shared read/write access.
                uSBConnect._hidDeviceMain.OpenDevice(DeviceMode.Overlapped, DeviceMode.Overlapped, ShareMode.ShareRead | ShareMode.ShareWrite);
                Console.WriteLine(uSBConnect._hidDeviceMain.IsOpen);
                if (uSBConnect._hidDeviceMain.IsOpen == true)
                {
                    // AddEvent stops a second subscription when InitUSB runs again after a
                    // firmware update; CloseUSB and Start_Click clear it when they unsubscribe.
                    if (!uSBConnect.AddEvent)
                    {
                        uSBConnect._hidDeviceMain.Inserted += HidDevice_Inserted;
                        uSBConnect._hidDeviceMain.Removed += HidDevice_Removed;
                        uSBConnect._hidDeviceMain.MonitorDeviceEvents = true;
                        uSBConnect.AddEvent = true;
                    }
                    // The read chain is started before any command is sent, so the reply to
                    // "status" can be caught in getBytes.
                    GetMessage();
                    // Mask belongs to the UI thread, so it is changed through the dispatcher from
                    // this worker thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        Mask.Visibility = Visibility.Hidden;
                    });
                    // ChuShiHua0 clears theInit0, so the start-up queries run only on the first
                    // successful connect and not when InitUSB restarts after a firmware update.
                    if (theInit0)
                    {
                        // getByte must be set before the command goes out so the read callback
                        // copies the reply; ChuShiHua0 then waits 50 ms before reading getBytes.
                        getByte = true;
                        SendMessage("status");
                        ChuShiHua0();
                    }
                }
            }
        }
        /// <summary>
        /// Restarts the read chain when the device returns, because the chain ends whenever a
        /// callback finds the device not connected or not open, and hides the mask.
        /// </summary>
        private void HidDevice_Inserted()
        {
            try
            {
                string message = string.Format("Inserted  Hid  Device --> VID {0:X4}, PID {1:X4}",
                    uSBConnect._hidDeviceMain.Attributes.VendorId,
                    uSBConnect._hidDeviceMain.Attributes.ProductId);
                Console.WriteLine(message);
                Console.WriteLine(uSBConnect._hidDeviceMain.IsOpen);
                GetMessage();
                this.Dispatcher.Invoke(() =>
                {
                    Mask.Visibility = Visibility.Hidden;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Shows the mask; the read chain ends by itself, since the callback only re-arms while the
        /// device is connected and open.
        /// </summary>
        private void HidDevice_Removed()
        {
            try
            {
                string message = string.Format("Removed Hid Device --> VID {0:X4}, PID {1:X4}",
                    uSBConnect._hidDeviceMain.Attributes.VendorId,
                    uSBConnect._hidDeviceMain.Attributes.ProductId);
                Console.WriteLine(message);
                this.Dispatcher.Invoke(() =>
                {
                    Mask.Visibility = Visibility.Visible;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Report layout read here: little-endian 16-bit values at offsets 0, 2, 4 and 8 give x, y,
        /// z and ry, offset 6 is skipped, and reply bytes sit at 10 to 14. For example, data bytes
        /// 0x00 0x08 at offset 0 give x = 2048.
        /// </summary>
        private void Device_InputReportReceived(HidReport report)
        {
            try
            {
                if (uSBConnect._hidDeviceMain.IsConnected && uSBConnect._hidDeviceMain.IsOpen)
                {
                    x = BitConverter.ToInt16(report.Data, 0);
                    y = BitConverter.ToInt16(report.Data, 2);
                    z = BitConverter.ToInt16(report.Data, 4);
                    ry = BitConverter.ToInt16(report.Data, 8);
                    // Reply bytes are copied only while a query is pending, so getBytes keeps the
                    // last reply after getByte is cleared.
                    if (getByte)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            getBytes[i] = report.Data[i + 10];
                        }
                    }
                    // Re-arms the asynchronous read for the next report; without it only one
                    // report would be handled. An exception above skips this call and ends the
                    // chain until GetMessage runs again.
                    uSBConnect._hidDeviceMain.ReadReport(Device_InputReportReceived);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 发送数据的函数
        /// </summary>
        /// <param name="message"></param>
        public void SendMessage(string message)
        {
            // Each command goes out as one output report with ID 1 whose data is the UTF-8 bytes
            // of the text, and WriteReport gets 1000 ms. With the device missing or closed nothing
            // is sent, only logged. Write errors are logged and swallowed, so callers get no sign
            // of whether a command arrived.
            if (uSBConnect._hidDeviceMain != null && uSBConnect._hidDeviceMain.IsOpen)
            {
                try
                {
                    var report = uSBConnect._hidDeviceMain.CreateReport();
                    report.ReportId = 1;
                    report.Data = System.Text.Encoding.UTF8.GetBytes(message);
                    uSBConnect._hidDeviceMain.WriteReport(report, 1000);
                    Console.WriteLine("发送" + message);
                    
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            else
                Console.WriteLine("USB未连接");
        }

        /// <summary>
        /// Starts the read chain only when the device declares input reports; the exception thrown
        /// otherwise is caught just below and only logged.
        /// </summary>
        private void GetMessage()
        {
            try
            {
                short inputReportLength = uSBConnect._hidDeviceMain.Capabilities.InputReportByteLength;
                if (inputReportLength > 0)
                {
                    uSBConnect._hidDeviceMain.ReadReport(Device_InputReportReceived);
                    Console.WriteLine("Hid Input Report Callback Started.");
                }
                else
                    throw new Exception("This device has no Input Report support!");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Detaches the main device's handlers if they were attached and clears GetUsb, so a later
        /// InitUSB would wait for the connection to report a device again.
        /// </summary>
        private void CloseUSB()
        {
            if (uSBConnect.AddEvent)
            {
                uSBConnect.AddEvent = false;
                uSBConnect._hidDeviceMain.Inserted -= HidDevice_Inserted;
                uSBConnect._hidDeviceMain.Removed -= HidDevice_Removed;
                uSBConnect._hidDeviceMain.MonitorDeviceEvents = false;
            }
            uSBConnect.GetUsb = false;
        }

        /// <summary>
        /// 初始化通道显示
        /// </summary>
        bool theInit0 = true;
        /// <summary>
        /// Cleared at the end of ChuShiHua1. While it is true, the combo box handlers send nothing
        /// and leave the switchShake flags alone, so settings read from the device are not sent
        /// back to it.
        /// </summary>
        bool theInit1 = true;
        /// <summary>
        /// Reads the reply to "status". If bytes 0 and 1 hold 99 and 104, byte 2 picks the CPP
        /// panel (51) or the CGP panel with its extra images (53), and byte 3 picks the YeYa view
        /// (52) or the YaLi view (54). Any other value leaves that part of the UI unchanged. Then
        /// it sends "clear" and, on the first run only, sends "hdgnxz" and hands over to
        /// ChuShiHua1.
        /// </summary>
        private void ChuShiHua0()
        {
            // Gives the device 50 ms to answer "status" before getBytes is read.
            System.Threading.Thread.Sleep(50);
            Console.WriteLine("查找是哪个通道");
            if (getBytes[0] == 99 && getBytes[1] == 104)
            {
                if (getBytes[2] == 51)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        CPP.Visibility = Visibility.Visible;
                        CGP.Visibility = Visibility.Hidden;
                        CGPIm.Visibility = Visibility.Hidden;
                        CGPJiQi.Visibility = Visibility.Hidden;
                        CGPJiQiBG.Visibility = Visibility.Hidden;
                    });
                }
                else if (getBytes[2] == 53)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        CGP.Visibility = Visibility.Visible;
                        CPP.Visibility = Visibility.Hidden;
                        CGPJiQi.Visibility = Visibility.Visible;
                        CGPJiQiBG.Visibility = Visibility.Visible;
                        CGPIm.Visibility = Visibility.Visible;
                    });
                }
                if (getBytes[3] == 52)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        YaLi.Visibility = Visibility.Hidden;
                        YeYa.Visibility = Visibility.Visible;
                        YeYaIm.Visibility = Visibility.Visible;
                    });
                }
                else if (getBytes[3] == 54)
                {
                    Console.WriteLine("6");
                    this.Dispatcher.Invoke(() =>
                    {
                        YaLi.Visibility = Visibility.Visible;
                        YeYa.Visibility = Visibility.Hidden;
                        YeYaIm.Visibility = Visibility.Hidden;
                    });
                }
            }
            System.Threading.Thread.Sleep(50);
            // Clearing getByte stops later reports from overwriting getBytes before the next
            // query.
            theInit0 = false;
            getByte = false;
            SendMessage("clear");
            System.Threading.Thread.Sleep(50);

            if (theInit1)
            {
                SendMessage("hdgnxz");
                getByte = true;
                ChuShiHua1();
            }
        }

        /// <summary>
        /// Decodes the reply to "hdgnxz". Byte 1 holds CB1 in its high nibble and CB2 in its low
        /// nibble, byte 2 holds CB3 and CB4 the same way, and bytes 3 and 4 hold the slider minimum
        /// and maximum. For example, bytes 0x35, 0x67, 20, 80 select 3, 5, 6 and 7 and set the
        /// sliders to 20 and 80.
        /// </summary>
        private void ChuShiHua1()
        {
            System.Threading.Thread.Sleep(50);
            Console.WriteLine("获得功能选择");
            int cb12Functions = BitConverter.ToInt16(getBytes, 1) % 0x100;
            int cb34Functions = BitConverter.ToInt16(getBytes, 1) / 0x100;

            // Only nibble values 1 to 7 change a box; 0 and 8 to 15 leave its index as it was.
            // Choice 5 also sets the shake flag here, because the selection handler skips its
            // switch while theInit1 is still true.
            switch (cb12Functions / 0x10)
            {
                case 1:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 1; });
                        break;
                    }
                case 2:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 2; });
                        break;
                    }
                case 3:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 3; });
                        break;
                    }
                case 4:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 4; });
                        break;
                    }
                case 5:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 5; switchShake1 = true; });
                        break;
                    }
                case 6:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 6; });
                        break;
                    }
                case 7:
                    {
                        this.Dispatcher.Invoke(() => { CB1.SelectedIndex = 7; });
                        break;
                    }
            }
            switch (cb12Functions % 0x10)
            {
                case 1:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 1; });
                        break;
                    }
                case 2:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 2; });
                        break;
                    }
                case 3:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 3; });
                        break;
                    }
                case 4:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 4; });
                        break;
                    }
                case 5:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 5; switchShake2 = true; });
                        break;
                    }
                case 6:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 6; });
                        break;
                    }
                case 7:
                    {
                        this.Dispatcher.Invoke(() => { CB2.SelectedIndex = 7; });
                        break;
                    }
            }
            switch (cb34Functions / 0x10)
            {
                case 1:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 1; });
                        break;
                    }
                case 2:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 2; });
                        break;
                    }
                case 3:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 3; });
                        break;
                    }
                case 4:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 4; });
                        break;
                    }
                case 5:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 5; switchShake3 = true; });
                        break;
                    }
                case 6:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 6; });
                        break;
                    }
                case 7:
                    {
                        this.Dispatcher.Invoke(() => { CB3.SelectedIndex = 7; });
                        break;
                    }
            }
            switch (cb34Functions % 0x10)
            {
                case 1:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 1; });
                        break;
                    }
                case 2:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 2; });
                        break;
                    }
                case 3:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 3; });
                        break;
                    }
                case 4:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 4; });
                        break;
                    }
                case 5:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 5; switchShake4 = true; });
                        break;
                    }
                case 6:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 6; });
                        break;
                    }
                case 7:
                    {
                        this.Dispatcher.Invoke(() => { CB4.SelectedIndex = 7; });
                        break;
                    }
            }

            // Min is set before Max. The ValueChanged handlers may push the other slider to keep
            // Min below Max, and the Max assignment that follows then puts the device's value in
            // place.
            this.Dispatcher.Invoke(() =>
            {
                MinSlider.Value = BitConverter.ToUInt16(getBytes, 3) % 0x100;
            }
            );
            this.Dispatcher.Invoke(() =>
            {
                MaxSlider.Value = BitConverter.ToUInt16(getBytes, 3) / 0x100;
            });
            System.Threading.Thread.Sleep(1000);
            getByte = false;
            SendMessage("clear");
            // theInit1 is cleared only after "clear" is sent, so the box changes made above
            // reached the selection handlers while it was still true and sent no commands.
            theInit1 = false;
        }

        /// <summary>
        /// 固件升级类
        /// </summary>
        bool isSelected = false;
        /// <summary>
        /// Only an OK result updates the path. isSelected becomes true when the chosen path
        /// contains ".bin" anywhere, and Start_Click refuses to start otherwise.
        /// </summary>
        private void Select_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                filePath.Text = dlg.FileName;
                isSelected = dlg.FileName.Contains(".bin");
            }
        }
        /// <summary>
        /// Starts a firmware update from the UI thread. It reads the file into data, sends "iap",
        /// waits 2 s, and detaches the main device's handlers so its mask no longer follows insert
        /// or removal. It then seeks a device with VID 0x0483 and PID 0x5750 and runs InitUSBGuJian
        /// and GuJianShengJi on separate threads. Without a selected file it shows the Tip overlay
        /// that Confirm_Click hides.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            if (isSelected)
            {
                Start.IsEnabled = false;
                Quit.IsEnabled = false;
                this.Dispatcher.Invoke(() =>
                {
                    Mask2.Visibility = Visibility.Visible;
                    Tip2.Visibility = Visibility.Visible;
                    ShengJiJinDu.Visibility = Visibility.Visible;
                    // data has to be loaded before GuJianShengJi starts, because the packet count
                    // comes from its length.
                    data = GetFileData(filePath.Text);
                });
                SendMessage("iap");
                System.Threading.Thread.Sleep(2000);
                if (uSBConnect.AddEvent)
                {
                    uSBConnect.AddEvent = false;
                    uSBConnect._hidDeviceMain.Inserted -= HidDevice_Inserted;
                    uSBConnect._hidDeviceMain.Removed -= HidDevice_Removed;
                    uSBConnect._hidDeviceMain.MonitorDeviceEvents = false;
                }
                uSB2Connect = new USB2Connect();
                uSB2Connect.GetUsb = false;
                uSB2Connect.pid = 0x5750;
                uSB2Connect.vid = 0x0483;
                uSB2Connect.path = uSBConnect.path;
                uSB2Connect.UsbConnect();
                System.Threading.Thread InterGuJian = new System.Threading.Thread(InitUSBGuJian);
                InterGuJian.Start();
                System.Threading.Thread ShengJiGuJian = new System.Threading.Thread(GuJianShengJi);
                ShengJiGuJian.Start();
            }
            else
            {
                Mask1.Visibility = Visibility.Visible;
                Tip.Visibility = Visibility.Visible;
                Confirm.Visibility = Visibility.Visible;
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            Mask1.Visibility = Visibility.Hidden;
            Tip.Visibility = Visibility.Hidden;
            Confirm.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// 固件开始升级
        /// </summary>
        byte headByte0 = 0xA5;
        /// <summary>
        /// With headByte0, fills bytes 0 and 1 of every firmware packet and is matched in incoming
        /// reports.
        /// </summary>
        byte headByte1 = 0xF8;
        /// <summary>
        /// Number of the packet being sent, counting from 0. GuJianShengJi advances it only after
        /// an acknowledgement, and it is reset to 0 when an update finishes or the update panel
        /// opens.
        /// </summary>
        int index = 0;
        /// <summary>
        /// Packet count: the file length divided by 58, rounded up.
        /// </summary>
        int groupNum = 0;
        /// <summary>
        /// Set by the acknowledgement callback on the HID read thread and cleared by the sending
        /// loop; false means the current packet still waits for its acknowledgement.
        /// </summary>
        bool isGet = true;
        /// <summary>
        /// Progress in percent with one decimal, shown on ShengJiJinDu.
        /// </summary>
        float jinDu = 0;

        /// <summary>
        /// Waits for the second connection, opens it and starts the acknowledgement read chain,
        /// then watches only for that device's removal.
        /// </summary>
        private void InitUSBGuJian()
        {
            while (uSB2Connect.GetUsb == false)
                System.Threading.Thread.Sleep(1000);

            uSB2Connect._hidDeviceMain.OpenDevice(DeviceMode.Overlapped, DeviceMode.Overlapped, ShareMode.ShareRead | ShareMode.ShareWrite);
            if (uSB2Connect._hidDeviceMain.IsOpen)
            {
                GetMessageGuJian();
                if (!uSB2Connect.AddEvent)
                {
                    uSB2Connect._hidDeviceMain.Removed += HidDevice_RemovedGu;
                    uSB2Connect._hidDeviceMain.MonitorDeviceEvents = true;
                    uSB2Connect.AddEvent = true;
                }
            }
        }
        /// <summary>
        /// Sending loop of the update. It works out groupNum, then on each 2 ms pass either writes
        /// the current packet again or, after an acknowledgement, moves index on and updates the
        /// bar. A 1000-byte file gives groupNum 18 (17 full packets and 14 bytes), and the loop
        /// ends once packet 17 is acknowledged and index reaches 18.
        /// </summary>
        private void GuJianShengJi()
        {
            while (uSB2Connect.GetUsb == false)
            {
                System.Threading.Thread.Sleep(1000);
                Console.WriteLine("等待USB发送");
            }
            if ((data.Length % 58) != 0)
            {
                groupNum = ((data.Length) / 58) + 1;
            }
            else
            {
                groupNum = ((data.Length) / 58);
            }
            Console.WriteLine(groupNum);
            // Starting with isGet false makes the first pass send packet 0.
            isGet = false;
            while (index < groupNum)
            {
                if (isGet)
                {
                    isGet = false;
                    if (index < groupNum)
                    {
                        index++;
                        // Integer division runs first and the float division then keeps one
                        // decimal: index 1 of 18 gives 1000 / 18 = 55, so 5.5 percent; index 18
                        // gives 100.
                        jinDu = index * 1000 / groupNum / 10f;
                        this.Dispatcher.Invoke(() =>
                        {
                            ShengJiJinDu.Value = jinDu;
                        });
                    }
                }
                else
                {
                    SendMessageGuJian(data);
                }
                System.Threading.Thread.Sleep(2);
            }
            // Reached once every packet is acknowledged. The update device's handler is detached,
            // completion shows for 1 s, the update panel is hidden and reset, and the main
            // connection is sought again under PID 0x5710 with a new InitUSB thread.
            if (index == groupNum)
            {
                try
                {
                    HidDevice_RemovedGu();
                    this.Dispatcher.Invoke(() =>
                    {
                        Mask3.Visibility = Visibility.Visible;
                        Tip3.Visibility = Visibility.Visible;
                    });
                    System.Threading.Thread.Sleep(1000);
                    this.Dispatcher.Invoke(() =>
                    {
                        Mask.Visibility = Visibility.Visible;
                        BG0.Visibility = Visibility.Hidden;
                        filePath.Visibility = Visibility.Hidden;
                        title.Visibility = Visibility.Hidden;
                        Select.Visibility = Visibility.Hidden;
                        Start.Visibility = Visibility.Hidden;
                        Mask3.Visibility = Visibility.Hidden;
                        Tip3.Visibility = Visibility.Hidden;
                        Mask2.Visibility = Visibility.Hidden;
                        Tip2.Visibility = Visibility.Hidden;
                        ShengJiJinDu.Visibility = Visibility.Hidden;
                        Start.IsEnabled = true;
                        Quit.IsEnabled = true;
                        ShengJiJinDu.Value = 0;
                    });
                    index = 0;
                    uSBConnect.path.Clear();
                    uSBConnect.GetUsb = false;
                    uSBConnect.vid = 0x0483;
                    uSBConnect.pid = 0x5710;
                    uSBConnect.UsbConnect();
                    System.Threading.Thread initUSBThread = new System.Threading.Thread(InitUSB);
                    initUSBThread.Start();
                }
                catch (Exception e) { Console.WriteLine(e); }
            }
        }
        /// <summary>
        /// Called both by the removal event and directly when the update finishes. It clears GetUsb
        /// and detaches the handler at most once, guarded by AddEvent.
        /// </summary>
        private void HidDevice_RemovedGu()
        {
            try
            {
                uSB2Connect.GetUsb = false;
                if (uSB2Connect.AddEvent)
                {
                    uSB2Connect.AddEvent = false;
                    uSB2Connect._hidDeviceMain.Removed -= HidDevice_RemovedGu;
                    uSB2Connect._hidDeviceMain.MonitorDeviceEvents = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the HID read thread for each report from the updating device and re-arms itself
        /// while the device stays connected and open. Any report whose first two bytes match the
        /// header sets isGet; no packet number is checked.
        /// </summary>
        private void Device_InputReportReceivedGu(HidReport report)
        {
            try
            {
                if (uSB2Connect._hidDeviceMain != null && uSB2Connect._hidDeviceMain.IsConnected && uSB2Connect._hidDeviceMain.IsOpen)
                {
                    // The device acknowledges a packet by echoing its header bytes, A5 F8.
                    if (report.Data[0] == headByte0 && report.Data[1] == headByte1)
                    {
                        isGet = true;
                    }
                    uSB2Connect._hidDeviceMain.ReadReport(Device_InputReportReceivedGu);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Reads the whole file into one buffer sized from the stream length. Read errors are
        /// logged and return null. An error opening the file happens before the try and reaches the
        /// caller. Once opened, the stream is closed in every case.
        /// </summary>
        protected byte[] GetFileData(string fileUrl)
        {
            FileStream fs = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            try
            {
                byte[] buffer = new byte[fs.Length];
                var result = fs.Read(buffer, 0, (int)fs.Length);
                Console.WriteLine(result);
                return buffer;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// Builds the 64-byte packet for the current index. All bytes start at 0xFF; bytes 0 and 1
        /// hold the header, 2 and 3 hold groupNum and 4 and 5 hold index, each low byte first.
        /// Bytes 6 to 63 take 58 bytes of sendData from offset index * 58.
        /// </summary>
        private void SendMessageGuJian(byte[] sendData)
        {
            try
            {
                var report = uSB2Connect._hidDeviceMain.CreateReport();
                report.ReportId = 1;
                report.Data = new byte[64];
                for (int i = 0; i < report.Data.Length; i++)
                {
                    report.Data[i] = 0xFF;
                }
                report.Data[0] = headByte0;
                report.Data[1] = headByte1;
                // Convert.ToByte throws above 255; the % 0x100 and / 0x100 split keeps both halves
                // in range for counts below 65536.
                report.Data[2] = Convert.ToByte(groupNum % 0x100);
                report.Data[3] = Convert.ToByte(groupNum / 0x100);
                report.Data[4] = Convert.ToByte(index % 0x100);
                report.Data[5] = Convert.ToByte(index / 0x100);

                // The last packet copies only what remains and leaves 0xFF after it: with 1000
                // bytes, packet 17 carries 14 bytes at offsets 6 to 19.
                if (index < groupNum - 1)
                {
                    Array.Copy(sendData, index * 58, report.Data, 6, 58);
                }
                else
                {
                    Array.Copy(sendData, index * 58, report.Data, 6, sendData.Length - index * 58);
                }
                Console.WriteLine("发了一次" + index.ToString());
                uSB2Connect._hidDeviceMain.WriteReport(report, 1000);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Same check as GetMessage, but starts the acknowledgement chain for the update device.
        /// </summary>
        private void GetMessageGuJian()
        {
            try
            {
                short inputReportLength = uSB2Connect._hidDeviceMain.Capabilities.InputReportByteLength;
                if (inputReportLength > 0)
                {
                    uSB2Connect._hidDeviceMain.ReadReport(Device_InputReportReceivedGu);
                    Console.WriteLine("Hid Input Report Callback Started.");
                }
                else
                    throw new Exception("This device has no Input Report support!");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
