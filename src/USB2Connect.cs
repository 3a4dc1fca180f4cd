/*
 * Polls the HID devices on a background thread every two seconds until a device matching the
 * configured vid and pid is found whose DevicePath is not already in path, or until CloseFind is
 * set. A match is stored in _hidDeviceMain and sets GetUsb, which ends the loop. Set vid, pid and
 * path before calling UsbConnect.
 */
using HidLibrary;
using System.Collections.Generic;
using System.Linq;

namespace SaiChe
{
    class USB2Connect
    {
        public int vid;
        public int pid;
        public HidDevice _hidDeviceMain;

        public bool GetUsb = false;
        public bool AddEvent = false;
        public bool CloseFind = false;
        /// <summary>
        /// Reset for each candidate, then set true when the candidate's DevicePath equals an entry
        /// in path.
        /// </summary>
        private bool isEqual = false;

        public List<string> path = new List<string>();

        public void UsbConnect()
        {
           System.Threading.Thread t = new System.Threading.Thread(FindUSB);
            t.Start();
        }

        
        public void FindUSB()
        {
            while (GetUsb != true && CloseFind != true)
            {
                List<HidDevice> _deviceList = HidDevices.Enumerate().ToList();

                for (int i = 0; i < _deviceList.Count; i++)
                {
                    if (_deviceList[i].Attributes.VendorId == vid  && _deviceList[i].Attributes.ProductId == pid)
                    {
                        isEqual = false;
                        for (int j = 0; j < path.Count; j++)
                        {
                            if (_deviceList[i].DevicePath == path[j])
                            {
                                isEqual = true;
                            }
                        }
                        if (isEqual == false)
                        {
                            _hidDeviceMain = _deviceList[i];
                            GetUsb = true;
                            // The first unlisted match in enumeration order wins.
                            break;
                        }

                    }
                }
                // The sleep still runs after a match, so the thread exits about two seconds after
                // GetUsb becomes true.
                System.Threading.Thread.Sleep(2000);
            }

        }
    }
}
