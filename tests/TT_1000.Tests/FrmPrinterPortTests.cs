/*
 * Drives FrmPrinterPort end to end through its buttons, its private background workers and a few
 * of its public methods. Each test writes the stub's class files (ports, Win32_Printer,
 * Win32_PnPEntity) into its machine folder. It then checks what the form wrote back, the label
 * texts and the message boxes it showed. The print and cancel tests also set up real CUPS queues
 * with lpadmin and read them back with lpstat. Tests share the process environment and static
 * printer info, so parallel runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TT_1000;
using TT_1000.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the form on a machine folder of its own, with the stand-ins of stubs/ on PATH
// and CUPS as the spooler. The message boxes the form shows are answered Yes by a timer.
public class FrmPrinterPortTests : IDisposable
{
    static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
    static readonly string Printer = MyDafaultPrinterInfo.printerName;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh random folder, and
    /// Dispose removes it.
    /// </summary>
    readonly string machine = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
    /// <summary>
    /// A set is used because a box can still be open on a later tick and would otherwise be counted
    /// twice.
    /// </summary>
    readonly HashSet<Form> messages = new HashSet<Form>();
    /// <summary>
    /// A PnP row in PrinterDetect's format: VendorID 0x1234 and ProductID 0x1000 give
    /// "VID_1234&amp;PID_1000", on port USB002.
    /// </summary>
    readonly string device = "DeviceID=USB\\VID_" + MyDafaultPrinterInfo.VendorID.ToString("X4") + "&PID_" + MyDafaultPrinterInfo.ProductID.ToString("X4") + "\\1\tPortName=USB002";

    public FrmPrinterPortTests()
    {
        Directory.CreateDirectory(machine);
        Environment.SetEnvironmentVariable("STUBS_MACHINE", machine);
        // PATH persists across tests in the process, so the stubs folder is put in front only
        // once. The ':' separator assumes a Unix PATH.
        if (!Environment.GetEnvironmentVariable("PATH").StartsWith(Stubs))
        {
            Environment.SetEnvironmentVariable("PATH", Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
        }
        answer.Tick += (sender, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                messages.Add(box);
                // Setting DialogResult closes the modal box, which the form reads as the Yes
                // answer.
                box.DialogResult = DialogResult.Yes;
            }
        };
        answer.Start();
    }

    public void Dispose()
    {
        // The timer is stopped before the folder goes, so no tick reaches the next test.
        answer.Dispose();
        Directory.Delete(machine, true);
    }

    void Write(string file, params string[] lines)
    {
        File.WriteAllLines(Path.Combine(machine, file), lines);
    }

    string Read(string file)
    {
        return File.ReadAllText(Path.Combine(machine, file));
    }

    static string Run(string command, string arguments)
    {
        ProcessStartInfo start = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    static T Find<T>(Form form, string name) where T : Control
    {
        // The search includes nested controls. Single throws if the name matches no control or
        // more than one.
        return (T)form.Controls.Find(name, true).Single();
    }

    // Pumps the form's messages until the worker has ended and its RunWorkerCompleted has run.
    static void WaitFor(FrmPrinterPort form, string worker)
    {
        // The worker is read from a private field by name. A wrong name makes GetField return null
        // and the call throw.
        BackgroundWorker backgroundWorker = (BackgroundWorker)typeof(FrmPrinterPort).GetField(worker, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        // Pumps every 50 ms for up to 120 s. On timeout it returns without failing, and the
        // asserts that follow report the problem.
        for (DateTime end = DateTime.Now.AddSeconds(120); backgroundWorker.IsBusy && DateTime.Now < end; Thread.Sleep(50))
        {
            Application.DoEvents();
        }
        // A last pump dispatches whatever the completed handler left queued.
        Application.DoEvents();
    }

    FrmPrinterPort Show()
    {
        FrmPrinterPort form = new FrmPrinterPort();
        form.Show();
        // Pumping once lets the form's Load and Shown handlers run before the test acts.
        Application.DoEvents();
        return form;
    }

    string InstalledPrinter(string port)
    {
        // The test reads the file back as exact text, so this line sets the order of keys the
        // printer row must have.
        return "Name=" + Printer + "\tDriverName=" + MyDafaultPrinterInfo.DriverName + "\tPortName=" + port + "\tWorkOffline=False";
    }

    [Fact]
    public void Start_ListsTheUsbPortsAndSelectsThePrintersPort()
    {
        Write("ports", "LPT1:", "USB001", "USB002", "COM1:");
        Write("Win32_Printer", InstalledPrinter("USB002"));
        using (FrmPrinterPort form = Show())
        {
            ListBox ports = Find<ListBox>(form, "lb_usbport");
            // Only the USB entries are listed, in file order; LPT1: and COM1: are left out.
            Assert.Equal(new[] { "USB001", "USB002" }, ports.Items.Cast<string>());
            Assert.Equal("USB002", ports.SelectedItem);
            Assert.Equal(Printer, Find<Label>(form, "label6").Text);
            Assert.True(Find<Button>(form, "button1").Enabled);
            Assert.Empty(messages);
        }
    }

    [Fact]
    public void Start_Rules()
    {
        // A driver name with a quote and a backslash still finds its printer.
        string driver = MyDafaultPrinterInfo.DriverName;
        // The stub's WHERE literal accepts a quote or backslash only as an escaped pair, so this
        // checks that the form's lookup by driver still matches.
        MyDafaultPrinterInfo.DriverName = "TT1000 'Label' \\ Printer";
        try
        {
            Write("ports", "USB002", "COM1:", "LPT1:", "USB001");
            Write("Win32_Printer", InstalledPrinter("USB001"));
            using (FrmPrinterPort form = new FrmPrinterPort())
            {
                Assert.True(Find<Button>(form, "button1").Enabled);
                // There is no Win32_PnPEntity file, so no device sits on USB001 and the stub gives
                // 7 (offline).
                Assert.Equal(7, form.getPrinterStatus());
                // GetPortNames returns every port sorted: USB002, COM1:, LPT1:, USB001 becomes
                // COM1:, LPT1:, USB001, USB002.
                Assert.Equal(new[] { "COM1:", "LPT1:", "USB001", "USB002" }, form.GetPortNames());
            }
        }
        finally
        {
            // DriverName is static and shared by later tests, so it is restored even when an
            // assert fails.
            MyDafaultPrinterInfo.DriverName = driver;
        }

        // No USB port: the list stays empty, and once shown the window says so and closes.
        Write("ports", "LPT1:", "COM1:");
        Write("Win32_Printer", InstalledPrinter("USB001"));
        using (FrmPrinterPort form = new FrmPrinterPort())
        {
            Assert.Empty(Find<ListBox>(form, "lb_usbport").Items);
            form.Show();
            // Gives the form up to 20 × 50 ms = 1 s to show its box, get the Yes and close itself.
            for (int i = 0; i < 20 && !form.IsDisposed; i++, Thread.Sleep(50))
            {
                Application.DoEvents();
            }
            Assert.Single(messages);
            Assert.True(form.IsDisposed);
        }

        // The ports can't be listed: both lists are empty.
        File.Delete(Path.Combine(machine, "ports"));
        // A directory in place of the ports file makes reading the ports fail.
        Directory.CreateDirectory(Path.Combine(machine, "ports"));
        using (FrmPrinterPort form = new FrmPrinterPort())
        {
            Assert.Empty(Find<ListBox>(form, "lb_usbport").Items);
            Assert.Empty(form.GetPortNames());
        }
    }

    [Fact]
    public void Close_ClosesTheWindow()
    {
        Write("ports", "USB001");
        Write("Win32_Printer", InstalledPrinter("USB001"));
        FrmPrinterPort form = Show();
        Find<Button>(form, "bt_chiudi").PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void Install_InstallsThePrinterOnTheFirstUsbPort()
    {
        // Removes any queue left by an earlier run, so the install starts from nothing.
        Run("lpadmin", "-x " + Printer);
        Write("ports", "LPT1:", "USB001", "USB002");
        Write("Win32_PnPEntity", device);
        using (FrmPrinterPort form = Show())
        {
            Find<Button>(form, "bt_install").PerformClick();
            WaitFor(form, "backgroundWorkerMain");
            // The device is on USB002, yet the printer must land on USB001, the first USB port in
            // the list.
            Assert.Equal(InstalledPrinter("USB001"), Read("Win32_Printer").Trim());
            Assert.Contains("printer " + Printer + " ", Run("lpstat", "-p " + Printer));
            Assert.Equal("Installazione stampante " + Printer + " Printer terminata!", Find<Label>(form, "lbreport").Text);
            Assert.False(Find<Button>(form, "bt_install").Visible);
            Assert.Equal(2, messages.Count);
        }
    }

    [Fact]
    public void Install_WithoutTheDevice_InstallsNothing()
    {
        // No Win32_PnPEntity file, so PrinterDetect finds no device.
        Write("ports", "USB001");
        using (FrmPrinterPort form = Show())
        {
            Find<Button>(form, "bt_install").PerformClick();
            WaitFor(form, "backgroundWorkerMain");
            Assert.False(File.Exists(Path.Combine(machine, "Win32_Printer")));
            Assert.Equal(2, messages.Count);
        }
    }

    [Fact]
    public void PrintTest_FindsThePortTheDeviceIsOn()
    {
        // A queue that prints to /dev/null completes jobs without hardware; -E enables it.
        Run("lpadmin", "-p " + Printer + " -E -v file:/dev/null");
        // Counts the completed-job lines before the test, so growth shows a job went through.
        int completed = Run("lpstat", "-W completed -o " + Printer).Split('\n').Length;
        Write("ports", "USB001", "USB002");
        Write("Win32_Printer", InstalledPrinter("USB001"));
        Write("Win32_PnPEntity", device);
        using (FrmPrinterPort form = Show())
        {
            Find<Button>(form, "button1").PerformClick();
            WaitFor(form, "backgroundWorkerTestPrint");
            // The printer starts on USB001 and the test moves it to USB002, where the device is.
            Assert.Equal(InstalledPrinter("USB002"), Read("Win32_Printer").Trim());
            Assert.Equal("Test stampante " + Printer + " su porta: USB002 Andato a buon fine!", Find<Label>(form, "lbreport").Text);
            Assert.True(Run("lpstat", "-W completed -o " + Printer).Split('\n').Length > completed);
            Assert.Empty(messages);
        }
    }

    [Fact]
    public void PrintTest_WithoutTheDevice_PrintsNothing()
    {
        Write("ports", "USB001");
        Write("Win32_Printer", InstalledPrinter("USB001"));
        using (FrmPrinterPort form = Show())
        {
            Find<Button>(form, "button1").PerformClick();
            WaitFor(form, "backgroundWorkerTestPrint");
            // "-" means the report label was never updated.
            Assert.Equal("-", Find<Label>(form, "lbreport").Text);
            Assert.Single(messages);
        }
    }

    [Fact]
    public void CancelPrintJob_And_GetPrinterStatus()
    {
        Run("lpadmin", "-p " + Printer + " -E -v file:/dev/null");
        // A second queue checks that cancelling touches only the TT1000 queue.
        Run("lpadmin", "-p Other -E -v file:/dev/null");
        Write("ports", "USB001");
        using (FrmPrinterPort form = new FrmPrinterPort())
        {
            // With no Win32_Printer file there is no printer to report, which gives -1.
            Assert.Equal(-1, form.getPrinterStatus());
            // Disabled queues hold their jobs, so they stay pending long enough to be cancelled.
            Run("cupsdisable", Printer + " Other");
            try
            {
                // lp answers "request id is QUEUE-ID (1 file(s))".
                string job = Run("lp", "-d " + Printer + " " + Path.Combine(machine, "ports")).Split(' ')[3];
                Run("lp", "-d Other " + Path.Combine(machine, "ports"));
                // No job has id 0, so nothing is cancelled.
                Assert.False(form.CancelPrintJob(0));
                // The id is the part after the last dash of "QUEUE-ID".
                Assert.True(form.CancelPrintJob(int.Parse(job.Substring(job.LastIndexOf('-') + 1))));
                Assert.Equal("", Run("lpstat", "-o " + Printer));
                Assert.NotEqual("", Run("lpstat", "-o Other"));
            }
            finally
            {
                // Later tests need the queue enabled and no Other queue, so this runs even when an
                // assert fails.
                Run("cupsenable", Printer);
                Run("lpadmin", "-x Other");
            }
        }
    }
}
