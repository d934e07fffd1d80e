// Stand-in for Microsoft.Management.Infrastructure (WMI, a Windows host service that these machines
// lack): answers the Win32_PnPEntity "Name LIKE" query of WeightScaleReaderService from a device
// list, one device name per line, that the scale stand-in (stubs/scale) writes. No list, no device.
using System.Text.RegularExpressions;

namespace Microsoft.Management.Infrastructure
{
    public class CimProperty
    {
        public object Value { get; set; }
    }

    public class CimInstance
    {
        public Dictionary<string, CimProperty> CimInstanceProperties { get; } = new Dictionary<string, CimProperty>();
    }

    public class CimSession : IDisposable
    {
        public static readonly string DeviceListPath = Path.Combine(Path.GetTempPath(), "DRAMEVAN-devices.txt");

        public static CimSession Create(string computerName) => new CimSession();

        public IEnumerable<CimInstance> QueryInstances(string namespaceName, string queryDialect, string queryExpression)
        {
            var like = Regex.Match(queryExpression, @"Name LIKE '((?:[^'\\]|\\.)*)'", RegexOptions.IgnoreCase);
            if (!like.Success || !File.Exists(DeviceListPath))
                yield break;

            // WQL LIKE: '%' is any text, '_' one character, '\' escapes the next character.
            string pattern = "^" + Regex.Replace(like.Groups[1].Value, @"\\(.)|%|_|[^\\%_]+", m =>
                m.Groups[1].Success ? Regex.Escape(m.Groups[1].Value)
                : m.Value == "%" ? ".*"
                : m.Value == "_" ? "."
                : Regex.Escape(m.Value)) + "$";

            foreach (string name in File.ReadAllLines(DeviceListPath))
            {
                if (!Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase))
                    continue;
                var instance = new CimInstance();
                instance.CimInstanceProperties["Name"] = new CimProperty { Value = name };
                instance.CimInstanceProperties["Caption"] = new CimProperty { Value = name };
                yield return instance;
            }
        }

        public void Dispose()
        {
        }
    }
}
