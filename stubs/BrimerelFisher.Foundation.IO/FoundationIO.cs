// Stand-in for the acquisition software's file-IO library, which 023's AcquisitionServiceEmulation
// loads by name and drives through reflection: raw files and sequence files with their rows. The
// files are kept as plain XML documents; only the members that 023 calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BrimerelFisher.Foundation.IO
{
    public enum OpenFlag
    {
        Read = 0,
        Create = 1,
        CreateUnique = 2,
    }

    /// <summary>One row of a sequence: the files and sample data of one injection.</summary>
    public class SequenceRow : IDisposable
    {
        private readonly Dictionary<int, string> m_userText = new Dictionary<int, string>();

        public SequenceRow()
        {
            Barcode = CalibrationFile = CalibrationLevel = Comment = InstrumentMethodFile = Path = ProcessingMethodFile = RawFile = SampleId = SampleName = Vial = string.Empty;
            DilutionFactor = 1.0;
        }

        public string Barcode { get; set; }
        public string CalibrationFile { get; set; }
        public string CalibrationLevel { get; set; }
        public string Comment { get; set; }
        public double DilutionFactor { get; set; }
        public double InjectionVolume { get; set; }
        public string InstrumentMethodFile { get; set; }
        public double ISTDAmount { get; set; }
        public string Path { get; set; }
        public string ProcessingMethodFile { get; set; }
        public string RawFile { get; set; }
        public int Revision { get; set; }
        public int RowNumber { get; set; }
        public string SampleId { get; set; }
        public string SampleName { get; set; }
        public double SampleVolume { get; set; }
        public double SampleWeight { get; set; }
        public string Vial { get; set; }

        public string GetUserText(int index)
        {
            string text;
            return m_userText.TryGetValue(index, out text) ? text : string.Empty;
        }

        public bool SetUserText(int index, string text)
        {
            if (index < 0)
            {
                return false;
            }
            m_userText[index] = text;
            return true;
        }

        internal XElement ToXml()
        {
            return new XElement("Row",
                GetType().GetProperties().Where(p => p.CanWrite).Select(p => new XAttribute(p.Name, p.GetValue(this, null) ?? string.Empty)),
                m_userText.Select(u => new XElement("UserText", new XAttribute("Index", u.Key), u.Value)));
        }

        internal static SequenceRow FromXml(XElement element)
        {
            SequenceRow row = new SequenceRow();
            foreach (System.Reflection.PropertyInfo p in row.GetType().GetProperties().Where(p => p.CanWrite))
            {
                XAttribute a = element.Attribute(p.Name);
                if (a != null)
                {
                    p.SetValue(row, Convert.ChangeType(a.Value, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                }
            }
            foreach (XElement u in element.Elements("UserText"))
            {
                row.m_userText[(int)u.Attribute("Index")] = u.Value;
            }
            return row;
        }

        internal SequenceRow Copy()
        {
            return FromXml(ToXml());
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A sequence file: an ordered list of rows.</summary>
    public class Sequence : IDisposable
    {
        private readonly List<SequenceRow> m_rows = new List<SequenceRow>();
        private readonly Dictionary<int, string> m_labels = new Dictionary<int, string>();
        private readonly Dictionary<int, short> m_widths = new Dictionary<int, short>();
        private readonly Dictionary<int, short> m_positions = new Dictionary<int, short>();

        public int ColumnConfiguration { get; set; }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public string FileName { get; private set; }
        public bool IsError { get { return ErrorCode != 0; } }
        public int RowCount { get { return m_rows.Count; } }
        public string TrayConfiguration { get; set; }

        /// <summary>Read loads an existing file; Create starts a new one; CreateUnique also picks a free name.</summary>
        public bool Open(string name, OpenFlag flag)
        {
            m_rows.Clear();
            SetError(0, string.Empty);
            if (flag == OpenFlag.Read)
            {
                if (!File.Exists(name))
                {
                    return SetError(2, "File not found: " + name);
                }
                XElement root = XElement.Load(name);
                TrayConfiguration = (string)root.Attribute("Tray") ?? string.Empty;
                m_rows.AddRange(root.Elements("Row").Select(SequenceRow.FromXml));
            }
            else if (flag == OpenFlag.CreateUnique)
            {
                string directory = Path.GetDirectoryName(name), stem = Path.GetFileNameWithoutExtension(name), extension = Path.GetExtension(name);
                for (int i = 1; File.Exists(name); i++)
                {
                    name = Path.Combine(directory, stem + "_" + i + extension);
                }
            }
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(name))))
            {
                return SetError(3, "Path not found: " + name);
            }
            FileName = name;
            return true;
        }

        public bool Save()
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return SetError(1, "No file is open.");
            }
            new XElement("Sequence", new XAttribute("Tray", TrayConfiguration ?? string.Empty), m_rows.Select(r => r.ToXml())).Save(FileName);
            return true;
        }

        public int AddRow(SequenceRow row)
        {
            m_rows.Add(row.Copy());
            return m_rows.Count - 1;
        }

        public bool InsertRow(int index, SequenceRow row)
        {
            if (index < 0 || index > m_rows.Count)
            {
                return false;
            }
            m_rows.Insert(index, row.Copy());
            return true;
        }

        public bool UpdateRow(int index, SequenceRow row)
        {
            if (index < 0 || index >= m_rows.Count)
            {
                return false;
            }
            m_rows[index] = row.Copy();
            return true;
        }

        public bool DeleteRow(int index)
        {
            if (index < 0 || index >= m_rows.Count)
            {
                return false;
            }
            m_rows.RemoveAt(index);
            return true;
        }

        public SequenceRow GetRow(int index)
        {
            return index >= 0 && index < m_rows.Count ? m_rows[index].Copy() : null;
        }

        public bool RemoveAll()
        {
            m_rows.Clear();
            return true;
        }

        public short GetColumnWidth(int index)
        {
            short width;
            return m_widths.TryGetValue(index, out width) ? width : (short)0;
        }

        public bool SetColumnWidth(int index, short width)
        {
            m_widths[index] = width;
            return true;
        }

        public short GetTypeToColumnPosition(int index)
        {
            short position;
            return m_positions.TryGetValue(index, out position) ? position : (short)index;
        }

        public bool SetTypeToColumnPosition(int index, short position)
        {
            m_positions[index] = position;
            return true;
        }

        public string GetUserColumnLabel(int index)
        {
            string label;
            return m_labels.TryGetValue(index, out label) ? label : string.Empty;
        }

        public bool SetUserColumnLabel(int index, string label)
        {
            m_labels[index] = label;
            return true;
        }

        public void Close()
        {
            FileName = null;
        }

        public void Dispose()
        {
            Close();
        }

        private bool SetError(int code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
            return code == 0;
        }
    }

    /// <summary>
    /// A raw file: the sequence row of its run and the instrument methods stored in it. Save
    /// writes the file; while changes are not to be saved, Save(false) keeps the file as it is.
    /// </summary>
    public class RawFile : IDisposable
    {
        private SequenceRow m_row = new SequenceRow();
        private readonly List<XElement> m_methods = new List<XElement>();
        private int m_refreshCount;

        public RawFile()
        {
        }

        /// <summary>Opens an existing raw file for reading.</summary>
        public RawFile(string fileName)
        {
            if (!Open(fileName, OpenFlag.Read))
            {
                throw new FileNotFoundException("Raw file not found.", fileName);
            }
        }

        public bool ShouldSaveChanges { get; set; }
        public string FileName { get; private set; }
        public bool IsOpen { get { return FileName != null; } }

        public bool Open(string name, OpenFlag flag)
        {
            if (flag == OpenFlag.Read)
            {
                if (!File.Exists(name))
                {
                    return false;
                }
                XElement root = XElement.Load(name);
                XElement row = root.Element("Row");
                m_row = row != null ? SequenceRow.FromXml(row) : new SequenceRow();
                m_methods.Clear();
                m_methods.AddRange(root.Elements("Method"));
            }
            else
            {
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(name))))
                {
                    return false;
                }
                File.WriteAllText(name, string.Empty);
            }
            FileName = name;
            return true;
        }

        public bool UpdateSequenceRow(SequenceRow row)
        {
            if (!IsOpen || row == null)
            {
                return false;
            }
            m_row = row.Copy();
            return true;
        }

        public bool StoreMethod(string methodFilename, string[] descriptions, string[] storageNames)
        {
            if (!IsOpen || !File.Exists(methodFilename))
            {
                return false;
            }
            m_methods.Add(new XElement("Method", new XAttribute("File", methodFilename), Convert.ToBase64String(File.ReadAllBytes(methodFilename))));
            return true;
        }

        /// <summary>Saves during acquisition (inAcquisition) or when changes are to be saved.</summary>
        public bool Save(bool inAcquisition)
        {
            if (!IsOpen)
            {
                return false;
            }
            if (inAcquisition || ShouldSaveChanges)
            {
                new XElement("RawFile", new XAttribute("Refreshed", m_refreshCount), m_row.ToXml(), m_methods).Save(FileName);
            }
            return true;
        }

        /// <summary>Re-reads the file as the acquisition has written it so far.</summary>
        public bool RefreshViewOfFile()
        {
            if (!IsOpen || !File.Exists(FileName))
            {
                return false;
            }
            m_refreshCount++;
            return true;
        }

        public void Close()
        {
            FileName = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
