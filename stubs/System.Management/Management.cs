// Stand-in for Windows' WMI (System.Management): the classes the program calls, answering from
// the machine folder named by STUBS_MACHINE. Each class kept on disk is a file named after it,
// one object a line, its properties as Name=Value pairs separated by tabs. Win32_PrintJob is
// CUPS's queue of jobs not yet completed.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementPath
    {
        public static ManagementPath DefaultPath { get; } = new ManagementPath();
    }

    public class ManagementScope
    {
        public ManagementScope(ManagementPath path)
        {
        }

        /// <summary>
        /// Connect does nothing in this stub, where WMI binds the scope to its namespace on the
        /// machine.
        /// </summary>
        public void Connect()
        {
        }
    }

    public class SelectQuery
    {
        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher
    {
        static readonly Regex Select = new Regex(@"^SELECT \* FROM (\w+)(?: WHERE (\w+) = '((?:[^'\\]|\\.)*)')?$", RegexOptions.IgnoreCase);
        readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// The scope is ignored here, and every query runs against the STUBS_MACHINE folder.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query) : this(query.QueryString)
        {
        }

        /// <summary>
        /// Only "SELECT * FROM class" with at most one "WHERE property = 'literal'" is understood,
        /// matched without regard to case. Anything else throws NotSupportedException, where WMI
        /// accepts full WQL.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = Select.Match(queryString.Trim());
            if (!match.Success)
            {
                throw new NotSupportedException("Query not understood: " + queryString);
            }
            string className = match.Groups[1].Value;
            IEnumerable<ManagementObject> objects = className == "Win32_PrintJob" ? ManagementObject.PrintJobs() : ManagementObject.Load(className);
            if (match.Groups[2].Success)
            {
                string literal = Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1");
                objects = objects.Where(o => string.Equals(Convert.ToString(o.Properties[match.Groups[2].Value].Value), literal, StringComparison.OrdinalIgnoreCase));
            }
            return new ManagementObjectCollection(objects.ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }

    public class PropertyDataCollection
    {
        internal readonly Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>();

        public PropertyData this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObject
    {
        readonly string className;
        readonly int line;

        ManagementObject(string className, int line, IEnumerable<KeyValuePair<string, string>> values)
        {
            this.className = className;
            this.line = line;
            foreach (KeyValuePair<string, string> value in values)
            {
                // Every value is kept as a string, so WorkOffline reads as "False" here, where WMI
                // gives a Boolean.
                Properties.properties[value.Key] = new PropertyData { Value = value.Value };
            }
        }

        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string propertyName]
        {
            get
            {
                // ExtendedPrinterStatus is computed here from WorkOffline and the PnP entities on
                // the printer's port, and returned as an int, where WMI reports the spooler's own
                // status.
                if (className == "Win32_Printer" && propertyName == "ExtendedPrinterStatus")
                {
                    // 3 (idle) when the printer is online and the device sits on its port, else 7 (offline).
                    bool offline = string.Equals(Convert.ToString(Properties["WorkOffline"].Value), "True", StringComparison.OrdinalIgnoreCase);
                    string port = Convert.ToString(Properties["PortName"].Value);
                    bool device = Load("Win32_PnPEntity").Any(d => d.Properties.properties.ContainsKey("PortName") && Convert.ToString(d.Properties["PortName"].Value) == port);
                    return !offline && device ? 3 : 7;
                }
                return Properties[propertyName].Value;
            }
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            Properties[propertyName].Value = propertyValue;
        }

        public void Put()
        {
            string[] lines = File.ReadAllLines(ClassFile(className));
            lines[line] = string.Join("\t", Properties.properties.Select(p => p.Key + "=" + p.Value.Value));
            File.WriteAllLines(ClassFile(className), lines);
        }

        /// <summary>
        /// Every object is treated as a print job and cancelled through CUPS, where WMI deletes the
        /// instance of whatever class it belongs to.
        /// </summary>
        public void Delete()
        {
            // The job's Name is "queue, id"; CUPS job ids are unique across queues.
            Cups("cancel", Convert.ToString(Properties["Name"].Value).Split(',')[1].Trim());
        }

        static string ClassFile(string className)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("STUBS_MACHINE") ?? ".", className);
        }

        internal static IEnumerable<ManagementObject> Load(string className)
        {
            string file = ClassFile(className);
            string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    yield return new ManagementObject(className, i, lines[i].Split('\t').Select(pair => pair.Split(new[] { '=' }, 2)).Select(p => new KeyValuePair<string, string>(p[0], p.Length > 1 ? p[1] : "")));
                }
            }
        }

        // lpstat -o lists the jobs not yet completed as "queue-id user size date".
        internal static IEnumerable<ManagementObject> PrintJobs()
        {
            foreach (string job in Cups("lpstat", "-o").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string jobId = job.Split(' ')[0];
                int dash = jobId.LastIndexOf('-');
                yield return new ManagementObject("Win32_PrintJob", -1, new Dictionary<string, string>
                {
                    { "Name", jobId.Substring(0, dash) + ", " + jobId.Substring(dash + 1) },
                });
            }
        }

        static string Cups(string command, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
