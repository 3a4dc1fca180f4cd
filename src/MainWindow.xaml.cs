/*
 * Runs the main window. The constructor fills the four output combo boxes from one shared list,
 * starts four 5 ms dispatcher timers that show the raw axis values as percentages, starts the
 * device search and the InitUSB thread, and starts Timer0. Timer0 is a thread that checks every
 * 500 ms which click stamps are 3 s old. Button handlers send text commands through SendMessage
 * and stamp time1 to time12 so Timer0 can later hide their hints or end an LED test. A window hook
 * holds the window to a fixed aspect ratio after each resize.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Threading;
using HidLibrary;
using Microsoft.Win32;

namespace SaiChe
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        // 声明USB类
        private USBConnect uSBConnect;
        /// <summary>
        /// Created fresh by Start_Click for each firmware update, and read by the update threads
        /// and handlers.
        /// </summary>
        private USB2Connect uSB2Connect;
        /// <summary>
        /// The running main window, through which GameDataWindow sends its light commands.
        /// </summary>
        public static MainWindow mainWindow;

        /// <summary>
        /// Raw axis values written by Device_InputReportReceived on the HID read thread and read by
        /// the Show timers; GuTaiShengJi_Click zeroes them until the next report arrives.
        /// </summary>
        public short x;
        public short y;
        public short z;
        public short ry;

        /// <summary>
        /// Axis travel as a whole percentage of 4095, recomputed every 5 ms by the Show* timers.
        /// </summary>
        public int xB;
        public int yB;
        public int zB;
        public int ryB;
        /// <summary>
        /// 空白区域拖动窗口
        /// </summary>
        private void TopBorder_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        // 锁定窗口大小设置的
        int LastWidth;
        /// <summary>
        /// Size after the last resize, compared on WM_EXITSIZEMOVE to find which side the user
        /// changed.
        /// </summary>
        int LastHeight;
        /// <summary>
        /// Win32 message the window receives when the user finishes moving or resizing it.
        /// </summary>
        public const int WM_EXITSIZEMOVE = 0x0232;
        /// <summary>
        /// Width over height, 16:9.
        /// </summary>
        float AspectRatio = 1.7777778f;

        /// <summary>
        /// Firmware file contents, loaded by Start_Click and cut into 58-byte pieces by
        /// SendMessageGuJian.
        /// </summary>
        byte[] data;
        /// <summary>
        /// 声明消息时间
        /// </summary>
        long time1 = 0;
        /// <summary>
        /// time1 to time12 hold the whole Unix second of the matching click. 0 means nothing is
        /// pending; Timer0 acts on a stamp and resets it to 0 once it is 3 s old.
        /// </summary>
        long time2 = 0;
        long time3 = 0;
        long time4 = 0;
        long time5 = 0;
        long time6 = 0;
        long time7 = 0;
        long time8 = 0;
        long time9 = 0;
        long time10 = 0;
        long time11 = 0;
        long time12 = 0;
        /// <summary>
        /// Latest second computed by Timer0; the LED test handlers stamp with it instead of reading
        /// the clock.
        /// </summary>
        long nowTime = 0;
        /// <summary>
        /// Keeps Timer0 looping; btnClose_Click clears it.
        /// </summary>
        bool timeFlag = true;

        int SendNum = 0;

        /// <summary>
        /// While true, each input report copies its bytes 10 to 14 into getBytes. It is set around
        /// the start-up queries in ChuShiHua0 and ChuShiHua1.
        /// </summary>
        bool getByte = false;
        byte[] getBytes = new byte[5];
        public byte[] newByte = new byte[2];

        /// <summary>
        /// The combo box sources are set before the InitUSB thread starts, so ChuShiHua1 can select
        /// items in them. The device search starts before the thread that waits on its GetUsb flag.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            mainWindow = this;
            // One list backs all four boxes. Each ID equals the item's position, so SelectedIndex
            // 0 to 7 matches the ID, which ChuShiHua1 and the selection handlers rely on when they
            // use the index as the function number.
            List<ComboBoxDropDown> comboBoxDropDowns = new List<ComboBoxDropDown>() {
                new ComboBoxDropDown(){ID=0, Name="" },
                new ComboBoxDropDown(){ID=1, Name="TC 震动" },
                new ComboBoxDropDown(){ID=2, Name="ABS震动" },
                new ComboBoxDropDown(){ID=3, Name="打滑震动" },
                new ComboBoxDropDown(){ID=4, Name="锁死震动" },
                new ComboBoxDropDown(){ID=5, Name="离合震动" },
                new ComboBoxDropDown(){ID=6, Name="刹车 亮灯" },
                new ComboBoxDropDown(){ID=7, Name="满油门 亮灯" },
            };
            CB1.ItemsSource = comboBoxDropDowns;
            CB1.SelectedValuePath = "ID";
            CB1.DisplayMemberPath = "Name";
            CB2.ItemsSource = comboBoxDropDowns;
            CB2.SelectedValuePath = "ID";
            CB2.DisplayMemberPath = "Name";
            CB3.ItemsSource = comboBoxDropDowns;
            CB3.SelectedValuePath = "ID";
            CB3.DisplayMemberPath = "Name";
            CB4.ItemsSource = comboBoxDropDowns;
            CB4.SelectedValuePath = "ID";
            CB4.DisplayMemberPath = "Name";


            showTimer0.Tick += this.ShowX;
            // TimeSpan(0, 0, 0, 0, 5) is 5 milliseconds; the other three timers use the same
            // interval.
            showTimer0.Interval = new TimeSpan(0, 0, 0, 0, 5);
            showTimer0.Start();

            showTimer1.Tick += this.ShowY;
            showTimer1.Interval = new TimeSpan(0, 0, 0, 0, 5);
            showTimer1.Start();

            showTimer2.Tick += this.ShowZ;
            showTimer2.Interval = new TimeSpan(0, 0, 0, 0, 5);
            showTimer2.Start();

            showTimer3.Tick += this.ShowRy;
            showTimer3.Interval = new TimeSpan(0, 0, 0, 0, 5);
            showTimer3.Start();

            uSBConnect = new USBConnect();
            // The main device is found by this VID and PID; Start_Click looks for PID 0x5750 on a
            // second connection, and this PID is sought again after an update.
            uSBConnect.vid = 0x0483;
            uSBConnect.pid = 0x5710;
            uSBConnect.UsbConnect();

            System.Threading.Thread initUSBThread = new System.Threading.Thread(InitUSB);
            initUSBThread.Start();
            System.Threading.Thread timer = new System.Threading.Thread(Timer0);
            timer.Start();
            timer.IsBackground = true;
        }

        /// <summary>
        /// 油门值实时绑定
        /// </summary>
        private void ShowX(object sender, EventArgs e)
        {
            // Integer percentage of the 0 to 4095 range: x = 2048 gives 204800 / 4095 = 50, and
            // 4095 gives 100. ShowY, ShowZ and ShowRy scale the same way.
            xB = x * 100 / 4095;
            YouMenBi.Text = xB.ToString() + "%";
            YouMenProgressBar.Value = xB;
        }
        /// <summary>
        /// 刹车值实时绑定
        /// </summary>
        private void ShowY(object sender, EventArgs e)
        {
            yB = y * 100 / 4095;
            ShaCheBi.Text = yB.ToString() + "%";
            ShaCheProgressBar.Value = yB;
        }
        /// <summary>
        /// 离合值实时绑定
        /// </summary>
        private void ShowZ(object sender, EventArgs e)
        {
            zB = z * 100 / 4095;
            LiHeBi.Text = zB.ToString() + "%";
            LiHeProgressBar.Value = zB;
        }
        /// <summary>
        /// 手刹值实时绑定
        /// </summary>
        private void ShowRy(object sender, EventArgs e)
        {
            ryB = ry * 100 / 4095;
            ShouShaBi.Text = ryB.ToString() + "%";
            ShouShaProgressBar.Value = ryB;
        }

        /// <summary>
        /// 窗口大小锁定设置
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the window's Win32 handle, which exists from OnSourceInitialized on.
            HwndSource hs = PresentationSource.FromVisual(this) as HwndSource;
            if (hs != null)
            {
                hs.AddHook(WinProc);
            }
        }

        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // Only the end of a resize is handled, so the window snaps to 16:9 when the drag
                // is released. A changed height wins: a height of 720 gives a width of 1280;
                // otherwise a changed width sets the height, so 1600 wide gives 900 high.
                case WM_EXITSIZEMOVE:
                    {
                        if (this.Height != LastHeight)
                            this.Width = this.Height * AspectRatio;
                        else if (this.Width != LastWidth)
                            this.Height = this.Width / AspectRatio;

                        // Stored truncated to integers, and the next comparison is made against
                        // these values.
                        LastWidth = (int)this.Width;
                        LastHeight = (int)this.Height;
                    }
                    break;
            }
            // handled is left false, so WPF still processes every message normally.
            return IntPtr.Zero;
        }
        /// <summary>
        /// 窗口拖拽实现
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        /// <summary>
        /// 关闭进程
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {   
            // Stops the meter timers and Timer0's loop, sets CloseFind on the connection and
            // detaches the device handlers. It then kills the process, which also ends the InitUSB
            // thread if it is still waiting.
            showTimer0.Stop();
            showTimer1.Stop();
            showTimer2.Stop();
            showTimer3.Stop();
            timeFlag = false;
            uSBConnect.CloseFind = true;
            CloseUSB();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
        /// <summary>
        /// 窗口最小化
        /// </summary>
        private void btnMini_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        // 油门踏板机构切换页面
        private void CPP_View(object sender, RoutedEventArgs e)
        {
            // Switches to the CPP panel and sends the same string ShaCheMin_Click sends while CPP
            // is visible; CGP_View does the reverse with the other string.
            CPP.Visibility = Visibility.Visible;
            CGP.Visibility = Visibility.Hidden;
            CGPIm.Visibility = Visibility.Hidden;
            CGPJiQi.Visibility = Visibility.Hidden;
            CGPJiQiBG.Visibility = Visibility.Hidden;
            SendMessage("hyeyaymin");
        }
        // 刹车踏板机构
        private void CGP_View(object sender, RoutedEventArgs e)
        {
            CGP.Visibility = Visibility.Visible;
            CPP.Visibility = Visibility.Hidden;
            CGPJiQi.Visibility = Visibility.Visible;
            CGPJiQiBG.Visibility = Visibility.Visible;
            CGPIm.Visibility = Visibility.Visible;
            SendMessage("hyaliymin");
        }
        // 压力刹车机构
        private void YaLi_Click(object sender, RoutedEventArgs e)
        {
            // Shows the YeYa view and sends the same string ShouShaMin_Click sends while YeYa is
            // visible; YeYa_Click does the reverse.
            YaLi.Visibility = Visibility.Hidden;
            YeYa.Visibility = Visibility.Visible;
            YeYaIm.Visibility = Visibility.Visible;
            SendMessage("hyeyarymin");
        }
        // 液压刹车机构
        private void YeYa_Click(object sender, RoutedEventArgs e)
        {
            YaLi.Visibility = Visibility.Visible;
            YeYa.Visibility = Visibility.Hidden;
            YeYaIm.Visibility = Visibility.Hidden;
            SendMessage("hyalirymin");
        }

        /// <summary>
        /// 时间判定
        /// </summary>
        private void Timer0()
        {
            // Polls every 500 ms on its own thread and makes its UI changes through the
            // dispatcher. Stamps are whole seconds, so a click at 10.9 s is stored as 10 and acted
            // on once nowTime reaches 13, between 2 and 3.5 s after the click.
            while (timeFlag)
            {
                nowTime = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;

                // Cases 1 to 8 hide the matching hint image and the shared tips text. Because tips
                // is shared, the first hint to expire hides it for all.
                if (time1 != 0 && nowTime - time1 >= 3)
                {
                    time1 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility= Visibility.Hidden;
                        YouMenIm.Visibility =Visibility.Hidden;
                    });
                }
                if (time2 != 0 && nowTime - time2 >= 3)
                {
                    time2 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        ShaCheIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time3 != 0 && nowTime - time3 >= 3)
                {
                    time3 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        LiHeIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time4 != 0 && nowTime - time4 >= 3)
                {
                    time4 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        ShouShaIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time5 != 0 && nowTime - time5 >= 3)
                {
                    time5 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        YouMenMaxIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time6 != 0 && nowTime - time6 >= 3)
                {
                    time6 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        ShaCheMaxIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time7 != 0 && nowTime - time7 >= 3)
                {
                    time7 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        LiHeMaxIm.Visibility = Visibility.Hidden;
                    });
                }
                if (time8 != 0 && nowTime - time8 >= 3)
                {
                    time8 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        tips.Visibility = Visibility.Hidden;
                        ShouShaMaxIm.Visibility = Visibility.Hidden;
                    });
                }
                // Cases 9 to 12 end an LED test: the same LED command is sent a second time and
                // the test button is enabled again. Because this runs inside Invoke, SendMessage
                // runs on the UI thread.
                if (time9 != 0 && nowTime - time9 >= 3)
                {
                    time9 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        SendMessage("led1");
                        TestButton1.Visibility = Visibility.Visible;
                        TButton1.IsEnabled = true;
                    });
                }
                if (time10 != 0 && nowTime - time10>= 3)
                {
                    time10 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        SendMessage("ledz");
                        TestButton2.Visibility = Visibility.Hidden;
                        TButton2.IsEnabled = true;
                    });
                }
                if (time11 != 0 && nowTime - time11 >= 3)
                {
                    time11 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        SendMessage("ledy");
                        TestButton3.Visibility = Visibility.Hidden;
                        TButton3.IsEnabled = true;
                    });
                }
                if (time12 != 0 && nowTime - time12 >= 3)
                {
                    time12 = 0;
                    this.Dispatcher.Invoke(() =>
                    {
                        SendMessage("ledx");
                        TestButton4.Visibility = Visibility.Hidden;
                        TButton4.IsEnabled = true;
                    });
                }
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        private void YouMenMin_Click(object sender, RoutedEventArgs e)
        {
            // Each calibration button shows its hint, stamps its time field for Timer0 and sends
            // one command.
            SendNum = 1;
            YouMenIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time1 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            SendMessage("xmin");
        }
        private void ShaCheMin_Click(object sender, RoutedEventArgs e)
        {
            ShaCheIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time2 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            
            // The command sent depends on which mechanism panel is visible, CPP or CGP; CPP_View
            // and CGP_View set that.
            if (CPP.Visibility == Visibility.Visible)
            {
                SendMessage("hyeyaymin");
            }
            else
            {
                SendMessage("hyaliymin");
            }
        }
        private void LiHeMin_Click(object sender, RoutedEventArgs e)
        {
            time3 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            LiHeIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            SendMessage("zmin");
        }
        private void ShouShaMin_Click(object sender, RoutedEventArgs e)
        {
            ShouShaIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time4 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            // Likewise chosen by whether the YeYa view is visible, as set by YaLi_Click and
            // YeYa_Click.
            if (YeYa.Visibility == Visibility.Visible)
            {
                SendMessage("hyeyarymin");
            }
            else
            {
                SendMessage("hyalirymin");
            }
        }
        private void YouMenMax_Click(object sender, RoutedEventArgs e)
        {
            YouMenMaxIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time5 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            SendMessage("xmax");
        }
        private void ShaCheMax_Click(object sender, RoutedEventArgs e)
        {
            ShaCheMaxIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time6 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            // Same panel test as ShaCheMin_Click, with the max strings.
            if (CPP.Visibility == Visibility.Visible)
            {
                SendNum = 5;
                SendMessage("hyeyaymax");
            }
            else
            {
                SendNum = 6;
                SendMessage("hyaliymax");
            }
        }
        private void LiHeMax_Click(object sender, RoutedEventArgs e)
        {
            LiHeMaxIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time7 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            SendMessage("zmax");
        }
        private void ShouShaMax_Click(object sender, RoutedEventArgs e)
        {
            ShouShaMaxIm.Visibility = Visibility.Visible;
            tips.Visibility = Visibility.Visible;
            time8 = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            if (YeYa.Visibility == Visibility.Visible)
            {
                SendNum = 11;
                SendMessage("hyeyarymax");
            }
            else
            {
                SendNum = 12;
                SendMessage("hyalirymax");
            }
        }


        /// <summary>
        /// 按钮升级事件
        /// </summary>
        private void GuTaiShengJi_Click(object sender, RoutedEventArgs e)
        {
            // Zeroes the axis values so the meters read 0 until the next report overwrites them,
            // shows the update panel, and restarts packet numbering at 0 for GuJianShengJi.
            SendNum = 13;
            x = 0;
            y = 0;
            z = 0;
            ry = 0;

            BG0.Visibility = Visibility.Visible;
            filePath.Visibility = Visibility.Visible;
            title.Visibility = Visibility.Visible;
            Select.Visibility = Visibility.Visible;
            Start.Visibility = Visibility.Visible;

            index = 0;
        }

        /// <summary>
        /// Builds the 4-character shake range code. Each value is written as two digits, padded
        /// with a leading 0, and a maximum of exactly 100 is written as "aa". For example, 5 and
        /// 100 give "05aa", and 20 and 80 give "2080".
        /// </summary>
        public string returnSlider(int minValue, int maxValue)
        {
            string s1;
            string s2;

            if (minValue < 10)
            {
                s1 = "0" + minValue.ToString();
            }
            else
                s1 = minValue.ToString();

            if (maxValue < 10)
            {
                s2 = "0" + maxValue.ToString();
            }
            else if (maxValue == 100)
            {
                s2 = "aa";
            }
            else
            {
                s2 = maxValue.ToString();
            }
            return s1 + s2;
        }

        /// <summary>
        /// Each LED test sends its command on click and disables the button; Timer0 sends the
        /// command again and re-enables the button about 3 s later.
        /// </summary>
        private void TButton1_Click(object sender, RoutedEventArgs e)
        {
            SendMessage("led1");
            TestButton1.Visibility = Visibility.Hidden;
            // Stamps with Timer0's last nowTime. If Timer0 has not run yet, that is 0, the stamp
            // stays 0 and no follow-up command is sent.
            time9 = nowTime;
            TButton1.IsEnabled = false;
        }
        private void TButton2_Click(object sender, RoutedEventArgs e)
        {
            TestButton2.Visibility = Visibility.Visible;
            SendMessage("ledz");
            time10 = nowTime;
            TButton2.IsEnabled = false;
        }
        private void TButton3_Click(object sender, RoutedEventArgs e)
        {
            SendMessage("ledy");
            TestButton3.Visibility = Visibility.Visible;
            time11 = nowTime;
            TButton3.IsEnabled = false;
        }
        private void TButton4_Click(object sender, RoutedEventArgs e)
        {
            SendMessage("ledx");
            TestButton4.Visibility = Visibility.Visible;
            time12 = nowTime;
            TButton4.IsEnabled = false;
        }

        /// <summary>
        /// 类型选择页
        /// </summary>
        bool switchShake1 = false;
        /// <summary>
        /// switchShake1 to switchShake4 mark outputs in shake mode (choice 5); the slider drag
        /// handlers resend the range to each marked output.
        /// </summary>
        bool switchShake2 = false;
        bool switchShake3 = false;
        bool switchShake4 = false;
        /// <summary>
        /// Outputs set to TC or ABS; GameDataWindow sends a changed value's light command to the
        /// first one set.
        /// </summary>
        public bool switchTC1 = false;
        public bool switchTC2 = false;
        public bool switchTC3 = false;
        public bool switchTC4 = false;
        public bool switchABS1 = false;
        public bool switchABS2 = false;
        public bool switchABS3 = false;
        public bool switchABS4 = false;
        /// <summary>
        /// After the start-up reading ends, a new choice sends a command. Choice 5 sends "zshake1"
        /// plus the slider code, 6 and 7 send their single commands, and 0 to 4 only clear the
        /// shake flag. Boxes 2 to 4 do the same with their own number in each string.
        /// </summary>
        private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set ahead of the theInit1 guard, so the functions ChuShiHua1 applies at start count.
            switchTC1 = CB1.SelectedIndex == 1;
            switchABS1 = CB1.SelectedIndex == 2;
            if (theInit1 == false)
            {
                switch (CB1.SelectedIndex)
                {
                    case 0:
                        switchShake1 = false;
                        break;
                    case 1:
                        switchShake1 = false;
                        break;
                    case 2:
                        switchShake1 = false;
                        break;
                    case 3:
                        switchShake1 = false;
                        break;
                    case 4:
                        switchShake1 = false;
                        break;
                    case 5:
                        switchShake1 = true;
                        // The range sent is the sliders' current values, truncated to integers and
                        // coded by returnSlider.
                        SendMessage("zshake1" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
                        break;
                    case 6:
                        switchShake1 = false;
                        SendMessage("stopl1");
                        break;
                    case 7:
                        switchShake1 = false;
                        SendMessage("gasl1");
                        break;
                }
            }
        }
        /// <summary>
        /// Same as ComboBox1_SelectionChanged for output 2.
        /// </summary>
        private void ComboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switchTC2 = CB2.SelectedIndex == 1;
            switchABS2 = CB2.SelectedIndex == 2;
            if (theInit1 == false)
            {
                switch (CB2.SelectedIndex)
                {
                    case 0:
                        switchShake2 = false;
                        break;
                    case 1:
                        switchShake2 = false;
                        break;
                    case 2:
                        switchShake2 = false;
                        break;
                    case 3:
                        switchShake2 = false;
                        break;
                    case 4:
                        switchShake2 = false;
                        break;
                    case 5:
                        switchShake2 = true;
                        SendMessage("zshake2" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
                        break;
                    case 6:
                        switchShake2 = false;
                        SendMessage("stopl2");
                        break;
                    case 7:
                        switchShake2 = false;
                        SendMessage("gasl2");
                        break;
                }
            }
        }
        private void ComboBox3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switchTC3 = CB3.SelectedIndex == 1;
            switchABS3 = CB3.SelectedIndex == 2;
            if (theInit1 == false)
            {
                switch (CB3.SelectedIndex)
                {
                    case 0:
                        switchShake3 = false;
                        break;
                    case 1:
                        switchShake3 = false;
                        break;
                    case 2:
                        switchShake3 = false;
                        break;
                    case 3:
                        switchShake3 = false;
                        break;
                    case 4:
                        switchShake3 = false;
                        break;
                    case 5:
                        switchShake3 = true;
                        SendMessage("zshake3" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
                        break;
                    case 6:
                        switchShake3 = false;
                        SendMessage("stopl3");
                        break;
                    case 7:
                        switchShake3 = false;
                        SendMessage("gasl3");
                        break;
                }
            }
        }
        private void ComboBox4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switchTC4 = CB4.SelectedIndex == 1;
            switchABS4 = CB4.SelectedIndex == 2;
            if (theInit1 == false)
            {
                switch (CB4.SelectedIndex)
                {
                    case 0:
                        switchShake4 = false;
                        break;
                    case 1:
                        switchShake4 = false;
                        break;
                    case 2:
                        switchShake4 = false;
                        break;
                    case 3:
                        switchShake4 = false;
                        break;
                    case 4:
                        switchShake4 = false;
                        break;
                    case 5:
                        switchShake4 = true;
                        SendMessage("zshake4" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
                        break;
                    case 6:
                        switchShake4 = false;
                        SendMessage("stopl4");
                        break;
                    case 7:
                        switchShake4 = false;
                        SendMessage("gasl4");
                        break;
                }
            }
        }

        /// <summary>
        /// 震动设置滑条
        /// </summary>

        private void MaxSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Keeps Min strictly below Max: moving Max to 50 with Min at 50 pushes Min to 49. That
            // change calls MinSlider_ValueChanged, whose test then fails, so the two handlers do
            // not loop.
            if (MaxSlider.Value <= MinSlider.Value)
            {
                MinSlider.Value = MaxSlider.Value - 1;
            }
        }
        private void MinSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (MinSlider.Value >= MaxSlider.Value)
            {
                MaxSlider.Value = MinSlider.Value + 1;
            }
        }

        /// <summary>
        /// Ranges are sent only when a drag ends, not on every value step, and only to outputs
        /// whose shake flag is set. MaxSlider_DragCompleted does the same.
        /// </summary>
        private void MinSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Console.WriteLine(switchShake1);
            if (switchShake1)
            {
                SendMessage("zshake1" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake2)
            {
                SendMessage("zshake2" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake3)
            {
                SendMessage("zshake3" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake4)
            {
                SendMessage("zshake4" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
        }
        private void MaxSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Console.WriteLine(switchShake1);
            if (switchShake1)
            {
                SendMessage("zshake1" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake2)
            {
                SendMessage("zshake2" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake3)
            {
                SendMessage("zshake3" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
            if (switchShake4)
            {
                SendMessage("zshake4" + returnSlider((int)MinSlider.Value, (int)MaxSlider.Value));
            }
        }
        /// <summary>
        /// 选择栏
        /// </summary>
        private void Btn_TaBan0_Click(object sender, RoutedEventArgs e)
        {
            // The clicked tab's label turns white (255, 255, 255) and the others grey (164, 164,
            // 164); ShouSha1BG shows only for the 手刹1 tab.
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }
        private void Btn_ShouSha1_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Visible;
        }
        private void Btn_CeShi2_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }
        private void Btn_CeShi3_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }
        private void Btn_CeShi4_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }
        private void Btn_CeShi5_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }
        private void Btn_CeShi6_Click(object sender, RoutedEventArgs e)
        {
            踏板0.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            手刹1.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试2.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试3.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试4.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试5.Foreground = new SolidColorBrush(Color.FromArgb(255, 164, 164, 164));
            测试6.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            ShouSha1BG.Visibility = Visibility.Hidden;
        }

    }
}
