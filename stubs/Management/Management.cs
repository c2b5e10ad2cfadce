// Stand-in for WMI (System.Management), whose Mono version throws NotImplementedException.
// Only the members that braroRia calls. A Win32_SerialPort query answers the serial ports that
// this machine has announced: one line "DeviceID<TAB>Description" each in the file named by the
// environment variable EZ_SERIAL_PORTS. No file, no ports.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string deviceId, string description)
        {
            properties["DeviceID"] = deviceId;
            properties["Description"] = description;
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            properties.TryGetValue(propertyName, out value);
            return value;
        }
    }

    public class ManagementObjectSearcher
    {
        readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public List<ManagementObject> Get()
        {
            List<ManagementObject> result = new List<ManagementObject>();
            string file = Environment.GetEnvironmentVariable("EZ_SERIAL_PORTS");
            if (queryString.IndexOf("Win32_SerialPort", StringComparison.OrdinalIgnoreCase) < 0 || string.IsNullOrEmpty(file) || !File.Exists(file))
                return result;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('\t');
                if (fields.Length == 2)
                    result.Add(new ManagementObject(fields[0], fields[1]));
            }
            return result;
        }
    }
}
