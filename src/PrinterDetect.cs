using System;
using System.Management;

namespace TT_1000
{
    /// <summary>
    /// Looks for the USB device with the given vendor and product IDs among the Plug and Play
    /// devices that WMI lists.
    /// </summary>
    class PrinterDetect
    {
        int vendorID;
        int productID;

        public PrinterDetect(int vendorID, int productID)
        {
            this.vendorID = vendorID;
            this.productID = productID;
        }

        public bool USBTryMyDeviceConnection()
        {
            string ids = string.Format("VID_{0:X4}&PID_{1:X4}", vendorID, productID);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
            foreach (ManagementObject device in searcher.Get())
            {
                if (Convert.ToString(device["DeviceID"]).Contains(ids))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
