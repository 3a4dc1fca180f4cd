/*
 * Lets the user pick one game from a column of radio buttons. For three of the choices it starts a
 * pair of threads: one runs a packet reader object, and the other polls that object's TC and ABS
 * values and calls MainWindow.mainWindow.SendMessage whenever either value changes. The polling
 * loops share this window's TC, ABS and startGetData fields. The constructor sets startGetData,
 * and closing the window clears it, so each loop ends on its next check. Which message is sent
 * depends on which of four switch flags on the main window is the first one set.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace SaiChe
{
    /// <summary>
    /// GameDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GameDataWindow : Window
    {
        /// <summary>
        /// Loop guard for every polling loop below; it is read on the polling threads and written
        /// by the constructor and Window_Closed.
        /// </summary>
        public bool startGetData;
        /// <summary>
        /// Last TC value copied from the reader, starting at 0, so a reader whose first value is 0
        /// causes no message, while any other first value counts as a change.
        /// </summary>
        public int TC = 0;
        /// <summary>
        /// Last ABS value seen, compared and reset in the same way as TC.
        /// </summary>
        public int ABS = 0;
        public bool suoSi = false;
        public bool daHua = false;
        public GameDataWindow()
        {
            InitializeComponent();
            // Set once the controls are built; Window_Closed is the only place in this window that
            // clears it again.
            startGetData = true;
        }

        /// <summary>
        /// Only the three F1 options start a reader thread; every other choice just logs its
        /// one-based position.
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Because of the else-if chain, only the first checked button in RB0 to RB24 order is
            // acted on; IsChecked is a nullable bool, so .Value throws if a button's state is
            // null.
            if (RB0.IsChecked.Value)
            {
                Console.WriteLine("1");
            }
            else if (RB1.IsChecked.Value)
            {
                Console.WriteLine("2");
            }
            else if (RB2.IsChecked.Value)
            {
                Console.WriteLine("3");
            }
            else if (RB3.IsChecked.Value)
            {
                Console.WriteLine("4");
            }
            else if (RB4.IsChecked.Value)
            {
                Console.WriteLine("5");
                // Each click on an F1 option starts another thread, and every such loop on this
                // window reads and writes the same TC and ABS fields.
                Thread t = new Thread(GetF12021Data);
                t.Start();
            }
            else if (RB5.IsChecked.Value)
            {
                Console.WriteLine("6");
                Thread t = new Thread(GetF12020Data);
                t.Start();
            }
            else if (RB6.IsChecked.Value)
            {
                Console.WriteLine("7");
                Thread t = new Thread(GetF12019Data);
                t.Start();
            }
            else if (RB7.IsChecked.Value)
            {
                Console.WriteLine("8");
            }
            else if (RB8.IsChecked.Value)
            {
                Console.WriteLine("9");
            }
            else if (RB9.IsChecked.Value)
            {
                Console.WriteLine("10");
            }
            else if (RB10.IsChecked.Value)
            {
                Console.WriteLine("11");
            }
            else if (RB11.IsChecked.Value)
            {
                Console.WriteLine("12");
            }
            else if (RB12.IsChecked.Value)
            {
                Console.WriteLine("13");
            }
            else if (RB13.IsChecked.Value)
            {
                Console.WriteLine("14");
            }
            else if (RB14.IsChecked.Value)
            {
                Console.WriteLine("15");
            }
            else if (RB15.IsChecked.Value)
            {
                Console.WriteLine("16");
            }
            else if (RB16.IsChecked.Value)
            {
                Console.WriteLine("17");
            }
            else if (RB17.IsChecked.Value)
            {
                Console.WriteLine("18");
            }
            else if (RB18.IsChecked.Value)
            {
                Console.WriteLine("19");
            }
            else if (RB19.IsChecked.Value)
            {
                Console.WriteLine("20");
            }
            else if (RB20.IsChecked.Value)
            {
                Console.WriteLine("21");
            }
            else if (RB21.IsChecked.Value)
            {
                Console.WriteLine("22");
            }
            else if (RB22.IsChecked.Value)
            {
                Console.WriteLine("23");
            }
            else if (RB23.IsChecked.Value)
            {
                Console.WriteLine("24");
            }
            else if (RB24.IsChecked.Value)
            {
                Console.WriteLine("25");
            }
            else
            {
                // Reached only when none of RB0 to RB24 is checked.
                Console.WriteLine("未选择游戏");
            }
        }

        /// <summary>
        /// GetF12021 loops forever, so it runs on its own thread while the loop below compares the
        /// values it reads.
        /// </summary>
        private void GetF12021Data()
        {
            // The packet object is shared by two threads: its own method runs on the thread
            // started next, and this loop only reads its TC and ABS.
            F12021Packet f12021 = new F12021Packet();
            new Thread(f12021.GetF12021).Start();

            // Starts the next pass straight away, with no pause, for as long as startGetData stays
            // true.
            while (startGetData)
            {
                // Acts on change, not on level: with TC at 0 and the reader showing 1, TC becomes
                // 1 and one message goes out; later passes that still see 1 send nothing, and a
                // drop back to 0 sends one more.
                if (TC != f12021.TC)
                {
                    TC = f12021.TC;

                    // Only the first set flag among switchTC1 to switchTC4 picks the message; if
                    // none is set, TC is still updated and nothing is sent, so that change is not
                    // reported on a later pass.
                    if (MainWindow.mainWindow.switchTC1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchTC2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchTC3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchTC4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
                // ABS is checked on the same pass after TC, so when both change together two
                // messages are sent, TC's first.
                if (ABS != f12021.ABS)
                {
                    ABS = f12021.ABS;

                    // Uses the switchABS flags but the same four message strings as the TC block,
                    // so a TC change and an ABS change can send identical messages.
                    if (MainWindow.mainWindow.switchABS1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchABS2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchABS3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchABS4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
            }
        }

        /// <summary>
        /// Same compare-and-send loop as GetF12021Data, fed by an F12020Packet whose GetF12020
        /// method runs on its own thread.
        /// </summary>
        private void GetF12020Data()
        {
            F12020Packet f12020 = new F12020Packet();
            new Thread(f12020.GetF12020).Start();

            while (startGetData)
            {
                if (TC != f12020.TC)
                {
                    TC = f12020.TC;

                    if (MainWindow.mainWindow.switchTC1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchTC2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchTC3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchTC4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
                if (ABS != f12020.ABS)
                {
                    ABS = f12020.ABS;

                    if (MainWindow.mainWindow.switchABS1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchABS2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchABS3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchABS4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
            }
        }
        /// <summary>
        /// Same loop again, fed by an F12019Packet and its GetF12019 method.
        /// </summary>
        private void GetF12019Data()
        {
            F12019Packet f12019 = new F12019Packet();
            new Thread(f12019.GetF12019).Start();

            while (startGetData)
            {
                if (TC != f12019.TC)
                {
                    TC = f12019.TC;

                    if (MainWindow.mainWindow.switchTC1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchTC2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchTC3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchTC4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
                if (ABS != f12019.ABS)
                {
                    ABS = f12019.ABS;

                    if (MainWindow.mainWindow.switchABS1)
                    {
                        MainWindow.mainWindow.SendMessage("led1");
                    }
                    else if (MainWindow.mainWindow.switchABS2)
                    {
                        MainWindow.mainWindow.SendMessage("ledz");
                    }
                    else if (MainWindow.mainWindow.switchABS3)
                    {
                        MainWindow.mainWindow.SendMessage("ledy");
                    }
                    else if (MainWindow.mainWindow.switchABS4)
                    {
                        MainWindow.mainWindow.SendMessage("ledx");
                    }
                }
            }
        }

        /// <summary>
        /// Stops each polling loop at its next check; TC, ABS and the two flags then go back to
        /// their starting values.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            startGetData = false;
            ABS = 0;
            TC = 0;
            daHua = false;
            suoSi = false;
        }
    }
}
