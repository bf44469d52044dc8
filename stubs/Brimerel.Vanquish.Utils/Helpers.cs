// Stand-in for the maker's shared library Brimerel.Vanquish.Utils: dialog states, the help system and the grid event helpers.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Brimerel.Vanquish.Utils
{
    public static partial class VanquishUtilities
    {
        /// <summary>Whether a configuration dialog may be closed with OK, and if not, why.</summary>
        public enum DialogState
        {
            Undefined, ConfigurationModified, Busy, NoUSBWarning, VirtualFileListEmpty, VirtualFileNotAvailable,
            ListCaptureThreadFailed, FirmwareDownloadError,
        }
    }

    public static partial class HelpTopics
    {
        public enum TopicId
        {
            _vanquishVWD_Config_General, _vanquishVWD_Config_Detector, _vanquishVWD_Config_Signals,
            _vanquishVWD_Config_Relays, _vanquishVWD_Config_Inputs,
        }
    }

    /// <summary>The help system is not here: a call names the topic it would open.</summary>
    public partial class HelpManager
    {
        public static HelpTopics.TopicId? LastTopic { get; private set; }

        public void CallHelpSystem(IntPtr owner, HelpTopics.TopicId topic)
        {
            LastTopic = topic;
            Trace.WriteLine("help topic: " + topic);
        }
    }

    public static partial class DataGridEventHelpers
    {
        /// <summary>Rows of disabled channels are shown grey.</summary>
        public static void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            PropertyRepository repository = grid != null && e.RowIndex >= 0 && e.RowIndex < grid.Rows.Count ? grid.Rows[e.RowIndex].DataBoundItem as PropertyRepository : null;
            PropertyData enabled = repository?.FindProperty("Enabled");
            if (enabled != null && !Convert.ToBoolean(enabled.Value)) e.CellStyle.ForeColor = SystemColors.GrayText;
        }

        /// <summary>An edit that was accepted clears the row's error.</summary>
        public static void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid != null && e.RowIndex >= 0) grid.Rows[e.RowIndex].ErrorText = string.Empty;
        }
    }
}
