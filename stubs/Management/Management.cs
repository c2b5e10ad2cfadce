// Stand-in for WMI (System.Management), whose Mono version throws NotImplementedException.
// Only the members that braroRia calls. A Win32_SerialPort query answers the serial ports that
// this machine has announced: one line "DeviceID<TAB>Description" each in the file named by the
// environment variable EZ_SERIAL_PORTS. No file, no ports. Nothing here holds an unmanaged
// resource, so Dispose only lets callers dispose as they must with the real one.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject : IDisposable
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

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        internal readonly List<ManagementObject> objects = new List<ManagementObject>();

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection result = new ManagementObjectCollection();
            string file = Environment.GetEnvironmentVariable("EZ_SERIAL_PORTS");
            if (queryString.IndexOf("Win32_SerialPort", StringComparison.OrdinalIgnoreCase) < 0 || string.IsNullOrEmpty(file) || !File.Exists(file))
                return result;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('\t');
                if (fields.Length == 2)
                    result.objects.Add(new ManagementObject(fields[0], fields[1]));
            }
            return result;
        }

        public void Dispose()
        {
        }
    }
}
