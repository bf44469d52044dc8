// Stand-in for the detector instrument (and its driver) that a configuration dialog talks to over send-receive:
// GetConfig answers from the instrument's description file, GetVirtualModeFiles and GetFirmwareFiles list its files.
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace DriverHost
{
    /// <summary>
    /// The folder holds instrument.xml (&lt;Instrument Address="..."&gt; with Model, ModelType, UVLamp, VISLamp, DACBoard)
    /// and the folders VirtualModeFiles and Firmware; DownloadFirmware accepts a file of the Firmware folder.
    /// </summary>
    public class StandInInstrument
    {
        private readonly string m_Folder;
        private readonly TextWriter m_Log;

        public StandInInstrument(string folder, TextWriter log)
        {
            m_Folder = folder;
            m_Log = log;
        }

        /// <summary>
        /// Each answer is a SendReceiveResponse element holding one child named after the request's
        /// root; for example, &lt;GetConfig&gt; is answered by
        /// &lt;SendReceiveResponse&gt;&lt;GetConfig&gt;…&lt;/GetConfig&gt;&lt;/SendReceiveResponse&gt;.
        /// A request that is not well-formed XML makes LoadXml throw.
        /// </summary>
        public string Answer(string request)
        {
            XmlDocument input = new XmlDocument();
            input.LoadXml(request);
            XmlDocument output = new XmlDocument();
            XmlElement response = output.CreateElement("SendReceiveResponse");
            output.AppendChild(response);
            XmlElement answer = output.CreateElement(input.DocumentElement.Name);
            response.AppendChild(answer);
            switch (input.DocumentElement.Name)
            {
                case "GetVirtualModeFiles":
                case "GetFirmwareFiles":
                    // Both file listings share this branch: GetFirmwareFiles lists the Firmware
                    // folder under FirmwareFiles, and GetVirtualModeFiles lists VirtualModeFiles
                    // under an element of the same name.
                    string kind = input.DocumentElement.Name == "GetFirmwareFiles" ? "Firmware" : "VirtualModeFiles";
                    string folder = Path.Combine(m_Folder, kind);
                    XmlElement list = output.CreateElement(kind == "Firmware" ? "FirmwareFiles" : kind);
                    // A missing folder gives an empty list rather than an error, and the files are
                    // sorted by full path so the order is stable.
                    foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f) : Enumerable.Empty<string>())
                    {
                        XmlElement entry = output.CreateElement("File");
                        entry.AppendChild(output.CreateElement("Name")).InnerText = Path.GetFileName(file);
                        list.AppendChild(entry);
                    }
                    // The list takes the place of the answer element, so these replies carry
                    // FirmwareFiles or VirtualModeFiles directly under the response instead of the
                    // request's name.
                    response.ReplaceChild(list, answer);
                    break;
                case "GetConfig":
                    XmlElement instrument = LoadInstrument();
                    string address = input.DocumentElement.SelectSingleNode("USBAdress")?.InnerText;
                    // The request's USBAdress text must equal the instrument's Address attribute;
                    // a missing instrument.xml, a missing USBAdress element or a different address
                    // each answer Error true, and otherwise each child element of the instrument
                    // is copied in.
                    if (instrument == null || instrument.GetAttribute("Address") != address)
                        answer.AppendChild(output.CreateElement("Error")).InnerText = "true";
                    else
                        foreach (XmlNode child in instrument.ChildNodes.OfType<XmlElement>())
                            answer.AppendChild(output.ImportNode(child, true));
                    break;
                case "DownloadFirmware":
                    // Without a File element the name is empty and the path is the Firmware folder
                    // itself; File.Exists is false for a folder, so the answer is an error.
                    string image = Path.Combine(m_Folder, "Firmware", input.DocumentElement.SelectSingleNode("File")?.InnerText ?? string.Empty);
                    if (File.Exists(image)) answer.AppendChild(output.CreateElement("Done")).InnerText = "true";
                    else answer.AppendChild(output.CreateElement("Error")).InnerText = "no such firmware file";
                    break;
                default:
                    answer.AppendChild(output.CreateElement("Error")).InnerText = "true";
                    break;
            }
            // The log may be null; each request is written together with its answer.
            m_Log?.WriteLine("instrument: " + request + " -> " + output.OuterXml);
            return output.OuterXml;
        }

        private XmlElement LoadInstrument()
        {
            string path = Path.Combine(m_Folder, "instrument.xml");
            // The file is read again on each GetConfig, so changes to instrument.xml show up
            // without a restart.
            if (!File.Exists(path)) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc.DocumentElement;
        }
    }
}
