/*
 * Looks for one USB HID device on a separate thread. It enumerates all HID devices every two
 * seconds until one matches the fixed vendor and product ids, or until CloseFind is set. The first
 * match in enumeration order is kept in _hidDeviceMain and GetUsb is set.
 */
using HidLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SaiChe
{
    class USBShouSha
    {
        public int vid;
        public int pid;
        public HidDevice _hidDeviceMain;     //Hid设备
        public bool GetUsb = false;
        public bool AddEvent = false;
        public bool CloseFind = false;
        public void UsbConnect()
        {
            Thread th = new Thread(FindUSB);
            th.Start();
        }

        public void FindUSB()
        {
            while (!GetUsb && !CloseFind)
            {
                List<HidDevice> list = HidDevices.Enumerate().ToList();

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Attributes.VendorId == 0x3514 && list[i].Attributes.ProductId == 2)
                    {
                        Console.WriteLine("找到USB");
                        _hidDeviceMain = list[i];
                        GetUsb = true;
                        break;
                    }

                }
                // Runs even after a match, because break only leaves the for loop, so the search
                // thread ends about two seconds after GetUsb is set.
                Thread.Sleep(2000);
            }
        }
    }
}
