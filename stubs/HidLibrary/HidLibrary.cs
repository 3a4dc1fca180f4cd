// Replaces the HidLibrary package, which NuGet does not serve here. It holds only the members that
// USBConnect, USB2Connect, USBShouSha and MainWindow call, and hands the work on to HidSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HidSharp;

namespace HidLibrary
{
    public enum DeviceMode
    {
        Overlapped
    }

    [Flags]
    public enum ShareMode
    {
        ShareRead = 1,
        ShareWrite = 2
    }

    public static class HidDevices
    {
        /// <summary>
        /// Every HID device that HidSharp lists now.
        /// </summary>
        public static IEnumerable<HidDevice> Enumerate()
        {
            return DeviceList.Local.GetHidDevices().Select(device => new HidDevice(device));
        }
    }

    public class HidDeviceAttributes
    {
        public int VendorId;
        public int ProductId;
    }

    public class HidDeviceCapabilities
    {
        public short InputReportByteLength;
    }

    /// <summary>
    /// One report: ReportId is the report's first byte and Data the bytes after it.
    /// </summary>
    public class HidReport
    {
        public byte ReportId;
        public byte[] Data;
    }

    public class HidDevice
    {
        private readonly HidSharp.HidDevice device;
        private HidStream stream;
        private bool monitorDeviceEvents;
        private bool wasConnected;
        private bool wasOpen;

        public HidDeviceAttributes Attributes;
        public HidDeviceCapabilities Capabilities;

        public event Action Inserted;
        public event Action Removed;

        internal HidDevice(HidSharp.HidDevice device)
        {
            this.device = device;
            Attributes = new HidDeviceAttributes() { VendorId = device.VendorID, ProductId = device.ProductID };
            Capabilities = new HidDeviceCapabilities() { InputReportByteLength = (short)device.GetMaxInputReportLength() };
        }

        public string DevicePath
        {
            get { return device.DevicePath; }
        }

        public bool IsOpen
        {
            get { return stream != null; }
        }

        /// <summary>
        /// True while the device is still listed.
        /// </summary>
        public bool IsConnected
        {
            get { return DeviceList.Local.GetHidDevices().Any(listed => listed.DevicePath == DevicePath); }
        }

        /// <summary>
        /// HidSharp opens devices shared and with overlapped I/O, which is what the callers ask for.
        /// A device that cannot be opened leaves IsOpen false.
        /// </summary>
        public void OpenDevice(DeviceMode readMode, DeviceMode writeMode, ShareMode shareMode)
        {
            if (device.TryOpen(out stream))
            {
                stream.ReadTimeout = Timeout.Infinite;
            }
        }

        /// <summary>
        /// While true, Inserted and Removed are raised when the device comes back or goes away. An
        /// open device is closed when it goes away and opened again when it comes back.
        /// </summary>
        public bool MonitorDeviceEvents
        {
            get { return monitorDeviceEvents; }
            set
            {
                if (value == monitorDeviceEvents)
                {
                    return;
                }
                monitorDeviceEvents = value;
                if (value)
                {
                    wasConnected = IsConnected;
                    DeviceList.Local.Changed += DeviceList_Changed;
                }
                else
                {
                    DeviceList.Local.Changed -= DeviceList_Changed;
                }
            }
        }

        private void DeviceList_Changed(object sender, DeviceListChangedEventArgs e)
        {
            bool connected = IsConnected;
            if (connected == wasConnected)
            {
                return;
            }
            wasConnected = connected;
            if (connected)
            {
                if (wasOpen)
                {
                    OpenDevice(DeviceMode.Overlapped, DeviceMode.Overlapped, ShareMode.ShareRead | ShareMode.ShareWrite);
                }
                Inserted?.Invoke();
            }
            else
            {
                wasOpen = IsOpen;
                stream?.Dispose();
                stream = null;
                Removed?.Invoke();
            }
        }

        /// <summary>
        /// Waits for one input report off the caller's thread and calls back with it. A failed
        /// read (the device closed or gone) calls nothing back.
        /// </summary>
        public void ReadReport(Action<HidReport> callback)
        {
            HidStream readStream = stream;
            ThreadPool.QueueUserWorkItem(state =>
            {
                byte[] buffer;
                try
                {
                    buffer = readStream.Read();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return;
                }
                callback(new HidReport() { ReportId = buffer[0], Data = buffer.Skip(1).ToArray() });
            });
        }

        public HidReport CreateReport()
        {
            return new HidReport() { Data = new byte[device.GetMaxOutputReportLength() - 1] };
        }

        /// <summary>
        /// Sends the report id, then Data padded with zeros to the device's output report length.
        /// </summary>
        public void WriteReport(HidReport report, int timeout)
        {
            byte[] buffer = new byte[device.GetMaxOutputReportLength()];
            buffer[0] = report.ReportId;
            Array.Copy(report.Data, 0, buffer, 1, report.Data.Length);
            stream.WriteTimeout = timeout;
            stream.Write(buffer);
        }
    }
}
