/*
 * Installs a printer from an .inf driver and runs a test print on a USB port. WMI finds the
 * printer by its configured driver name, and the spooler's EnumPorts lists the ports. The
 * constructor checks whether that printer exists and fills the port list, and Shown closes the
 * form if no USB port was counted. Installing and test printing each run on their own
 * BackgroundWorker: DoWork does the WMI and process work, while ProgressChanged and
 * RunWorkerCompleted update the controls on the UI thread. The test print writes the printer's
 * PortName through WMI, prints, waits, then reads ExtendedPrinterStatus, trying USB ports until
 * one reports idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using TT_1000.Properties;

namespace TT_1000
{
    public partial class FrmPrinterPort : Form
    {

        /// <summary>
        /// Running total of USB ports added by fillPortList. It is never reset, so after the list
        /// is filled again it counts ports from every fill. FrmPrinterPort_Shown reads it as zero
        /// or not zero.
        /// </summary>
        int counter = 0;
        /// <summary>
        /// Written by backgroundWorkerMain_DoWork on the worker thread.
        /// backgroundWorkerMain_RunWorkerCompleted reads it after the work ends to choose which
        /// buttons to show.
        /// </summary>
        bool PrinterInstalled = false;
        /// <summary>
        /// Shared by every WMI helper that builds a scope. Each helper replaces it with a fresh
        /// connected scope before querying, so no helper depends on a connection left by an earlier
        /// call.
        /// </summary>
        private static ManagementScope oManagementScope = null;
        public FrmPrinterPort()
        {
            InitializeComponent();
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and both workers report progress. The designer wires only DoWork, so the
            // progress and completion handlers are attached here.
            backgroundWorkerMain.WorkerReportsProgress = true;
            backgroundWorkerMain.WorkerSupportsCancellation = true;
            backgroundWorkerMain.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerMain_ProgressChanged);
            backgroundWorkerMain.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerMain_RunWorkerCompleted);
            
            backgroundWorkerTestPrint.WorkerReportsProgress = true;
            backgroundWorkerTestPrint.WorkerSupportsCancellation = true;
            backgroundWorkerTestPrint.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerTestPrint_ProgressChanged);
            backgroundWorkerTestPrint.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerTestPrint_RunWorkerCompleted);
           
            // The title label shows the configured printer name instead of the designer text.
            label6.Text = MyDafaultPrinterInfo.printerName;
            // Either branch fills the port list, and so sets counter, before the form is shown.
            // When the printer is missing, the test button and port list stay disabled until an
            // install completes.
            if (printerExist())
            {
                bt_install.Visible = false;
                button1.Enabled = true;
                fillPortList(getPrinterPort());
            }
            else
            {
                string message = "Attention! The printer has not been installed!" + Environment.NewLine;
                message += "Proceed with 'Install Printer'";
                MessageBox.Show(message);
                fillPortList(getPrinterPort());
                
                button1.Enabled = false;
                bt_install.Visible = true;
                bt_install.Enabled = true;
                label1.Visible = false;
                label2.Visible = false;
                label3.Visible = false;
                label4.Visible = false;
                lb_usbport.Enabled = false;
             }
            

        }



        /// <summary>
        /// Fires after the constructor has filled the list. A counter of zero means EnumPorts
        /// returned no port whose name contains "USB0", and the form closes itself after the
        /// message.
        /// </summary>
        private void FrmPrinterPort_Shown(object sender, EventArgs e)
        {
            if (counter == 0)
            {
                string message = "No available port found." + Environment.NewLine;
                message += "Connect the printer to the computer and turn it on." + Environment.NewLine;
                message += "Wait a few minutes for the USB port to be set.";
                MessageBox.Show(message);
                this.Close();
            }
        }

        /// <summary>
        /// Escapes a value for a single-quoted WQL string literal. Backslashes are doubled first:
        /// escaping quotes first would double the backslash just added before each quote. Example:
        /// a'b\c becomes a\'b\\c. Null is returned as is, and concatenating null gives an empty
        /// literal.
        /// </summary>
        static string escapeWql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// True as soon as WMI returns at least one Win32_Printer whose DriverName equals the
        /// configured driver name. The loop only tests whether the collection is non-empty.
        /// </summary>
        bool printerExist()
        {
            bool printerExist = false;
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE DriverName = '" + escapeWql(MyDafaultPrinterInfo.DriverName) + "'";
            ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection moc = mgmtObjSearcher.Get();
            foreach (ManagementObject mo in moc)
            {
                printerExist = true;
                break;
            }
            return printerExist;
        }

        /// <summary>
        /// Returns the Name of the first printer using the configured driver, or an empty string if
        /// there is none.
        /// </summary>
        string getPrinterNameFromDriverName()
        {
            string printerName = string.Empty;
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE DriverName = '" + escapeWql(MyDafaultPrinterInfo.DriverName) + "'";
            ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection moc = mgmtObjSearcher.Get();
            foreach (ManagementObject mo in moc)
            {
                printerName = mo["Name"].ToString();
                break;
            }
            return printerName;
        }

        /// <summary>
        /// Keeps the spooler ports whose names contain "USB0", in EnumPorts order. It is a
        /// substring test: "USB001" passes, "LPT1:" does not. If GetPortInfos failed, the result is
        /// empty.
        /// </summary>
        private List<string> getUSBPorts()
        {
            List<string> USBPorts = new List<string>();

            foreach (PortInfoResult pResult in GetPortInfos())
            {
                if (pResult.pPortName.Contains("USB0") == true)
                {
                    USBPorts.Add(pResult.pPortName);
                }
            }

            return USBPorts;
        }
        /// <summary>
        /// Rebuilds the list box with the USB ports and selects the one equal to selected. idx
        /// counts only the ports added, so it matches list box indexes. Example: COM1, USB001,
        /// USB002 with selected USB002 gives selIdx 1. With no match, nothing is selected.
        /// </summary>
        private void fillPortList(string selected)
        {
            lb_usbport.Items.Clear();
            int idx = 0;
            int selIdx = -1;
            foreach (PortInfoResult pResult in GetPortInfos())
            {
                if (pResult.pPortName.Contains("USB0") == true)
                {
                    counter++;

                    if (string.Equals(pResult.pPortName, selected))
                    {
                        selIdx = idx;
                    }
                    lb_usbport.Items.Add(pResult.pPortName);
                    idx++;
                }
            }
            if (selIdx != -1)
            {
                lb_usbport.SelectedIndex = selIdx;
            }
        }
        /// <summary>
        /// Returns the PortName of the matching printer. The loop has no break, so with several
        /// matches the last one wins. With none, the result is an empty string, which callers treat
        /// as "no printer".
        /// </summary>
        string getPrinterPort()
        {
            string printerPort = string.Empty;
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE DriverName = '" + escapeWql(MyDafaultPrinterInfo.DriverName) + "'";
            ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection moc = mgmtObjSearcher.Get();
            foreach (ManagementObject mo in moc)
            {
                printerPort = mo.Properties["PortName"].Value.ToString();
            }
            return printerPort;
        }

      


        /// <summary>
        /// Deletes every spooler job, on any printer, whose id equals printJobID. The default WMI
        /// scope is used, not oManagementScope.
        /// </summary>
        public bool CancelPrintJob(int printJobID)
        {
            bool result = false;

            try
            {
                string mgntQuery = "SELECT * FROM Win32_PrintJob";
                ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(mgntQuery);
                var mgntCollection = oManagementObjectSearcher.Get();
                foreach (ManagementObject mo in mgntCollection)
                {
                    string name = mo.Properties["Name"].Value.ToString();
                    // Win32_PrintJob names have the form "printer, jobId". A name without a comma
                    // throws, and the catch then returns false even if the job was already
                    // deleted.
                    int jobId = Convert.ToInt32(name.Split(',')[1]);
                    if (jobId == printJobID)
                    {
                        mo.Delete();
                        result = true;
                    }
                }
                // This is true only if the job was deleted.
                return result;
            }
            catch (Exception ex)
            {
                return false;
            }


            
        }
        /// <summary>
        /// Returns the first matching printer's ExtendedPrinterStatus, or -1 when no printer uses
        /// the configured driver. int.Parse throws if the property is null, and no caller but the
        /// test print's try blocks catches that.
        /// </summary>
        public int getPrinterStatus()
        {
            int printerStatus = -1;
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer WHERE DriverName = '" + escapeWql(MyDafaultPrinterInfo.DriverName) + "'");
            var printers = searcher.Get();
            foreach (ManagementObject printer in printers)
            {
                printerStatus = int.Parse(printer["ExtendedPrinterStatus"].ToString());
                break;
            }
            return printerStatus;
        }

        /// <summary>
        /// Takes every printer with the configured driver online, points it at portValue, and
        /// commits each change with Put. It returns the last printer's Name, which callers use as
        /// the PrinterName for printing. An empty string means either no match or a WMI failure.
        /// </summary>
        private string setPrinterPort(string portValue)
        {
            try
            {
                // Only the job with id 0, if there is one, is deleted before the port is changed.
                CancelPrintJob(0);
                string printerName = string.Empty;
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oSelectQuery = new SelectQuery();
                oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE DriverName = '" + escapeWql(MyDafaultPrinterInfo.DriverName) + "'";
                ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
                ManagementObjectCollection moc = mgmtObjSearcher.Get();
                foreach (ManagementObject mo in moc)
                {
                    mo.SetPropertyValue("WorkOffline", false);

                    mo.Properties["PortName"].Value = portValue;
                    printerName = mo.Properties["Name"].Value.ToString();
                    mo.Put();
                }
                return printerName;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Calls EnumPorts twice. The first call has a zero-size buffer and only reports the byte
        /// count needed in pcbNeeded; the second fills the buffer allocated from that count. The
        /// buffer holds pcReturned PORT_INFO_2 records one after another, and the loop steps by
        /// Marshal.SizeOf to copy each into managed form before finally frees the memory.
        /// </summary>
        public List<PortInfoResult> GetPortInfos()
        {
            int success;
            int pcbNeeded = 0;
            int pcReturned = 0;
            IntPtr pPorts = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            List<PortInfoResult> result = new List<PortInfoResult>();
            PORT_INFO_2[] portInfo2Arr = null;

            // The return value of this sizing call is ignored. Only pcbNeeded is used.
            success = EnumPorts("", 2, pPorts, 0, ref pcbNeeded, ref pcReturned);
            try
            {
                pPorts = Marshal.AllocHGlobal(pcbNeeded + 1);

                success = EnumPorts("", 2, pPorts, pcbNeeded, ref pcbNeeded, ref pcReturned);
                if (success != 0)
                {
                    buffer = pPorts;
                    portInfo2Arr = new PORT_INFO_2[pcReturned];
                    for (int i = 0; i < pcReturned; ++i)
                    {
                        // PtrToStructure turns the string pointers in each record into managed
                        // strings. This must finish before finally frees pPorts.
                        portInfo2Arr[i] = (PORT_INFO_2)Marshal.PtrToStructure(buffer, typeof(PORT_INFO_2));
                        buffer = (IntPtr)(buffer.ToInt64() + Marshal.SizeOf(typeof(PORT_INFO_2)));
                    }
                    buffer = IntPtr.Zero;
                }
                else
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // Copies each record into PortInfoResult, which has the same fields as
                // PORT_INFO_2.
                for (int i = 0; i < pcReturned; ++i)
                {
                    PortInfoResult info = new PortInfoResult();
                    info.pPortName = portInfo2Arr[i].pPortName;
                    info.pDescription = portInfo2Arr[i].pDescription;
                    info.fPortType = portInfo2Arr[i].fPortType;
                    info.pMonitorName = portInfo2Arr[i].pMonitorName;
                    info.Reserved = portInfo2Arr[i].Reserved;
                    result.Add(info);
                }
                // On any failure the method returns an empty list.
                return result;
            }
            catch (Exception ex)
            {
                // Console.ReadLine waits for a line on standard input before the method returns.
                Console.WriteLine(string.Format("Error getting available ports: {0}", ex.Message));
                Console.ReadLine();
                return result;
            }
            finally
            {
                // The buffer is freed on success, on failure and on exception alike. Resetting the
                // pointers keeps any later use of them from reaching freed memory.
                if (pPorts != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pPorts);
                    pPorts = IntPtr.Zero;
                    buffer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Uses the same two-call EnumPorts pattern as GetPortInfos, but returns only the port
        /// names, sorted with the default string comparer.
        /// </summary>
        public List<string> GetPortNames()
        {
            int success;
            int pcbNeeded = 0;
            int pcReturned = 0;
            IntPtr pPorts = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            List<string> portInfos = new List<string>();
            PORT_INFO_2[] portInfo2Arr = null;

            success = EnumPorts("", 2, pPorts, 0, ref pcbNeeded, ref pcReturned);
            try
            {
                pPorts = Marshal.AllocHGlobal(pcbNeeded + 1);

                success = EnumPorts("", 2, pPorts, pcbNeeded, ref pcbNeeded, ref pcReturned);
                if (success != 0)
                {
                    buffer = pPorts;
                    portInfo2Arr = new PORT_INFO_2[pcReturned];
                    for (int i = 0; i < pcReturned; ++i)
                    {
                        portInfo2Arr[i] = (PORT_INFO_2)Marshal.PtrToStructure(buffer, typeof(PORT_INFO_2));
                        buffer = (IntPtr)(buffer.ToInt64() + Marshal.SizeOf(typeof(PORT_INFO_2)));
                    }
                    buffer = IntPtr.Zero;
                }
                else
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                for (int i = 0; i < pcReturned; ++i)
                {
                    portInfos.Add(portInfo2Arr[i].pPortName);
                }
                portInfos.Sort();

                return portInfos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error getting available ports: {0}", ex.Message));
                Console.ReadLine();
                return portInfos;
            }
            finally
            {
                if (pPorts != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pPorts);
                    pPorts = IntPtr.Zero;
                    buffer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// The ANSI entry point is bound, so the structure's string fields are marshalled as ANSI.
        /// An empty server name enumerates the local machine's ports. A return of zero means
        /// failure, and SetLastError lets GetLastWin32Error report the cause.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPortsA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int EnumPorts(String pName, int Level, IntPtr lpbPorts, int cbBuf, ref int pcbNeeded, ref int pcReturned);

        /// <summary>
        /// The field order and types must match the native level-2 port record exactly, because
        /// GetPortInfos reads the records at Marshal.SizeOf strides.
        /// </summary>
        public struct PORT_INFO_2
        {
            public string pPortName;
            public string pMonitorName;
            public string pDescription;
            public PortType fPortType;
            internal int Reserved;
        }

        /// <summary>
        /// Bit flags with the values of the Win32 PORT_TYPE constants, so one port can combine
        /// them, such as write | read = 3.
        /// </summary>
        [Flags]
        public enum PortType
        {
            write = 0x1,
            read = 0x2,
            redirected = 0x4,
            net_attached = 0x8
        }

        public struct PortInfoResult
        {
            public string pPortName;
            public string pMonitorName;
            public string pDescription;
            public PortType fPortType;
            internal int Reserved;
        }

        /// <summary>
        /// Starts the test print only if PrinterDetect reports the device with the configured
        /// vendor and product IDs. The list box text goes to the worker as its argument.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            PrinterDetect PD = new PrinterDetect(MyDafaultPrinterInfo.VendorID, MyDafaultPrinterInfo.ProductID);
            if(PD.USBTryMyDeviceConnection())
            {
                string selectedPort = lb_usbport.GetItemText(lb_usbport.SelectedItem);
                backgroundWorkerTestPrint.RunWorkerAsync(selectedPort);
            }
            else
            {
                string message = "La stampante non è connessa!" + Environment.NewLine;
                message += "Assicurarsi che la stampante sia connessa al computer ed accesa!";
                MessageBox.Show(message);
            }
            
        }

        private void bt_chiudi_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Asks for confirmation, then starts the install worker. IsBusy prevents a second
        /// RunWorkerAsync while an install is running, which would throw.
        /// </summary>
        private void bt_install_Click(object sender, EventArgs e)
        {
            PrinterDetect PD = new PrinterDetect(MyDafaultPrinterInfo.VendorID, MyDafaultPrinterInfo.ProductID);
            if (PD.USBTryMyDeviceConnection())
            {
                string message = "Attenzione! l'installazione della stampante potrebbe" + Environment.NewLine;
                message += "richiedere un riavvio del computer!";
                message += " Continuare?";
                DialogResult result = MessageBox.Show(message, "", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes && !backgroundWorkerMain.IsBusy)
                {
                    backgroundWorkerMain.RunWorkerAsync();
                }
            }
            else
            {
                string message = "La stampante non è connessa!" + Environment.NewLine;
                message += "Assicurarsi che la stampante sia connessa al computer ed accesa!";
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Runs RUNDLL32 with the given arguments, waits for it to exit and returns its exit code.
        /// It returns -1 if starting or waiting throws. With UseShellExecute, Process.Start may
        /// return null, and the catch also turns that case into -1.
        /// </summary>
        private int ExecuteCommand(string command)
        {
            int exitCode = -1;
            ProcessStartInfo ProcessInfo = new ProcessStartInfo("RUNDLL32.EXE", command);
            ProcessInfo.CreateNoWindow = false;
            ProcessInfo.UseShellExecute = true;

            try
            {

                Process process = Process.Start(ProcessInfo);
                process.WaitForExit();
                exitCode = process.ExitCode;
                process.Close();
            }
            catch (Exception ex)
            {
            }

            return exitCode;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. It sets the buttons from PrinterInstalled
        /// and refills the port list, which also adds to counter again.
        /// </summary>
        private void backgroundWorkerMain_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bt_chiudi.Enabled = true;
            button1.Enabled = PrinterInstalled;
            lb_spinner.Visible = false;
            lb_spinner.Text = "";
            img_spinner.Visible = false;
            label2.Visible = true;
            bt_install.Visible = !PrinterInstalled;
            lb_usbport.Enabled = true;
            fillPortList(getPrinterPort());
        }

        /// <summary>
        /// The 0% report comes first, from DoWork, and disables Close and the test button until
        /// completion. Any failure while updating the controls is swallowed.
        /// </summary>
        private void backgroundWorkerMain_ProgressChanged(object sender, ProgressChangedEventArgs progressArgs)
        {
            try
            {
                if (progressArgs.ProgressPercentage == 0)
                {
                    bt_chiudi.Enabled = false;
                    button1.Enabled = false;
                }
                lb_spinner.Visible = true;
                string message = "Wait until the installation " + Environment.NewLine;
                message += "is completed";
                lb_spinner.Text = message;
                img_spinner.Visible = true;
                progressBar1.Value = progressArgs.ProgressPercentage;
                lbreport.Text = progressArgs.UserState.ToString();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Installs the printer on the first USB port found. The /if switch installs with
        /// PrintUIEntry: /b sets the printer name, /f the .inf path, /r the port and /m the driver
        /// model. The .inf is resolved against the current working directory, not the executable's
        /// folder. Only an exit code of -1 counts as failure.
        /// </summary>
        private void backgroundWorkerMain_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> USBPorts = getUSBPorts();
            if (USBPorts.Count > 0)
            {

                string report = "Installazione stampante " + MyDafaultPrinterInfo.printerName + " Printer in corso! Attendere prego ...";
                backgroundWorkerMain.ReportProgress(0, report);
                string iDriver = "\"" + Directory.GetCurrentDirectory() + "\\4BARCODE\\4BARCODE.inf\"";
                string command = " PRINTUI.DLL,PrintUIEntry /if /b \"" + MyDafaultPrinterInfo.printerName + "\" /f " + iDriver + " /r \"" + USBPorts[0] + "\" /m \"" + MyDafaultPrinterInfo.DriverName + "\"";
                int exitCode = ExecuteCommand(command);
                string finalmessage = string.Empty;
                if (exitCode == -1)
                {
                    finalmessage = "Problemi nell'istallazione della stampante!";
                    PrinterInstalled = false;
                }
                else
                {
                    finalmessage = "Installazione stampante " + MyDafaultPrinterInfo.printerName + " Printer terminata!";
                    PrinterInstalled = true;
                }
                backgroundWorkerMain.ReportProgress(100, finalmessage);

            }
            else
            {
                string message = "Attenzione! Dispositivo non trovato!" + Environment.NewLine;
                message += "Collegare la stampante al computer ed accenderla!";
                MessageBox.Show(message);
            }

        }
        /// <summary>
        /// The selected port arrives as e.Argument, but the test starts from the port the printer
        /// currently has. An empty result from getPrinterPort means no printer with the configured
        /// driver was found.
        /// </summary>
        private void backgroundWorkerTestPrint_DoWork(object sender, DoWorkEventArgs e)
        {
            string selectedPort = (string)e.Argument;
            string printerPort = getPrinterPort();
            if (!string.IsNullOrEmpty(printerPort))
            {
                performPrint_2(printerPort);
            }
            else
            {
                MessageBox.Show("Connect the printer to the computer and turn it on!");
            }
        }
        /// <summary>
        /// First prints on startPort. If the printer is not idle afterwards, it moves through the
        /// USB ports. Each attempt writes the port through WMI, sets the PrintDocument's printer
        /// name, sets the paper size and prints. It then sleeps about 14 s before reading the
        /// status.
        /// </summary>
        private void performPrint_2(string startPort)
        {

            backgroundWorkerTestPrint.ReportProgress(0, "Avvio..");
            bool stampaOK = false;

            // setPort holds the printer Name returned by WMI, not a port. It becomes the
            // PrintDocument's PrinterName.
            string setPort = setPrinterPort(startPort);

            if (!string.IsNullOrEmpty(setPort))
            {
                try
                {

                    // StandardPrintController prints without showing the "printing page" dialog of
                    // the default controller.
                    printDocument1.PrintController = new StandardPrintController();
                    string report = "Test stampante " + setPort + " su porta: " + startPort + " avviato attendere...";

                    backgroundWorkerTestPrint.ReportProgress(10, report);
                    System.Threading.Thread.Sleep(100);

                    printDocument1.PrinterSettings.PrinterName = setPort;
                    backgroundWorkerTestPrint.ReportProgress(20, report);
                    System.Threading.Thread.Sleep(100);
                    // PaperSize uses hundredths of an inch, so 98 by 213 is 0.98 by 2.13 inches.
                    printDocument1.DefaultPageSettings.PaperSize = new PaperSize("Custom", 98, 213);

                    backgroundWorkerTestPrint.ReportProgress(50, report);
                    System.Threading.Thread.Sleep(100);

                    printDocument1.Print();
                    report = "Test stampante " + setPort + " su porta: " + startPort + " inviato, IN ATTESA DI RISPOSTA...";
                    backgroundWorkerTestPrint.ReportProgress(50, report);
                    System.Threading.Thread.Sleep(14000);


                    int printerStatus = getPrinterStatus();
                    // Success is taken to be status 3 (idle) at this moment. Any other value, including
                    // -1 for a missing printer, leaves stampaOK false and starts the port loop.
                    if (printerStatus == 3)
                    {
                        stampaOK = true;
                        string finaleReport = "Test stampante " + setPort + " su porta: " + startPort + " Andato a buon fine!";
                        backgroundWorkerTestPrint.ReportProgress(100, finaleReport);
                    }

                }
                catch (Exception ex)
                {
                    stampaOK = false;
                    MessageBox.Show("Stampante  - " + setPort + " - Non trovata");
                }
            }
            else
            {
                // When the port could not be set, stampaOK is made true, so both the port loop and
                // the final "not found" message are skipped.
                stampaOK = true;
                MessageBox.Show("Stampante  - " + setPort + " - Non trovata");
            }
            
            if (stampaOK == false)
            {
                // Every USB port is tried in list order, including the one already tried above.
                // The loop stops at the first port that reports status 3, and each port costs
                // about 15.2 s of sleeps.
                List<string> USBPorts = getUSBPorts();
                foreach (string porta in USBPorts)
                {
                    // Every port in the loop is written to the same printer, so the last one tried
                    // stays set when no port reports idle.
                    string setPort_2 = setPrinterPort(porta);
                    if (!string.IsNullOrEmpty(setPort_2))
                    {
                        try
                        {
                            string report = "Test stampante " + setPort + " su porta: " + porta + " avviato attendere...";

                            backgroundWorkerTestPrint.ReportProgress(10, report);
                            System.Threading.Thread.Sleep(1000);

                            printDocument1.PrinterSettings.PrinterName = setPort_2;
                            backgroundWorkerTestPrint.ReportProgress(20, report);
                            System.Threading.Thread.Sleep(100);
                            printDocument1.DefaultPageSettings.PaperSize = new PaperSize("Custom", 98, 213);
                            backgroundWorkerTestPrint.ReportProgress(50, report);
                            System.Threading.Thread.Sleep(100);



                            printDocument1.Print();
                            report = "Test stampante " + setPort + " su porta: " + porta + " inviato, IN ATTESA DI RISPOSTA...";
                            backgroundWorkerTestPrint.ReportProgress(50, report);
                            System.Threading.Thread.Sleep(14000);
                            int printerStatus = getPrinterStatus();
                            if (printerStatus == 3)
                            {
                                stampaOK = true;
                                string finaleReport = "Test stampante " + setPort + " su porta: " + porta + " Andato a buon fine!";
                                backgroundWorkerTestPrint.ReportProgress(100, finaleReport);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            stampaOK = false;
                            MessageBox.Show("Stampante  - " + setPort_2 + " - Non trovata");
                        }
                    }
                    else
                    {
                        stampaOK = false;
                        MessageBox.Show("Stampante  - " + setPort_2 + " - Non trovata");
                    }
                }
            }

            // Reached only when neither the first attempt nor any USB port gave status 3.
            if (stampaOK == false)
            {
                MessageBox.Show("Stampante Non trovata");
            }

        }

        /// <summary>
        /// A single-port variant. It sets the port, sends one print and reports 100% right after
        /// Print returns, without waiting or checking the printer status.
        /// </summary>
        private void performPrint(string selectedPort)
        {
            backgroundWorkerTestPrint.ReportProgress(0, "Starting..");
            string setPort = setPrinterPort(selectedPort);
            if (!string.IsNullOrEmpty(setPort))
            {
                try
                {
                    backgroundWorkerTestPrint.ReportProgress(10, "set Printer Name");
                    System.Threading.Thread.Sleep(100);
                    printDocument1.PrinterSettings.PrinterName = setPort;
                    backgroundWorkerTestPrint.ReportProgress(20, "set document size");
                    System.Threading.Thread.Sleep(100);
                    printDocument1.DefaultPageSettings.PaperSize = new PaperSize("Custom", 98, 213);
                    backgroundWorkerTestPrint.ReportProgress(50, "send document to printer");
                    System.Threading.Thread.Sleep(100);
                    printDocument1.Print();
                    backgroundWorkerTestPrint.ReportProgress(100, "Test Sent");

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Printer  - " + setPort + " - Not found");
                }
            }
            else
            {
                MessageBox.Show("Printer  - " + setPort + " - Not found");
            }

        }

        /// <summary>
        /// Runs after the test worker ends, whether it succeeded or not, and enables the test
        /// button again.
        /// </summary>
        private void backgroundWorkerTestPrint_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            button1.Enabled = true;
        }
        /// <summary>
        /// Each report disables the test button, so it stays off while a test is running. UserState
        /// must be non-null, because ToString is called on it.
        /// </summary>
        private void backgroundWorkerTestPrint_ProgressChanged(object sender, ProgressChangedEventArgs progressArgs)
        {
            button1.Enabled = false;
            progressBar1.Value = progressArgs.ProgressPercentage;
            this.lbreport.Text = progressArgs.UserState.ToString();


        }
    }
}
