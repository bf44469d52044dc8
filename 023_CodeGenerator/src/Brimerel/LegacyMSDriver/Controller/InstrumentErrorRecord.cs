using System;
using System.Xml;
using Mivotor.Chromeleon.Symbols;

namespace Brimerel.LegacyMSDriver.Controller
{
    /// <summary>
    /// One error record that the VI reports, such as
    /// &lt;errorRecord seqNo="10695" time="11:44:27" severity="error"&gt;&lt;errorMsg&gt;text&lt;/errorMsg&gt;&lt;/errorRecord&gt;.
    /// The severity gives the audit level: error, warning, anything else a message.
    /// </summary>
    public class InstrumentErrorRecord
    {
        public InstrumentErrorRecord(XmlNode node)
        {
            AuditLevel = AuditLevel.Message;
            ErrorText = string.Empty;
            XmlAttribute severity = node.Attributes == null ? null : node.Attributes["severity"];
            if (severity != null)
            {
                if (string.Equals(severity.Value, "error", StringComparison.OrdinalIgnoreCase))
                {
                    AuditLevel = AuditLevel.Error;
                }
                else if (string.Equals(severity.Value, "warning", StringComparison.OrdinalIgnoreCase))
                {
                    AuditLevel = AuditLevel.Warning;
                }
            }
            XmlNode message = node.SelectSingleNode("errorMsg");
            ErrorText = (message != null ? message.InnerText : node.InnerText).Trim();
        }

        public AuditLevel AuditLevel { get; private set; }

        public string ErrorText { get; private set; }
    }
}
