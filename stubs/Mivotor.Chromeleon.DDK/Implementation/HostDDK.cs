// Stand-in for the host system's DDK V1 (the controller's side of IDDK): devices, data types, the audit trail and licences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public partial class AuditEntry
    {
        public AuditEntry(string source, AuditLevel level, string text) { Source = source; Level = level; Text = text; }
        public string Source { get; private set; }
        public AuditLevel Level { get; private set; }
        public string Text { get; private set; }

        /// <summary>Error: the low severity bits hold Error or Abort.</summary>
        public bool IsError { get { return ((int)Level & 0xC) != 0; } }
        public bool IsAbort { get { return ((int)Level & 0x8) != 0; } }

        public override string ToString()
        {
            string severity = IsAbort ? "ABORT" : IsError ? "ERROR" : ((int)Level & 0x2) != 0 ? "WARNING" : "info";
            return string.Format("audit [{0}] {1}: {2}", severity, Source, Text);
        }
    }

    /// <summary>The controller's side of the DDK that one driver is given.</summary>
    public partial class HostDDK : IDDK
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<LicenseFeature, int> m_Licenses = new Dictionary<LicenseFeature, int>();

        public HostDDK(TextWriter output)
        {
            Output = output;
            DataDirectory = Path.Combine(Path.GetTempPath(), "DriverHost");
        }

        public TextWriter Output { get; set; }
        public string DataDirectory { get; set; }
        public List<HostDevice> Devices { get; } = new List<HostDevice>();
        public List<AuditEntry> AuditTrail { get; } = new List<AuditEntry>();
        public List<string> Lines { get; } = new List<string>();
        public bool DisconnectRequested { get; set; }

        public IDevice CreateDevice(string name, string helpText)
        {
            HostDevice device = new HostDevice(this, name, helpText);
            Devices.Add(device);
            return device;
        }

        public ITypeInt CreateInt(int minimum, int maximum) { return new HostTypeInt(minimum, maximum); }
        public ITypeDouble CreateDouble(double minimum, double maximum, int precision) { return new HostTypeDouble(minimum, maximum, precision); }
        public ITypeString CreateString(int maxLength) { return new HostTypeString(maxLength); }

        public void AuditMessage(AuditLevel level, string text) { WriteAudit(null, level, text); }

        public void Disconnect()
        {
            DisconnectRequested = true;
            Print("driver asks to be disconnected");
        }

        /// <summary>Grants a licence feature. Only a test's own call does this: the controller holds none.</summary>
        public void GrantLicenseFeature(LicenseFeature feature, int count) { m_Licenses[feature] = count; }

        public int LicenseCount(LicenseFeature feature)
        {
            int count;
            return m_Licenses.TryGetValue(feature, out count) ? count : 0;
        }

        public void WriteAudit(HostDevice device, AuditLevel level, string text)
        {
            AuditEntry entry = new AuditEntry(device == null ? "driver" : device.Name, level, text);
            lock (m_Lock) AuditTrail.Add(entry);
            Print(entry.ToString());
        }

        public void Print(string line)
        {
            lock (m_Lock)
            {
                Lines.Add(line);
                if (Output != null) Output.WriteLine(line);
            }
        }

        internal void OnPropertyUpdated(HostProperty property) { Print("update " + property.Path + " = " + property.ValueText); }

        /// <summary>How many audit entries so far, to see whether a step added errors.</summary>
        public int AuditCount { get { lock (m_Lock) return AuditTrail.Count; } }

        public IEnumerable<AuditEntry> AuditSince(int index)
        {
            lock (m_Lock) return AuditTrail.Skip(index).ToList();
        }

        /// <summary>Finds a symbol by its path (Device.Struct.Name); a struct path gives the struct itself.</summary>
        public HostSymbol FindSymbol(string path)
        {
            string[] parts = path.Split('.');
            HostSymbol symbol = Devices.FirstOrDefault(d => string.Equals(d.Name, parts[0], StringComparison.OrdinalIgnoreCase));
            for (int i = 1; i < parts.Length && symbol != null; i++)
                symbol = symbol is HostStruct s ? s.Find(parts[i]) : null;
            return symbol;
        }

        /// <summary>Finds a property by its path; a struct path stands for the struct's DefaultSetProperty.</summary>
        public HostProperty FindProperty(string path)
        {
            HostSymbol symbol = FindSymbol(path);
            return symbol as HostProperty ?? (symbol as HostStruct)?.DefaultSetProperty as HostProperty;
        }
    }
}
