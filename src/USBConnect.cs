/*
 * Polls the HID devices on a background thread every two seconds. Each pass rebuilds path from the
 * devices with one fixed vendor and product ID, then takes the first device matching the
 * configured vid and pid. A match sets _hidDeviceMain and GetUsb, which ends the loop; CloseFind
 * also stops it after the current pass.
 */
using HidLibrary;
using System.Collections.Generic;
using System.Linq;

namespace SaiChe
{
    class USBConnect
    {
        public int vid;
        public int pid;
        public HidDevice _hidDeviceMain;

        public bool GetUsb = false;
        public bool AddEvent = false;
        public bool CloseFind = false;

        public  List<string> path = new List<string>();

        public void UsbConnect()
        {
           System.Threading.Thread t = new System.Threading.Thread(FindUSB);
            t.Start();
        }

        
        public void FindUSB()
        {
            while (GetUsb != true && CloseFind != true)
            {
                // Cleared on each pass so path lists only devices present in the latest
                // enumeration.
                path.Clear();
                List<HidDevice> _deviceList = HidDevices.Enumerate().ToList();

                for (int i = 0; i < _deviceList.Count; i++)
                {
                    if (_deviceList[i].Attributes.VendorId == 0x483  &&  _deviceList[i].Attributes.ProductId ==0x5750)
                    {
                        path.Add(_deviceList[i].DevicePath);
                    }
                }

                for (int i = 0; i < _deviceList.Count; i++)
                {
                    if (_deviceList[i].Attributes.VendorId == vid  && _deviceList[i].Attributes.ProductId == pid)
                    {
                        _hidDeviceMain = _deviceList[i];
                        GetUsb = true;
                        break;
                    }
                }
                System.Threading.Thread.Sleep(2000);
            }

        }
    }
}
