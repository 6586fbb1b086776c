namespace TT_1000.Properties
{
    /// <summary>
    /// The printer that the form installs and tests: the queue name, the driver model and the
    /// USB vendor and product IDs of the device.
    /// </summary>
    public static class MyDafaultPrinterInfo
    {
        public static string printerName = "TT1000";
        public static string DriverName = "TT1000 Label Printer";
        public static int VendorID = 0x1234;
        public static int ProductID = 0x1000;
    }
}
