// Stand-in for WMI, the Windows service behind System.Management: off Windows there is no WMI, and
// Mono's System.Management throws NotImplementedException. Only what GetAntiViruInfo calls is here.
// "SELECT * FROM Class" hands back the instances written in the file Class.txt in the folder that
// the environment variable WMI_STUB_DIR names: one instance a block of name=value lines, the blocks
// parted by a blank line. A whole number comes back as uint, anything else as a string, and a
// property written with no value, or one the block lacks, as null. The scope is not read; a class
// without a file is an invalid class.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class PropertyData
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ManagementObject
    {
        public List<PropertyData> Properties { get; } = new List<PropertyData>();

        public object this[string propertyName]
        {
            get
            {
                foreach (PropertyData data in Properties)
                {
                    if (data.Name == propertyName)
                    {
                        return data.Value;
                    }
                }
                return null;
            }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Runs the query again on each call, as WMI does.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string className = query.Substring(query.ToUpper().LastIndexOf(" FROM ") + 6).Trim();
            string folder = Environment.GetEnvironmentVariable("WMI_STUB_DIR");
            string file = Path.Combine(folder ?? "", className + ".txt");
            if (string.IsNullOrEmpty(folder) || !File.Exists(file))
            {
                throw new ManagementException("Invalid class: " + className);
            }

            ManagementObjectCollection instances = new ManagementObjectCollection();
            ManagementObject instance = null;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (pos < 0)
                {
                    instance = null;
                    continue;
                }
                if (instance == null)
                {
                    instance = new ManagementObject();
                    instances.Add(instance);
                }
                string value = line.Substring(pos + 1).Trim();
                uint number;
                instance.Properties.Add(new PropertyData
                {
                    Name = line.Substring(0, pos).Trim(),
                    Value = value.Length == 0 ? null : uint.TryParse(value, out number) ? (object)number : value
                });
            }
            return instances;
        }
    }
}
