using System;
using System.Collections.Generic;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;

namespace Brimerel.Automation.Motion.Devices.LightweightControllerClient
{
    /// <summary>
    /// This class implements a C# API for the LightweightController
    /// (LightWeight plate stacker axis controller CPU).
    /// </summary>
    public class LightweightController
    {
        #region Public Constants

        /// <summary>
        /// The LWC interface protocol version supported by the firmware.
        /// </summary>
        public const ushort InterfaceProtocol = 2;

        /// <summary>
        /// The length of a LWC name/ID string in bytes. If a string is shorter
        /// it is zero-padded to this length when sent to the LWC.
        /// </summary>
        public const int IdentifierLength = 20;

        /// <summary>
        /// The length of a LWC string (messages, results) in bytes.
        /// </summary>
        public const int StringLength = 40;

        /// <summary>
        /// The magic constant that must be passed to bootLoader(), else it does nothing.
        /// </summary>
        public const uint BootLoaderMagic = 0xC90FDAA2;

        /// <summary>
        /// The well-known Transport layer address of the controller.
        /// </summary>
        public const ulong DefaultModuleAddress = 0x20;

        #endregion
        #region Private Fields

        /// <summary>
        /// Null until set through the constructor or MessageTransport. Every command method
        /// dereferences it without a check.
        /// </summary>
        private ITransportLayer messageTransport;
        /// <summary>
        /// Starts at 0. Neither constructor applies DefaultModuleAddress, so callers assign Address
        /// before the first command, as the SerialNumberSet example does.
        /// </summary>
        private ulong address;

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the TransportLayer that handles messaging.
        /// </summary>
        /// <example>
        /// The TransportLayer must be set before any of the command methods are
        /// called to set up the underlying transport.
        /// </example>
        public ITransportLayer MessageTransport
        {
            // The new transport is used from the next command on. The class keeps no other
            // per-connection state.
            set { messageTransport = value; }
            get { return messageTransport; }
        }

        /// <summary>
        /// Transport layer address of the lightweight controller.
        /// </summary>
        public ulong Address
        {
            get { return address; }
            set { address = value; }
        }

        #endregion
        #region Constructor / Destructor

        /// <summary>
        /// Default constructor.
        /// The CPU will be non-functional until the message transport layer is installed.
        /// </summary>
        public LightweightController()
        {
        }

        /// <summary>
        /// Constructor. Initialises the LightweightController with a transport layer
        /// for sending and receiving messages.
        /// </summary>
        /// <param name="messageTransport">
        /// The ITransportLayer.
        /// </param>
        public LightweightController(ITransportLayer messageTransport)
        {
            // The address is not set here and stays 0 until Address is assigned.
            this.messageTransport = messageTransport;
        }

        #endregion
        #region Module-Global Methods
        /// <summary>
        /// Gets a text description for a LWC result code.
        /// </summary>
        /// <param name="errorCode">
        /// The error result code as returned to command/query methods
        /// or in the exception.
        /// </param>
        /// <returns>
        /// A string describing the error code.
        /// </returns>
        /// <example>
        /// Example code to handle a module error
        /// <code>
        /// LightweightController lwc = new LightweightController();
        /// try
        /// {
        ///     lwc.Halt();
        /// }
        /// catch(LightweightControllerException le)
        /// {
        ///     if (le.ModuleErrorCode!=(byte)LightweightController.ModuleErrorCodes.Success)
        ///         Console.WriteLine(
        ///         LightweightController.ModuleErrorCodesToString(
        ///         (LightweightController.ModuleErrorCodes)le.ModuleErrorCode));
        /// }
        /// </code>
        /// </example>
        public static string ModuleErrorCodesToString(
            ModuleErrorCodes errorCode)
        {
            // Result codes arrive as a single byte, so values 128-255 and unused numbers such as
            // 7-15 fall to the default text. A new ModuleErrorCodes member needs its own case
            // here, or its exceptions carry "Unknown ModuleErrorCode.".
            switch (errorCode)
            {
                // HandleResultCode never throws for Success, so this text only appears when a
                // caller passes zero directly.
                case ModuleErrorCodes.Success:
                    return "Command succeeded.";
                case ModuleErrorCodes.TransportIO:
                    return "Transport layer I/O error.";
                case ModuleErrorCodes.TransportTxIO:
                    return "Transport layer I/O error during command transmission.";
                case ModuleErrorCodes.TransportRxIO:
                    return "Transport layer I/O error during reply reception.";
                case ModuleErrorCodes.TimedOut:
                    return "Timed out waiting for a response.";
                case ModuleErrorCodes.Checksum:
                    return "The received packet had a checksum error.";
                case ModuleErrorCodes.Sequence:
                    return "The received packet had was out of sequence.";

                case ModuleErrorCodes.UnknownCommand:
                    return "Unknown command received.";
                case ModuleErrorCodes.ShortCommandPacket:
                    return "The command packet was too short to be valid.";
                // This is also the code the command methods raise themselves when a reply is
                // shorter than its fixed layout.
                case ModuleErrorCodes.ShortResultPacket:
                    return "The result packet was too short to be valid.";
                case ModuleErrorCodes.Unimplemented:
                    return "The command is presently unimplemented.";
                case ModuleErrorCodes.InvalidArg:
                    return "An argument had an invalid value.";
                case ModuleErrorCodes.NoKey:
                    return "The specified configuration key does not exist.";

                case ModuleErrorCodes.NoHub:
                    return "No EStop hub is attached to the MoverLink..";
                case ModuleErrorCodes.HubError:
                    return "An error was returned when accessing the EStop hub.";

                case ModuleErrorCodes.IncorrectMode:
                    return "This command is not available in this device mode.";
                case ModuleErrorCodes.QueueFull:
                    return "The command queue is full.";
                case ModuleErrorCodes.Halted:
                    return "The operation was halted.";
                case ModuleErrorCodes.NoDriveVoltage:
                    return "The motor drive voltage is not present.";
                case ModuleErrorCodes.ModuleCommError:
                    return "Error communicating with the motor and i/o modules.";
                case ModuleErrorCodes.ModuleProtocolError:
                    return "Possible wrong version of firmware on motor or i/o modules.";
                case ModuleErrorCodes.MotionError:
                    return "Motion error.";
                case ModuleErrorCodes.MotorHardwareError:
                    return "Motor hardware error.";
                case ModuleErrorCodes.NotReady:
                    return "The mover is not ready to execute the operation.";
                case ModuleErrorCodes.MissingObjectInGripper:
                    return "Missing object in gripper.";
                case ModuleErrorCodes.UnexpectedObjectInGripper:
                    return "Unexpected object in gripper.";
                case ModuleErrorCodes.BCRNotReady:
                    return "The bar code reader is not ready to execute a read.";
                case ModuleErrorCodes.InErrorState:
                    return "The mover cannot execute commands while in an error state.";
                case ModuleErrorCodes.HomingError:
                    return "Homing position measurements failed.";
                case ModuleErrorCodes.NotCalibrated:
                    return "Axis is not calibrated.";
                case ModuleErrorCodes.IndexAtWrongPosition:
                    return "The index pulse was found at the wrong position.";
                case ModuleErrorCodes.MaintenanceLockout:
                    return "The mover is busy executing maintenance operations.";
                case ModuleErrorCodes.LocDBFull:
                    return "There is no more space in the location database.";
                case ModuleErrorCodes.LocationNotFound:
                    return "The requested location is not in the location database.";
                case ModuleErrorCodes.LocationExists:
                    return "A location by this name already exists.";
                case ModuleErrorCodes.InventoryManagementNotEnabled:
                    return "Inventory management (automated mode) is not enabled.";
                case ModuleErrorCodes.InventoryNotDone:
                    return "Inventory has not yet been done.";
                case ModuleErrorCodes.InventoryHasChanged:
                    return "The inventory list has changed and must be reloaded from the start.";

                case ModuleErrorCodes.NoEEPROM:
                    return "The configuration EEPROM is not responding.";
                case ModuleErrorCodes.NoConfigData:
                    return "The configuration EEPROM does not contain a valid configuration.";
                case ModuleErrorCodes.EEPROMEndOfMedia:
                    return "Attempted to read or write past the end of the data EEPROM.";

                case ModuleErrorCodes.ResetByWatchdog:
                    return "Module reset by hardware watchdog timer.";

                case ModuleErrorCodes.Fatal:
                    return "Fatal internal consistency error.";
                case ModuleErrorCodes.Frinked:
                    return "The device has been commandeered by lemurs.";
                default:
                    return "Unknown ModuleErrorCode.";
            }
        }

        #endregion
        #region Public Command and Query Methods

        /// <summary>
        /// Identification query, returns the controller's device identity string.
        /// </summary>
        /// <param name="idString">
        /// Reference to a string, receives the identity string of the lightweight controller.
        /// </param>
        /// <example>
        /// Example code for the Id method:
        /// <code>
        /// string id;
        /// LightweightController lwc = new LightweightController();
        /// 
        /// lwc.Id(out id);
        /// 
        /// Console.WriteLine(id);
        /// </code>
        /// </example>
        public void Id(
            out string idString)
        {
            // Every command method uses the same frame layout. The request is a command byte
            // followed by fixed-size fields. The reply starts with a result byte (zero for
            // success) followed by fixed-size fields. Here the request is the single TM_ID byte
            // and the reply is 1 + IdentifierLength = 21 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_ID;

                byte[] resultbuffer = null;
                // MessageTransport must be set. After the default constructor it is null, and this
                // call throws NullReferenceException. Address is sent as it stands.
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                // Makes sure the result byte exists before it is read. An empty reply then becomes
                // a ShortResultPacket error instead of IndexOutOfRangeException.
                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // Parsing restarts at offset 0, because index was left past the request fields.
                index = 0;
                // The result byte is checked before the payload length. A failure reply that
                // carries only the result byte therefore raises the controller's own code rather
                // than ShortResultPacket.
                HandleResultCode(resultbuffer[index++]);

                // Only a successful reply must carry the full payload, 21 bytes here. Longer
                // replies are accepted and the extra bytes are ignored.
                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // The identity is cut at the first zero byte or at 20 characters, whichever comes
                // first.
                idString = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                // The bare throw keeps the original stack trace. Transport failures reach the
                // caller as TransportLayerException and controller failures as
                // LightweightControllerException; any other exception type also propagates, since
                // nothing else is caught.
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Protocol negotiation query, returns the module's implemented protocol
        /// version and minimum supported version.
        /// </summary>
        /// <param name="protocol">
        /// Reference variable, the device's supported protocol version.
        /// </param>
        /// <param name="minProtocol">
        /// Reference variable, the device's minimum supported protocol version.
        /// </param>
        public void Protocol(
            out ushort protocol,
            out ushort minProtocol)
        {
            // Reply layout: result byte, protocol word and minimum protocol word, 1 + 2 + 2 = 5
            // bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_PROTO;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // BitConverter reads in the host's byte order, which is little-endian on the usual
                // x86 and x64 .NET Framework hosts. The two words sit at offsets 1 and 3.
                protocol = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                minProtocol = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }

            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Firmware version query, returns the firmware version of the lightweight
        /// controller.
        /// </summary>
        /// <param name="major">
        /// Reference variable, receives the firmware's major version number.
        /// </param>
        /// <param name="minor">
        /// Reference variable, receives the firmware's minor version number.
        /// </param>
        /// <param name="buildDate">
        /// Reference variable, receives the firmware's build date.
        /// </param>
        /// <example>
        /// Example code for the GetVersion method:
        /// <code>
        /// ushort majorVersion;
        /// ushort minorVersion;
        /// string buildDate;
        /// LightweightController lwc = new LightweightController ();
        /// lwc.Version(out majorVersion, out minorVersion, out buildDate);
        /// Console.WriteLine("Module {0} {1}.{2}, {3}", idString, majorVersion,
        ///                   minorVersion, buildDate);
        /// </code>
        /// </example>
        public void Version(
            out ushort major,
            out ushort minor,
            out string buildDate)
        {
            // Reply layout: result byte, major word, minor word and a 20-byte build-date string, 1
            // + 2 + 2 + 20 = 25 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_VERSION;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 2 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                major = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                minor = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                // The build date starts at offset 5, after the two version words.
                buildDate = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Identification query, returns the list of option packages installed in
        /// this module.
        /// </summary>
        /// <param name="list">
        /// Reference variable, receives the list of installed option packages.
        /// </param>
        public void Options(out string list)
        {
            // Reply layout: result byte and one 20-byte string, 21 bytes. The list is cut at 20
            // characters or at the first zero.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_OPTIONS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                list = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fast status query, returns the state summary and status flags.
        /// </summary>
        /// <param name="summary">
        /// Reference variable, receives the mover state summary.
        /// </param>
        /// <param name="statusFlags">
        /// Reference variable, receives the mover status flags.
        /// </param>
        public void Status(
            out MoverStateSummary summary,
            out MoverStatusFlags statusFlags)
        {
            // Reply layout: result byte, summary word and flags word, 1 + 2 + 2 = 5 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_STATUS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // The word is cast without a check, so a value with no MoverStateSummary member
                // comes through as a plain number. The summary members take implicit values 0-6 in
                // declaration order, so inserting or reordering members changes how every reply is
                // read.
                summary = (MoverStateSummary)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                // MoverStatusFlags is declared as int, but only the low 16 bits travel, read from
                // offset 3.
                statusFlags = (MoverStatusFlags)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get error information.
        /// </summary>
        /// <param name="code">
        /// Reference variable, receives the error/log code.
        /// </param>
        /// <param name="context">
        /// Reference to a string, receives a context string (if any).
        /// </param>
        public void ErrorGet(
            out short code,
            out string context)
        {
            // Reply layout: result byte, signed 16-bit code and a 40-byte context string, 1 + 2 +
            // 40 = 43 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_ERROR_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // The code is read as signed, so words 0x8000-0xFFFF arrive as negative numbers.
                code = BitConverter.ToInt16(resultbuffer, index);
                index += 2;
                context = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Position query.
        /// </summary>
        /// <param name="commanded">
        /// If true, returns the commanded position,
        /// else returns the measured position.
        /// </param>
        /// <param name="j0">
        /// Reference variable, the position of horizontal axes (should normally
        /// be zero).
        /// </param>
        /// <param name="j1">
        /// Reference variable, the position of the lift.
        /// </param>
        /// <param name="j2">
        /// Reference variable, the position of the (downward, retract) vertical axes
        /// (should normally be zero).
        /// </param>
        /// <param name="j3">
        /// Reference variable, the position of the slide (horizontal gripper drive).
        /// </param>
        /// <param name="locationName">
        /// Reference variable, receives the name of the location corresponding to
        /// the returned position (if any).
        /// </param>
        public void PositionGet(
            bool commanded,
            out float j0,
            out float j1,
            out float j2,
            out float j3,
            out string locationName)
        {
            try
            {
                // The request is the command byte plus one bool byte. The reply is the result
                // byte, four floats and a 20-byte location name, 1 + 16 + 20 = 37 bytes.
                byte[] commandbuffer = new byte[2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_POSITION_GET;
                // GetBytes(bool) gives one byte, 1 for true and 0 for false. The post-increment
                // writes it at offset 1 and moves index past it.
                Array.Copy(BitConverter.GetBytes(commanded), 0, commandbuffer, index++, 1);

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4 + 4 + 4 + 4 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // The four IEEE single-precision floats sit at offsets 1, 5, 9 and 13. The name
                // starts at 17.
                j0 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                j1 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                j2 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                j3 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                locationName = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetch log message.
        /// </summary>
        /// <param name="messageType">
        /// Reference variable, receives the message or log entry type.
        /// </param>
        /// <param name="timestamp">
        /// Reference variable, receives the message time stamp.
        /// </param>
        /// <param name="multipart">
        /// Reference variable, receives true if the message is too long to
        /// fit in one LogMessageGet response, and LogMessageGetMore should be
        /// called to get the rest.
        /// </param>
        /// <param name="result">
        /// Reference variable, receives the message result (if any).
        /// </param>
        public void LogMessageGet(
            out LogMessageType messageType,
            out uint timestamp,
            out bool multipart,
            out string result)
        {
            // Reply layout: result byte, type word, 32-bit timestamp, multipart byte and 40-byte
            // text, 1 + 2 + 4 + 1 + 40 = 48 bytes. While multipart is true, the rest of the entry
            // is fetched with LogMessageGetMore.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOG_MESSAGE_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 4 + 1 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // A type value outside 0-3 passes through the cast unchanged.
                messageType = (LogMessageType)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                timestamp = BitConverter.ToUInt32(resultbuffer, index);
                index += 4;
                // ToBoolean treats any nonzero byte as true.
                multipart = BitConverter.ToBoolean(resultbuffer, index++);
                result = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetch continued log message.
        /// </summary>
        /// <param name="multipart">
        /// Reference variable, receives true if the message is still too long to
        /// fit in one LogMessageGetMore response, and this method should be
        /// called again to get the rest.
        /// </param>
        /// <param name="result">
        /// Reference variable, receives the message result (if any).
        /// </param>
        public void LogMessageGetMore(
            out bool multipart,
            out string result)
        {
            // Reply layout: result byte, multipart byte and 40-byte text, 1 + 1 + 40 = 42 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOG_MESSAGE_GET_MORE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                multipart = BitConverter.ToBoolean(resultbuffer, index++);
                result = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move reader on log.
        /// </summary>
        /// <param name="whence">
        /// Move reader to this position, from start or to end of current session.
        /// </param>
        public void LogSeek(LogPositionType whence)
        {
            try
            {
                // Request layout: command byte and the position as a 16-bit word, 3 bytes.
                byte[] commandbuffer = new byte[3];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOG_SEEK;
                // LogPositionType has implicit values Start = 0, Session = 1 and End = 2, and
                // these numbers are what the controller receives. Adding a member before End
                // changes the number sent for End. The int is cut to its low 16 bits.
                Array.Copy(BitConverter.GetBytes((ushort)whence), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Erase log.
        /// </summary>
        public void LogErase()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOG_ERASE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Input query.
        /// </summary>
        /// <param name="inState">
        /// Reference variable, receives current binary state of all digital inputs.
        /// </param>
        public void InputsGet(out ushort inState)
        {
            // Reply layout: result byte and a 16-bit input word, 3 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_INPUTS_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                inState = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Output query.
        /// </summary>
        /// <param name="outState">
        /// Reference variable, receives current binary state of all digital outputs.
        /// </param>
        public void OutputsGet(out ushort outState)
        {
            // Reply layout: result byte and a 16-bit output word, 3 bytes, in the same bit shape
            // OutputsSet takes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_OUTPUTS_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                outState = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Output control.
        /// </summary>
        /// <param name="outMask">
        /// Select outputs to change, shape as returned by OutputsGet.
        /// Only those bits in the outMask that are set are changed.
        /// </param>
        /// <param name="outBits">
        /// Selected outputs are set to this shape, shape as returned by OutputsGet.
        /// Only those bits in the outBits that correspond to set bits in the outMask
        /// are taken into account.
        /// </param>
        public void OutputsSet(ushort outMask,
            ushort outBits)
        {
            try
            {
                // Request layout: command byte, mask word and bits word, 1 + 2 + 2 = 5 bytes. The
                // mask goes first at offset 1 and the bits at offset 3. Swapping the two copies
                // would apply the mask value as output states. With mask 0x0005 and bits 0x0004,
                // output bit 0 is cleared, bit 2 is set and the rest are left alone.
                byte[] commandbuffer = new byte[5];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_OUTPUTS_SET;
                Array.Copy(BitConverter.GetBytes(outMask), 0, commandbuffer, index, 2);
                index += 2;
                Array.Copy(BitConverter.GetBytes(outBits), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get lighting mode.
        /// </summary>
        /// <param name="mode">
        /// Reference variable, receives the lighting mode.
        /// </param>
        public void LightingModeGet(out LightingMode mode)
        {
            // Reply layout: result byte and a mode word, 3 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LIGHTING_MODE_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // A value outside 0-3 comes back as an unnamed LightingMode rather than an error.
                mode = (LightingMode)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set lighting mode.
        /// </summary>
        /// <param name="mode">
        /// Lighting mode to set.
        /// </param>
        public void LightingModeSet(LightingMode mode)
        {
            try
            {
                byte[] commandbuffer = new byte[3];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LIGHTING_MODE_SET;
                // The explicit LightingMode values 0-3 are what the controller receives, as a
                // 16-bit word.
                Array.Copy(BitConverter.GetBytes((ushort)mode), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Query bar code reader.
        /// </summary>
        /// <param name="attached">
        /// Reference variable, receives non-zero if there is a bar code reader
        /// attached, else zero.
        /// </param>
        /// <param name="busy">
        /// Reference variable, receives non-zero if the reader is busy, else zero.
        /// </param>
        /// <param name="readsAvailable">
        /// Reference variable, receives the number of reads available (valid or
        /// invalid). The value (stack depth) has a maximum of 8.
        /// </param>
        /// <example>
        /// Is a BCR present?
        /// <code>
        /// bool present;
        /// bool busy;
        /// ushort readsPending;
        /// LightweightController lwc = new LightweightController();
        /// 
        /// lwc.BCRStatus(out present, out busy, out readsPending);
        /// 
        /// if (present)
        /// {
        ///   Console.WriteLine("BCR present");
        /// }
        /// </code>
        /// </example>
        public void BCRStatus(
            out bool attached,
            out bool busy,
            out ushort readsAvailable)
        {
            // Reply layout: result byte, attached byte, busy byte and reads-available word, 1 + 1
            // + 1 + 2 = 5 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.IO_BCR_STATUS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + 1 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                attached = BitConverter.ToBoolean(resultbuffer, index++);
                busy = BitConverter.ToBoolean(resultbuffer, index++);
                // The count starts at offset 3, right after the two single-byte flags.
                readsAvailable = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Trigger bar code read.
        /// </summary>
        public void BCRTriggerRead()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.IO_BCR_TRIGGER_READ;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get next bar code read.
        /// </summary>
        /// <param name="valid">
        /// Reference variable, receives true if a valid bar code was read.
        /// </param>
        /// <param name="result">
        /// Reference variable, receives the bar code (or context message,
        /// if not valid).
        /// </param>
        public void BCRNextRead(
            out bool valid,
            out string result)
        {
            // Reply layout: result byte, valid byte and 40-byte text, 1 + 1 + 40 = 42 bytes. When
            // valid is false, the text holds the context message instead of a bar code.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.IO_BCR_NEXTREAD;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                valid = BitConverter.ToBoolean(resultbuffer, index++);
                result = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset bar code reader.
        /// </summary>
        public void BCRReset()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.IO_BCR_RESET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        /// <summary>
        /// Attempts to stop all motion immediately.
        /// </summary>
        /// <example>
        /// Halt example:
        /// <code>
        /// LightweightController lwc = new LightweightController();
        /// 
        /// lwc.Halt();
        /// </code>
        /// </example>
        public void Halt()
        {
            // As with the other commands that take no arguments, the request is the command byte
            // alone and a successful reply needs only the result byte.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_HALT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Attempts to clear all errors, and reset the mover's pending operations queue.
        /// </summary>
        public void ErrorClear()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_ERROR_CLEAR;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Turn motor power on/off.
        /// </summary>
        /// <param name="on">
        /// Turn the motor power on if true.
        /// </param>
        public void MotorPower(bool on)
        {
            try
            {
                byte[] commandbuffer = new byte[2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_MOTOR_POWER;
                // The bool goes out as one byte at offset 1, 1 for on and 0 for off.
                Array.Copy(BitConverter.GetBytes(on), 0, commandbuffer, index++, 1);

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Home all vertical axes to the zero position.
        /// </summary>
        public void Home()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_HOME;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Retract all vertical axes to the zero position.
        /// </summary>
        public void Retract()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_RETRACT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Open gripper at named location.
        /// </summary>
        /// <param name="source">
        /// The name of the plate nest to get the plate at.
        /// </param>
        public void Get(
            string source)
        {
            try
            {
                // Request layout: command byte and a 20-byte zero-padded location name, 21 bytes.
                // A longer name is cut to its first 20 characters before it is sent.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_GET;
                // A null source throws here, before the transport is used.
                StringToBytes(source, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Close gripper.
        /// </summary>
        /// <param name="destination">
        /// The name of the plate nest to put the plate at.
        /// </param>
        public void Put(
            string destination)
        {
            try
            {
                // Same 21-byte layout as Get, with the destination name at offset 1.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_PUT;
                StringToBytes(destination, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Pause queue processing for some time.
        /// </summary>
        /// <param name="milliseconds">
        /// Delay time in milliseconds (+16 ms or less).
        /// </param>
        public void Delay(
            System.Int16 milliseconds)
        {
            try
            {
                // Request layout: command byte and a signed 16-bit delay, 3 bytes. The Int16
                // parameter caps the delay at 32767 ms. A negative value goes out as its
                // two's-complement pattern; for example, -1 is sent as 0xFFFF.
                byte[] commandbuffer = new byte[1+2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_DELAY;
                Array.Copy(BitConverter.GetBytes(milliseconds), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move from an open one location to another.
        /// </summary>
        /// <param name="source">
        /// The name of the plate nest to get the plate at.
        /// </param>
        /// <param name="destination">
        /// The name of the plate nest to put the plate at.
        /// </param>
        public void Transfer(
            string source,
            string destination)
        {
            try
            {
                // Request layout: command byte, source name and destination name, 1 + 20 + 20 = 41
                // bytes. The two names are told apart by position only, so the order of the two
                // StringToBytes calls is part of the protocol.
                byte[] commandbuffer = new byte[1+IdentifierLength*2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TRANSFER;
                StringToBytes(source, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;
                // The destination starts at offset 21.
                StringToBytes(destination, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move to a relative location coordinate.
        /// </summary>
        /// <param name="velocity">
        /// The horizontal travel velocity (mm/s).
        /// </param>
        /// <param name="acceleration">
        /// The horizontal travel acceleration (mm/s/s).
        /// </param>
        /// <param name="destination">
        /// The name of the plate nest to move to.
        /// </param>
        public void MoveTo(
            System.Single velocity,
            System.Single acceleration,
            string destination)
        {
            try
            {
                // Request layout: command byte, velocity float, acceleration float and a 20-byte
                // destination, 1 + 4 + 4 + 20 = 29 bytes. Velocity and acceleration are sent as
                // given, with no range check here.
                byte[] commandbuffer = new byte[1+4+4+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_MOVETO;
                Array.Copy(BitConverter.GetBytes(velocity), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(acceleration), 0, commandbuffer, index, 4);
                index += 4;
                StringToBytes(destination, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move single axis to an absolute positon.
        /// </summary>
        /// <param name="axisNumber">
        /// The axis (0-3) that should move.
        /// </param>
        /// <param name="position">
        /// The position (in mm) where the axis should move to.
        /// </param>
        public void SetAxisPosition(
            System.Int16 axisNumber,
            System.Single position)
        {
            try
            {
                // Request layout: command byte, axis number as a signed 16-bit word and position
                // float, 1 + 2 + 4 = 7 bytes. The axis number is not range-checked here; any
                // rejection arrives in the result byte.
                byte[] commandbuffer = new byte[1+2+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_SETAXISPOSITION;
                Array.Copy(BitConverter.GetBytes(axisNumber), 0, commandbuffer, index, 2);
                index += 2;
                Array.Copy(BitConverter.GetBytes(position), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Home single vertical axis to zero position.
        /// </summary>
        /// <param name="axisNumber">
        /// The axis (2-5) that should home.
        /// </param>
        public void HomeAxis(
            System.Int16 axisNumber)
        {
            try
            {
                // Request layout: command byte and the axis number as a signed 16-bit word, 3
                // bytes. The axis number is sent without a local range check.
                byte[] commandbuffer = new byte[1+2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_HOMEAXIS;
                Array.Copy(BitConverter.GetBytes(axisNumber), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Calibrate single horizontal axis.
        /// </summary>
        /// <param name="axisNumber">
        /// The axis (0-1) that should be calibrated.
        /// </param>
        public void CalibrateAxis(
            System.Int16 axisNumber)
        {
            try
            {
                // Same 3-byte layout as HomeAxis. The axis number is sent without a local range
                // check.
                byte[] commandbuffer = new byte[1+2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_CALIBRATEAXIS;
                Array.Copy(BitConverter.GetBytes(axisNumber), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move to an absolute 4D position.
        /// </summary>
        /// <param name="velocity">
        /// The horizontal axes travel velocity (mm/s).
        /// </param>
        /// <param name="acceleration">
        /// The horizontal axes travel acceleration (mm/s/s).
        /// </param>
        /// <param name="axis0">
        /// The destination position of axis 0.
        /// </param>
        /// <param name="axis1">
        /// The destination position of axis 1.
        /// </param>
        /// <param name="axis2">
        /// The destination position of axis 2.
        /// </param>
        /// <param name="axis3">
        /// The destination position of axis 3.
        /// </param>
        public void MoveAbsolute(
            System.Single velocity,
            System.Single acceleration,
            System.Single axis0,
            System.Single axis1,
            System.Single axis2,
            System.Single axis3)
        {
            try
            {
                // Request layout: 1 + 4 + 4 + 4 × 4 = 25 bytes. Velocity sits at offset 1,
                // acceleration at 5, and axes 0-3 at 9, 13, 17 and 21.
                byte[] commandbuffer = new byte[1+ 4+4+ 4+4+4+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_MOVE_ABSOLUTE;
                Array.Copy(BitConverter.GetBytes(velocity), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(acceleration), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis0), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis1), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis2), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis3), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Close or open the gripper.
        /// </summary>
        /// <param name="close">
        /// Close the gripper if true, open if false.
        /// </param>
        /// <param name="highLift">
        /// Slide away (away from ctrl box) if true, toward otherwise.
        /// </param>
        public void Grip(
            bool close,
            bool highLift)
        {
            try
            {
                // Request layout: command byte, close byte at offset 1 and highLift byte at offset
                // 2, 3 bytes in all. Each bool is sent as 1 or 0.
                byte[] commandbuffer = new byte[3];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_GRIP;
                Array.Copy(BitConverter.GetBytes(close), 0, commandbuffer, index++, 1);
                Array.Copy(BitConverter.GetBytes(highLift), 0, commandbuffer, index++, 1);

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        /// <summary>
        /// Query location database status.
        /// </summary>
        /// <param name="modified">
        /// Reference variable, receives true if the database has changed since the last load or save.
        /// </param>
        /// <param name="nEntries">
        /// Reference variable, receives the number of entries in the database.
        /// </param>
        /// <param name="nFree">
        /// Reference variable, receives the amount of free space in the database.
        /// </param>
        public void LocDBStatus(
            out bool modified,
            out ushort nEntries,
            out ushort nFree)
        {
            // Reply layout: result byte, modified byte, entry-count word and free-space word, 1 +
            // 1 + 2 + 2 = 6 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_STATUS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + 2 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                modified = BitConverter.ToBoolean(resultbuffer, index++);
                // nEntries is read at offset 2 and nFree at offset 4, after the single modified
                // byte.
                nEntries = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                nFree = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Load the location database from EEPROM.
        /// </summary>
        public void LocDBLoad()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_LOAD;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Save the location database in EEPROM.
        /// </summary>
        public void LocDBSave()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_SAVE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reinterpolate all entries in the location database.
        /// </summary>
        public void LocDBReinterpolate()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_REINTERPOLATE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Rewind the location database.
        /// </summary>
        public void LocDBRewind()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_REWIND;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get next location name from the location database.
        /// </summary>
        /// <param name="name">
        /// Reference to a string, receives the next location name string in the database.
        /// </param>
        public void LocDBGetNext(
            out string name)
        {
            // Reply layout: result byte and a 20-byte location name, 21 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCDB_GETNEXT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                name = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get named location.
        /// </summary>
        /// <param name="name">
        /// Name of the location to query.
        /// </param>
        /// <param name="flags">
        /// Reference variable, receives location flags.
        /// </param>
        /// <param name="axis0">
        /// Reference variable, receives the position of axis 0 at the location.
        /// </param>
        /// <param name="axis1">
        /// Reference variable, receives the position of axis 1 at the location.
        /// </param>
        /// <param name="axis2">
        /// Reference variable, receives the position of axis 2 at the location.
        /// </param>
        /// <param name="axis3">
        /// Reference variable, receives the position of axis 3 at the location.
        /// </param>
        public void LocationGet(
            string name,
            out LocationFlags flags,
            out float axis0,
            out float axis1,
            out float axis2,
            out float axis3)
        {
            try
            {
                // The request is the command byte plus a 20-byte name, 21 bytes. The reply is the
                // result byte, flags word and four floats, 1 + 2 + 16 = 19 bytes.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCATION_GET;
                StringToBytes(name, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 4 + 4 + 4 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // The flags arrive as a 16-bit word. The cast accepts any bit pattern, including
                // bits no LocationFlags member names.
                flags = (LocationFlags)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                axis0 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                axis1 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                axis2 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                axis3 = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set named location.
        /// </summary>
        /// <param name="name">
        /// Name of the location to create or overwrite. If a location by this
        /// name already exists it is overwritten, else a new one is created
        /// (if space is available in the location database).
        /// </param>
        /// <param name="flags">
        /// Value of the location flags to set for this location.
        /// </param>
        /// <param name="axis0">
        /// Position of axis 0 (0-1).
        /// </param>
        /// <param name="axis1">
        /// Position of axis 1 (lift, 2-5).
        /// </param>
        /// <param name="axis2">
        /// Position of axis 2 (0-1).
        /// </param>
        /// <param name="axis3">
        /// Position of axis 3 (slide, 2-5).
        /// </param>
        public void LocationPut(
            string name,
            LocationFlags flags,
            float axis0,
            float axis1,
            float axis2,
            float axis3)
        {
            try
            {
                // Request layout: command byte, name, flags word and four floats, 1 + 20 + 2 + 16
                // = 39 bytes. Flags sit at offset 21 and axes 0-3 at 23, 27, 31 and 35.
                byte[] commandbuffer = new byte[1+IdentifierLength+2+4+4+4+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCATION_PUT;
                StringToBytes(name, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;
                // The cast keeps only the low 16 bits of the flags. Every LocationFlags member is
                // below 0x0100, so all of them fit.
                Array.Copy(BitConverter.GetBytes((ushort)flags), 0, commandbuffer, index, 2);
                index += 2;
                Array.Copy(BitConverter.GetBytes(axis0), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis1), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis2), 0, commandbuffer, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(axis3), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Rename named location.
        /// </summary>
        /// <param name="name">
        /// Name of the location to rename.
        /// </param>
        /// <param name="newName">
        /// New name for that location.
        /// </param>
        public void LocationRename(
            string name,
            string newName)
        {
            try
            {
                // Request layout: command byte, current name at offset 1 and new name at offset
                // 21, 41 bytes. Swapping the two calls would rename in the opposite direction.
                byte[] commandbuffer = new byte[1+IdentifierLength+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCATION_RENAME;
                StringToBytes(name, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;
                StringToBytes(newName, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete named location.
        /// </summary>
        /// <param name="name">
        /// Name of the location to delete.
        /// </param>
        public void LocationDelete(
            string name)
        {
            try
            {
                // Request layout: command byte and a 20-byte name, 21 bytes.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCATION_DELETE;
                StringToBytes(name, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete all locations.
        /// </summary>
        public void LocationDeleteAll()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_LOCATION_DELETE_ALL;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Start an inventory run.
        /// </summary>
        public void InventoryTrigger()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_INVENTORY_TRIGGER;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Restart reading the inventory list from the start.
        /// </summary>
        public void InventoryRewind()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_INVENTORY_REWIND;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get next entry from inventory list.
        /// </summary>
        /// <param name="nestName">
        /// Reference to a string, receives the name of the nest for this inventory
        /// entry.
        /// </param>
        /// <param name="objectPresent">
        /// Reference variable, receives a flag indicating whether an object was
        /// present in this nest on the last inventory read.
        /// </param>
        /// <param name="formFactor">
        /// Reference variable, receives the object form factor reported by the
        /// device on the tool.
        /// </param>
        /// <param name="barcode">
        /// Reference to a string, receives the barcode string read for this inventory
        /// entry (can be empty, meaning 'no barcode').
        /// </param>
        public void InventoryNext(
            out string nestName,
            out bool objectPresent,
            out short formFactor,
            out string barcode)
        {
            try
            {
                // Reply layout: result byte, 20-byte nest name, present byte, signed form-factor
                // word and 40-byte bar code, 1 + 20 + 1 + 2 + 40 = 64 bytes.
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_INVENTORY_NEXT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength + 1 + 2 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                nestName = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
                // objectPresent is read at offset 21, formFactor at 22 and the bar code at 24.
                objectPresent = BitConverter.ToBoolean(resultbuffer, index++);
                formFactor = BitConverter.ToInt16(resultbuffer, index);
                index += 2;
                barcode = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        /// <summary>
        /// Query temperature controller status.
        /// </summary>
        /// <param name="statusFlags">
        /// Reference variable, receives the controller's status flags.
        /// </param>
        /// <param name="errorFlags">
        /// Reference variable, receives the controller's error flags
        /// (each flag is cleared by TCErrorClear).
        /// </param>
        /// <param name="temperature">
        /// Reference variable, receives the current cabinet temperature.
        /// </param>
        /// <param name="humidity">
        /// Reference variable, receives the current relative humidity.
        /// </param>
        /// <param name="minTemperature">
        /// Reference variable, receives the minimum cabinet temperature reading
        /// since the last reset.
        /// </param>
        /// <param name="maxTemperature">
        /// Reference variable, receives the maximum cabinet temperature reading
        /// since the last reset.
        /// </param>
        public void TCStatus(
            out TCStatusFlags statusFlags,
            out TCErrorFlags errorFlags,
            out float temperature,
            out float humidity,
            out float minTemperature,
            out float maxTemperature)
        {
            // Reply layout: result byte, status word, error word and four floats, 1 + 2 + 2 + 16 =
            // 21 bytes. The floats are temperature, humidity, minimum and maximum, at offsets 5,
            // 9, 13 and 17.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_STATUS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 2 + 4 + 4 + 4 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                statusFlags = (TCStatusFlags)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                // The highest TCErrorFlags bit, 0x1000, fits in the 16-bit word.
                errorFlags = (TCErrorFlags)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                temperature = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                humidity = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                minTemperature = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                maxTemperature = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Clear temperature controller error flags.
        /// </summary>
        public void TCErrorClear()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_ERROR_CLEAR;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Turn the cabinet power supply and fan on (regulate temperature) or
        /// off-(no regulation).
        /// </summary>
        /// <param name="enable">
        /// Turn power on if true, off otherwise.
        /// </param>
        public void TCEnable(
            bool enable)
        {
            try
            {
                byte[] commandbuffer = new byte[2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_ENABLE;
                // The bool goes out as one byte at offset 1, 1 to enable and 0 to disable.
                Array.Copy(BitConverter.GetBytes(enable), 0, commandbuffer, index++, 1);

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset temperature controller stored minimum and maximum
        /// temperature readings.
        /// </summary>
        public void TCMinMaxReset()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_MINMAX_RESET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get temperature controller's current temperature setpoint.
        /// </summary>
        /// <param name="setpoint">
        /// Reference variable, receives the temperature setpoint.
        /// </param>
        public void TCSetpointGet(
            out float setpoint)
        {
            // Reply layout: result byte and one float, 5 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_SETPOINT_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                setpoint = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set temperature controller's target temperature setpoint.
        /// </summary>
        /// <param name="setpoint">
        /// The new value for the temperature setpoint.
        /// </param>
        public void TCSetpointSet(
            float setpoint)
        {
            try
            {
                // Request layout: command byte and the setpoint float, 5 bytes. The value is sent
                // without a local range check.
                byte[] commandbuffer = new byte[1+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_SETPOINT_SET;
                Array.Copy(BitConverter.GetBytes(setpoint), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get allowable temperature/setpoint difference.
        /// </summary>
        /// <param name="allowableDelta">
        /// Reference variable, receives the allowable difference.
        /// </param>
        public void TCAllowableDeltaGet(
            out float allowableDelta)
        {
            // Reply layout: result byte and one float, 5 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_ADELTA_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                allowableDelta = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set allowable temperature/setpoint difference.
        /// </summary>
        /// <param name="allowableDelta">
        /// The new value for the allowable difference.
        /// </param>
        public void TCAllowableDeltaSet(
            float allowableDelta)
        {
            try
            {
                // Request layout: command byte and the delta float, 5 bytes. The value is sent
                // without a local range check.
                byte[] commandbuffer = new byte[1+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_ADELTA_SET;
                Array.Copy(BitConverter.GetBytes(allowableDelta), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetch log message.
        /// </summary>
        /// <param name="messageType">
        /// Reference variable, receives the message or log entry type.
        /// </param>
        /// <param name="timestamp">
        /// Reference variable, receives the message time stamp.
        /// </param>
        /// <param name="multipart">
        /// Reference variable, receives true if the message is too long to
        /// fit in one TCLogMessageGet response, and TCLogMessageGetMore should be
        /// called to get the rest.
        /// </param>
        /// <param name="result">
        /// Reference variable, receives the message result (if any).
        /// </param>
        public void TCLogMessageGet(
            out LogMessageType messageType,
            out uint timestamp,
            out bool multipart,
            out string result)
        {
            // Same 48-byte reply layout as LogMessageGet, but read with the temperature-controller
            // command code. A multipart entry is continued with TCLogMessageGetMore.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_LOG_MESSAGE_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2 + 4 + 1 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                messageType = (LogMessageType)BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
                timestamp = BitConverter.ToUInt32(resultbuffer, index);
                index += 4;
                multipart = BitConverter.ToBoolean(resultbuffer, index++);
                result = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetch continued log message.
        /// </summary>
        /// <param name="multipart">
        /// Reference variable, receives true if the message is still too long to
        /// fit in one TCLogMessageGetMore response, and this method should be
        /// called again to get the rest.
        /// </param>
        /// <param name="result">
        /// Reference variable, receives the message result (if any).
        /// </param>
        public void TCLogMessageGetMore(
            out bool multipart,
            out string result)
        {
            // Same 42-byte reply layout as LogMessageGetMore, under the temperature-controller
            // command code.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_LOG_MESSAGE_GET_MORE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + StringLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                multipart = BitConverter.ToBoolean(resultbuffer, index++);
                result = BytesToString(resultbuffer, index, StringLength);
                index += StringLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Move reader on log.
        /// </summary>
        /// <param name="whence">
        /// Move reader to this position, from start or to end of current session.
        /// </param>
        public void TCLogSeek(LogPositionType whence)
        {
            try
            {
                byte[] commandbuffer = new byte[3];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_LOG_SEEK;
                // Sends the same implicit LogPositionType numbers as LogSeek: Start = 0, Session =
                // 1 and End = 2.
                Array.Copy(BitConverter.GetBytes((ushort)whence), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Erase TC log.
        /// </summary>
        public void TCLogErase()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_TC_LOG_ERASE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        /// <summary>
        /// Query user-defined data status.
        /// </summary>
        /// <param name="nEntries">
        /// Reference variable, receives the number of user-defined entries.
        /// </param>
        public void UserDataInfo(
            out ushort nEntries)
        {
            // Reply layout: result byte and the entry-count word, 3 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_USER_DATA_INFO;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 2)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                nEntries = BitConverter.ToUInt16(resultbuffer, index);
                index += 2;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Load saved user-defined data into memory buffer from EEPROM.
        /// </summary>
        public void UserDataLoad()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_USER_DATA_LOAD;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Save user-defined data memory buffer in EEPROM.
        /// </summary>
        public void UserDataSave()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_USER_DATA_SAVE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get a particular user-defined data value.
        /// </summary>
        /// <param name="n">
        /// Index of entry to query, starting at zero.
        /// </param>
        /// <param name="value">
        /// Reference variable, receives the value of the nth entry.
        /// </param>
        public void UserDataGet(
            UInt16 n,
            out uint value)
        {
            try
            {
                // The request is the command byte plus an unsigned 16-bit index, 3 bytes. The
                // reply is the result byte plus a 32-bit value, 5 bytes. The index is sent as
                // given; any upper bound is applied by the controller.
                byte[] commandbuffer = new byte[1+2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_USER_DATA_GET;
                Array.Copy(BitConverter.GetBytes(n), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                value = BitConverter.ToUInt32(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set a particular user-defined data value.
        /// </summary>
        /// <param name="n">
        /// Index of entry to set, starting at zero.
        /// </param>
        /// <param name="value">
        /// New value for the nth entry.
        /// </param>
        public void UserDataSet(
            UInt16 n,
            uint value)
        {
            try
            {
                // Request layout: command byte, index word at offset 1 and 32-bit value at offset
                // 3, 1 + 2 + 4 = 7 bytes.
                byte[] commandbuffer = new byte[1+2+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_USER_DATA_SET;
                Array.Copy(BitConverter.GetBytes(n), 0, commandbuffer, index, 2);
                index += 2;
                Array.Copy(BitConverter.GetBytes(value), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        /// <summary>
        /// Turns the SH-44 motor power and I/O module relay on/off.
        /// </summary>
        /// <param name="on">
        /// Turn the relay on if true, else off.
        /// </param>
        public void MLSetPowerRelay(
            bool on)
        {
            try
            {
                byte[] commandbuffer = new byte[2];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.ML_SET_POWER_RELAY;
                // The bool goes out as one byte at offset 1, 1 for on and 0 for off.
                Array.Copy(BitConverter.GetBytes(on), 0, commandbuffer, index++, 1);

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get SH-44 motor controller status.
        /// </summary>
        /// <param name="boardTemperature">
        /// Reference variable, receives the motor board temperature.
        /// </param>
        /// <param name="voltage">
        /// Reference variable, receives the low drive voltage (12-24 volts).
        /// </param>
        /// <param name="motorVoltage">
        /// Reference variable, receives the high drive voltage (48-72 volts).
        /// </param>
        /// <param name="fuseOk">
        /// Reference variable, receives true if the current limiting fuse
        /// is ok, else false.
        /// </param>
        /// <param name="hubAttached">
        /// Reference variable, receives true if the MCHUB-1 is attached,
        /// else false.
        /// </param>
        public void MLModuleState(
            out float boardTemperature,
            out float voltage,
            out float motorVoltage,
            out bool fuseOk,
            out bool hubAttached)
        {
            // Reply layout: result byte, three floats and two bool bytes, 1 + 12 + 2 = 15 bytes.
            // fuseOk sits at offset 13 and hubAttached at 14.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.ML_MODULE_STATE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4 + 4 + 4 + 1 + 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                boardTemperature = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                voltage = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                motorVoltage = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                fuseOk = BitConverter.ToBoolean(resultbuffer, index++);
                hubAttached = BitConverter.ToBoolean(resultbuffer, index++);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets SH-44 motor board overall status (EStop, power, manual).
        /// </summary>
        /// <param name="isEStopReady">
        /// Reference variable,receives true if the EStop is all clear,
        /// else false.
        /// </param>
        /// <param name="isMasterMotorPowerOn">
        /// Reference variable, receives true if the main motor power is on,
        /// false otherwise.
        /// </param>
        /// <param name="isLivemanInUse">
        /// Reference variable, receives true if the EStop reset button has
        /// been used and the hub has not been power cycled.
        /// </param>
        /// <param name="isMPRelayOn">
        /// Reference variable, receives true if the I/O module (motor power
        /// relay) is on, else false.
        /// </param>
        /// <param name="motorVoltage">
        /// Reference variable, receives the high drive voltage (48-72 volts).
        /// </param>
        public void MLStatus(
            out bool isEStopReady,
            out bool isMasterMotorPowerOn,
            out bool isLivemanInUse,
            out bool isMPRelayOn,
            out float motorVoltage)
        {
            // Reply layout: result byte, four bool bytes and a float at offset 5, 9 bytes in all.
            // The order is the reverse of MLModuleState: the flags come before the voltage here.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.ML_STATUS;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + 1 + 1 + 1 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                isEStopReady = BitConverter.ToBoolean(resultbuffer, index++);
                isMasterMotorPowerOn = BitConverter.ToBoolean(resultbuffer, index++);
                isLivemanInUse = BitConverter.ToBoolean(resultbuffer, index++);
                isMPRelayOn = BitConverter.ToBoolean(resultbuffer, index++);
                motorVoltage = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset configuration to firmware defaults.
        /// </summary>
        public void ConfigDefault()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_CONFIGDEFAULT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Load configuration from EEPROM.
        /// </summary>
        public void ConfigLoad()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_CONFIGLOAD;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Save configuration in EEPROM.
        /// </summary>
        public void ConfigSave()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_CONFIGSAVE;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset the module.
        /// </summary>
        public void Reset()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_RESET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset to the bootloader.
        /// </summary>
        /// <param name="magic">
        /// Must be passed to execute bootLoader, else it does nothing.
        /// </param>
        public void BootLoader(
            System.UInt32 magic)
        {
            try
            {
                // Request layout: command byte and the 32-bit magic value, 5 bytes. The value is
                // not compared here and goes out unchanged in BitConverter byte order.
                byte[] commandbuffer = new byte[1+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TG_BOOTLOADER;
                Array.Copy(BitConverter.GetBytes(magic), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Rewind the key list to the first name.
        /// </summary>
        public void KeyRewind()
        {
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_KEYREWIND;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the next configuration setting key name.
        /// </summary>
        /// <param name="name">
        /// Reference to a string, receives the name of the next configuration key.
        /// </param>
        public void KeyGetNext(
            out string name)
        {
            // Reply layout: result byte and a 20-byte key name, 21 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_KEYGETNEXT;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                name = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Query module for its (stacker, tool) serial number.
        /// Reads the manufacturing data EEPROM on the device where called.
        /// </summary>
        /// <param name="serialNumber">
        /// Reference to a string, receives the serial number string.
        /// </param>
        public void SerialNumberGet(
            out string serialNumber)
        {
            // Reply layout: result byte and a 20-byte serial number, 21 bytes.
            try
            {
                byte[] commandbuffer = new byte[1];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_SERIAL_GET;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                serialNumber = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set module (stacker, tool) serial number.
        /// Writes the manufacturing data EEPROM on the device where called.
        /// </summary>
        /// <param name="serialNumber">
        /// The new serial number for the module.
        /// </param>
        /// <example>
        /// Set serial number in stacker:
        /// <code>
        /// LightweightController lwc = new LightweightController(transport);
        /// lwc.Address = LightweightController.DefaultModuleAddress;
        /// lwc.SerialNumberSet("SN0001");
        /// </code>
        /// </example>
        public void SerialNumberSet(
            string serialNumber)
        {
            try
            {
                // Request layout: command byte and a 20-byte zero-padded serial number, 21 bytes.
                // A longer serial number is cut to 20 characters.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_SERIAL_SET;
                StringToBytes(serialNumber, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Query configuration setting information.
        /// </summary>
        /// <param name="key">
        /// Name of the configuration setting to query.
        /// </param>
        /// <param name="isInt">
        /// Reference variable, receives true if the setting is integral,
        /// else with non-integral values.
        /// </param>
        /// <param name="minValue">
        /// Reference variable, receives the minimum permissable value.
        /// </param>
        /// <param name="maxValue">
        /// Reference variable, receives the maximum permissable value.
        /// </param>
        public void SettingInfo(
            string key,
            out bool isInt,
            out float minValue,
            out float maxValue)
        {
            try
            {
                // The request is the command byte plus a 20-byte key, 21 bytes. The reply is the
                // result byte, isInt byte and two floats, 1 + 1 + 4 + 4 = 10 bytes, with the
                // minimum at offset 2 and the maximum at 6.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_SETTING_INFO;
                StringToBytes(key, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 1 + 4 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                // Both bounds arrive as floats even when isInt is true.
                isInt = BitConverter.ToBoolean(resultbuffer, index++);
                minValue = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
                maxValue = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get configuration setting value.
        /// </summary>
        /// <param name="key">
        /// Name of the configuration setting to query.
        /// </param>
        /// <param name="value">
        /// Reference variable, receives the configuration setting value.
        /// </param>
        public void SettingGet(
            string key,
            out float value)
        {
            try
            {
                // The reply is the result byte plus one float, 5 bytes. Integral settings also
                // arrive as a float.
                byte[] commandbuffer = new byte[1+IdentifierLength];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_SETTING_GET;
                StringToBytes(key, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + 4)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                value = BitConverter.ToSingle(resultbuffer, index);
                index += 4;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set configuration setting value.
        /// </summary>
        /// <param name="key">
        /// Name of the configuration setting to set.
        /// </param>
        /// <param name="value">
        /// New configuration setting value.
        /// </param>
        public void SettingSet(
            string key,
            float value)
        {
            try
            {
                // Request layout: command byte, 20-byte key and a float value at offset 21, 1 + 20
                // + 4 = 25 bytes. The value is not checked against the bounds from SettingInfo
                // here.
                byte[] commandbuffer = new byte[1+IdentifierLength+4];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.TM_SETTING_SET;
                StringToBytes(key, commandbuffer, index, IdentifierLength);
                index += IdentifierLength;
                Array.Copy(BitConverter.GetBytes(value), 0, commandbuffer, index, 4);
                index += 4;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the name of the requested axis.
        /// </summary>
        /// <param name="axisNumber">
        /// The axis number.
        /// </param>
        /// <param name="name">
        /// Reference to a string, receives the name for the requested axis number.
        /// </param>
        public void AxisNameGet(
            UInt16 axisNumber,
            out string name)
        {
            try
            {
                // The request is the command byte plus the axis number as an unsigned 16-bit word,
                // 3 bytes; SetAxisPosition, HomeAxis and CalibrateAxis send a signed one instead.
                // The reply is the result byte plus a 20-byte name, 21 bytes.
                byte[] commandbuffer = new byte[3];
                int index = 0;

                commandbuffer[index++] = (byte) CommandCode.LWC_AXIS_NAME_GET;
                Array.Copy(BitConverter.GetBytes(axisNumber), 0, commandbuffer, index, 2);
                index += 2;

                byte[] resultbuffer = null;
                messageTransport.Transaction(
                    Address,
                    commandbuffer,
                    out resultbuffer);

                if (resultbuffer.Length < 1)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                index = 0;
                HandleResultCode(resultbuffer[index++]);

                if (resultbuffer.Length < 1 + IdentifierLength)
                    HandleResultCode((byte)ModuleErrorCodes.ShortResultPacket);

                name = BytesToString(resultbuffer, index, IdentifierLength);
                index += IdentifierLength;
            }
            catch (TransportLayerException)
            {
                throw;
            }
            catch (LightweightControllerException)
            {
                throw;
            }
        }
        #endregion

        #region Public Definitions

        /// <summary>
        /// Bits in the ErrorFlags entry of TCStatus.
        /// </summary>
        [Flags]
        public enum TCErrorFlags : int
        {
            /// <summary>
            /// The temperature controller is (internally) shut down.
            /// </summary>
            Shutdown = 0x01,
            /// <summary>
            /// The temperature controller was unable to set the power level
            /// to the thermoelectric cooler DAC.
            /// </summary>
            VoltageError = 0x02,
            /// <summary>
            /// Cabinet temperature is under the configured minimum
            /// (tempUnderLimit).
            /// </summary>
            CabinetUnderTemp = 0x04,
            /// <summary>
            /// Cabinet temperature is over the configured maximum
            /// (tempOverLimit).
            /// </summary>
            CabinetOverTemp = 0x08,
            /// <summary>
            /// The thermoelectric cooler heatsink is under the configured minimum
            /// heatsink temperature (heatSinkUnderLimit).
            /// </summary>
            HeatsinkUnderTemp = 0x10,
            /// <summary>
            /// The thermoelectric cooler heatsink is over the configured maximum
            /// heatsink temperature (heatSinkOverLimit).
            /// </summary>
            HeatsinkOverTemp = 0x20,
            /// <summary>
            /// The ambient temperature is under the configured minimum ambient
            /// temperature (ambientUnderLimit).
            /// </summary>
            AmbientUnderTemp = 0x40,
            /// <summary>
            /// The ambient temperature is over the configured maximum ambient
            /// temperature (ambientOverLimit).
            /// </summary>
            AmbientOverTemp = 0x80,
            /// <summary>
            /// The temperature gradient in the cabinet has exceeded the configured
            /// maximum gradient (gradientThreshold).
            /// </summary>
            ExcessiveGradient = 0x100,
            /// <summary>
            /// NTC thermistor sensor failure (open, short).
            /// </summary>
            SensorFailure = 0x200,
            /// <summary>
            /// An internal error has occurred.
            /// </summary>
            InternalError = 0x400,
            /// <summary>
            /// The fan has failed or is turned off.
            /// </summary>
            FanFailure = 0x800,
            /// <summary>
            /// The
            /// thermoelectric cooler is drawing too much current. Typically, this
            /// indicates a short circuit in the thermoelectric cooler or its
            /// associated heatsink.
            /// </summary>
            TECCurrentError = 0x1000,
        }

        /// <summary>
        /// Bits in the StatusFlags entry of TCStatus.
        /// </summary>
        [Flags]
        public enum TCStatusFlags : int
        {
            /// <summary>
            /// The cabinet door is closed. C-Cubed units only.
            /// </summary>
            DoorClosed = 0x1,
            /// <summary>
            /// The temperature controller is configured and communicating with
            /// the bus.
            /// </summary>
            CommunicationOk = 0x2,
            /// <summary>
            /// The temperature controller is ready for a setpoint and allowable
            /// delta to be written to the device (enabled).
            /// </summary>
            ReadyForCommand = 0x4,
            /// <summary>
            /// Device enabled.
            /// </summary>
            Enabled = 0x8,
            /// <summary>
            /// The cabinet temperature is within the allowable temperature
            /// window (+/- delta), and is no longer seeking the setpoint.
            /// </summary>
            AtSetpoint = 0x10,
            /// <summary>
            /// The thermoelectric cooler is pumping heat into the cabinet.
            /// </summary>
            Heating = 0x20,
            /// <summary>
            /// The thermoelectric cooler is pumping heat out of the cabinet.
            /// </summary>
            Cooling = 0x40,
            /// <summary>
            /// The temperature controller is in an error state.
            /// </summary>
            Error = 0x80,
        }

        /// <summary>
        /// Bits in LocationFlags argument of LocationPut, LocationGet.
        /// </summary>
        [Flags]
        public enum LocationFlags : int
        {
            /// <summary>
            /// The stored location is valid.
            /// </summary>
            Valid               = 0x0001,
            /// <summary>
            /// The axes are close enough to this location to access the nest there.
            /// </summary>
            Safe                = 0x0002,
            /// <summary>
            /// Haven't yet tried to find the nest at this location.
            /// </summary>
            Inventoried         = 0x0008,
            /// <summary>
            /// This location is entered by special command only.
            /// </summary>
            Interpolated        = 0x0010,
            /// <summary>
            /// This location extrapolated.
            /// </summary>
            Extrapolated        = 0x0020,
            /// <summary>
            /// Nest has a high lift, slide 6mm away form ctrl box.
            /// </summary>
            HighLift            = 0x0040,
        }

        /// <summary>
        /// Lighting modes for LightingModeGet, LightingModeSet.
        /// </summary>
        public enum LightingMode : int
        {
            /// <summary>
            /// Lights off.
            /// </summary>
            Off = 0,
            /// <summary>
            /// Lights dimmed.
            /// </summary>
            Dim = 1,
            /// <summary>
            /// Lights on.
            /// </summary>
            On = 2,
            /// <summary>
            /// Lights controlled automatically.
            /// </summary>
            Automatic = 3,
        }

        /// <summary>
        /// Message types returned by LogMessageGet, TCLogMessageGet.
        /// </summary>
        public enum LogMessageType : int
        {
            /// <summary>
            /// No message.
            /// </summary>
            None = 0,
            /// <summary>
            /// Informational message.
            /// </summary>
            Info = 1,
            /// <summary>
            /// Warning message.
            /// </summary>
            Warning = 2,
            /// <summary>
            /// Error message.
            /// </summary>
            Error = 3,
        }

        /// <summary>
        /// Position indices for LogSeek, TCLogSeek.
        /// </summary>
        public enum LogPositionType : int
        {
            /// <summary>
            /// Beginning of log.
            /// </summary>
            Start,
            /// <summary>
            /// Most recent session.
            /// </summary>
            Session,
            /// <summary>
            /// End of log.
            /// </summary>
            End,
        }

        /// <summary>
        /// Command codes.
        /// </summary>
        private enum CommandCode : int
        {
            /// <summary>
            /// Special test command (all I2C).
            /// All parts.
            /// </summary>
            TM_ID                               = 0x00,
            /// <summary>
            /// Protocol negotiation, assume protocol zero or one if ERR_UNKNOWN_CMD.
            /// </summary>
            TM_PROTO                            = 0x01,
            /// <summary>
            /// Special test command (version).
            /// All parts.
            /// </summary>
            TM_VERSION                          = 0x02,
            /// <summary>
            /// Options List (e.g. |HT| to detect HSRobot and Twister).
            /// All parts.
            /// </summary>
            TM_OPTIONS                          = 0x03,
            /// <summary>
            /// Status Summary.
            /// LWC.
            /// </summary>
            LWC_STATUS = 0x18,
            /// <summary>
            /// General error query (first 40 bytes of context).
            /// LWC.
            /// </summary>
            LWC_ERROR_GET = 0x19,
            /// <summary>
            /// Current position.
            /// LWC.
            /// </summary>
            LWC_POSITION_GET = 0x1A,
            /// <summary>
            /// Oldest queued log/error message.
            /// LWC.
            /// </summary>
            LWC_LOG_MESSAGE_GET = 0x1C,
            /// <summary>
            /// Additional text from oldest queued log/error message.
            /// LWC.
            /// </summary>
            LWC_LOG_MESSAGE_GET_MORE = 0x1F,
            /// <summary>
            /// Retreat or advance through the log list.
            /// LWC.
            /// </summary>
            LWC_LOG_SEEK = 0x1D,
            /// <summary>
            /// Erase log.
            /// LWC.
            /// </summary>
            LWC_LOG_ERASE = 0x1E,
            /// <summary>
            /// I/O query.
            /// LWC, MC-SH44.
            /// </summary>
            LWC_INPUTS_GET = 0x1B,
            /// <summary>
            /// Output query.
            /// All parts.
            /// </summary>
            TM_OUTPUTS_GET = 0x25,
            /// <summary>
            /// Output control.
            /// All parts.
            /// </summary>
            TM_OUTPUTS_SET = 0x3C,
            // 0x78: Lighting configuration for built-in base/device lights.
            /// <summary>
            /// Get lighting mode.
            /// LWC.
            /// </summary>
            LWC_LIGHTING_MODE_GET = 0x78,
            /// <summary>
            /// Set lighting mode.
            /// LWC.
            /// </summary>
            LWC_LIGHTING_MODE_SET = 0x79,
            // 0x60: I/O commands.
            /// <summary>
            /// Query bar code reader.
            /// LWC.
            /// </summary>
            IO_BCR_STATUS = 0x60,
            /// <summary>
            /// Trigger bar code read.
            /// LWC.
            /// </summary>
            IO_BCR_TRIGGER_READ = 0x61,
            /// <summary>
            /// Get a bar code reader read result.
            /// LWC.
            /// </summary>
            IO_BCR_NEXTREAD = 0x62,
            /// <summary>
            /// Reset bar code reader.
            /// LWC.
            /// </summary>
            IO_BCR_RESET = 0x66,
            /// <summary>
            /// Stop all motion immediately.
            /// LWC.
            /// </summary>
            LWC_HALT = 0x09,
            /// <summary>
            /// Clear errors and reset the motor controller.
            /// LWC.
            /// </summary>
            LWC_ERROR_CLEAR = 0x0A,
            /// <summary>
            /// Motor power control.
            /// LWC.
            /// </summary>
            LWC_MOTOR_POWER = 0x30,
            /// <summary>
            /// Home all vertical axes to the zero position
            /// LWC.
            /// </summary>
            LWC_HOME = 0x31,
            /// <summary>
            /// Retract all vertical axes to the zero position
            /// LWC.
            /// </summary>
            LWC_RETRACT = 0x32,
            /// <summary>
            /// Open gripper at named location.
            /// LWC.
            /// </summary>
            LWC_GET = 0x34,
            /// <summary>
            /// Close gripper.
            /// LWC.
            /// </summary>
            LWC_PUT = 0x35,
            /// <summary>
            /// Pause queue processing.
            /// LWC.
            /// </summary>
            LWC_DELAY = 0x36,
            /// <summary>
            /// Move from an open one location to another.
            /// LWC.
            /// </summary>
            LWC_TRANSFER = 0x37,
            /// <summary>
            /// Move to a relative location coordinate.
            /// LWC.
            /// </summary>
            LWC_MOVETO = 0x38,
            /// <summary>
            /// Move single axis to a position.
            /// LWC.
            /// </summary>
            LWC_SETAXISPOSITION = 0x39,
            /// <summary>
            /// Home single vertical axis to zero position.
            /// LWC.
            /// </summary>
            LWC_HOMEAXIS = 0x3A,
            /// <summary>
            /// Calibrate single horizontal axis.
            /// LWC.
            /// </summary>
            LWC_CALIBRATEAXIS = 0x3B,
            /// <summary>
            /// Move to an absolute 4D position.
            /// LWC.
            /// </summary>
            LWC_MOVE_ABSOLUTE = 0x3D,
            /// <summary>
            /// Close/Open the gripper.
            /// LWC.
            /// </summary>
            LWC_GRIP = 0x3E,
            /// <summary>
            /// Query location database status.
            /// LWC.
            /// </summary>
            LWC_LOCDB_STATUS = 0x44,
            /// <summary>
            /// Load the location database from EEPROM.
            /// LWC.
            /// </summary>
            LWC_LOCDB_LOAD = 0x45,
            /// <summary>
            /// Save the location database in EEPROM.
            /// LWC.
            /// </summary>
            LWC_LOCDB_SAVE = 0x46,
            /// <summary>
            /// Reinterpolate all entries in the location database.
            /// LWC.
            /// </summary>
            LWC_LOCDB_REINTERPOLATE = 0x47,
            /// <summary>
            /// Rewind the location database.
            /// LWC.
            /// </summary>
            LWC_LOCDB_REWIND = 0x48,
            /// <summary>
            /// Get next location name from the location database.
            /// LWC.
            /// </summary>
            LWC_LOCDB_GETNEXT = 0x49,
            /// <summary>
            /// Get named location.
            /// LWC.
            /// </summary>
            LWC_LOCATION_GET = 0x4A,
            /// <summary>
            /// Set named location.
            /// LWC.
            /// </summary>
            LWC_LOCATION_PUT = 0x4B,
            /// <summary>
            /// Rename named location.
            /// LWC.
            /// </summary>
            LWC_LOCATION_RENAME = 0x4C,
            /// <summary>
            /// Delete named location.
            /// LWC.
            /// </summary>
            LWC_LOCATION_DELETE = 0x4D,
            /// <summary>
            /// Delete all locations.
            /// LWC.
            /// </summary>
            LWC_LOCATION_DELETE_ALL = 0x4E,
            /// <summary>
            /// Start an inventory run.
            /// LWC.
            /// </summary>
            LWC_INVENTORY_TRIGGER = 0x40,
            /// <summary>
            /// Restart reading the inventory list from the start.
            /// LWC.
            /// </summary>
            LWC_INVENTORY_REWIND = 0x41,
            /// <summary>
            /// Get next entry from inventory list.
            /// LWC.
            /// </summary>
            LWC_INVENTORY_NEXT = 0x42,
            // 0xD0: Temperature controller commands.
            /// <summary>
            /// Get temperature controller status.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_STATUS = 0xD0,
            /// <summary>
            /// Clear temperature controller error flags.
            /// LWC (TM-C290, TM-C300, TM-C350).
            /// </summary>
            LWC_TC_ERROR_CLEAR = 0xD1,
            /// <summary>
            /// Turn the cabinet power supply and fan on/off.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_ENABLE = 0xD2,
            /// <summary>
            /// Reset temperature controller stored minimum and maximum
            /// temperature readings.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_MINMAX_RESET = 0xD3,
            /// <summary>
            /// Get temperature controller's current temperature setpoint.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_SETPOINT_GET = 0xD4,
            /// <summary>
            /// Set temperature controller's target temperature setpoint.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_SETPOINT_SET = 0xD5,
            /// <summary>
            /// Get allowable temperature/setpoint difference.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_ADELTA_GET = 0xD6,
            /// <summary>
            /// Set allowable temperature/setpoint difference.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_ADELTA_SET = 0xD7,
            /// <summary>
            /// Oldest queued log/error message.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_LOG_MESSAGE_GET = 0xDC,
            /// <summary>
            /// Additional text from oldest queued log/error message.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_LOG_MESSAGE_GET_MORE = 0xDF,
            /// <summary>
            /// Retreat or advance through the log list.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_LOG_SEEK = 0xDD,
            /// <summary>
            /// Erase TC log.
            /// LWC (TM-C290, TM-C300, TM-C350)
            /// </summary>
            LWC_TC_LOG_ERASE = 0xDE,
            // 0xE0: User data port.
            /// <summary>
            /// Query user-defined data status.
            /// LWC, MC-SH44, TM-C290, TM-C300, TM-C350
            /// </summary>
            LWC_USER_DATA_INFO = 0xE0,
            /// <summary>
            /// Load saved user-defined data into memory buffer from EEPROM.
            /// LWC, MC-SH44, TM-C290, TM-C300, TM-C350
            /// </summary>
            LWC_USER_DATA_LOAD = 0xE1,
            /// <summary>
            /// Save user-defined data memory buffer in EEPROM.
            /// LWC, MC-SH44, TM-C290, TM-C300, TM-C350
            /// </summary>
            LWC_USER_DATA_SAVE = 0xE2,
            /// <summary>
            /// Get a particular user-defined data value.
            /// LWC, MC-SH44, TM-C290, TM-C300, TM-C350
            /// </summary>
            LWC_USER_DATA_GET = 0xE3,
            /// <summary>
            /// Set a particular user-defined data value.
            /// LWC, MC-SH44, TM-C290, TM-C300, TM-C350
            /// </summary>
            LWC_USER_DATA_SET = 0xE4,
            // 0x10: additional LWC Commands.
            /// <summary>
            /// Turns the motor power and I/O module relay on/off.
            /// MC-SH44.
            /// </summary>
            ML_SET_POWER_RELAY = 0x10,
            /// <summary>
            /// Get SH-44 motor controller status.
            /// MC-SH44.
            /// </summary>
            ML_MODULE_STATE = 0x2E,
            /// <summary>
            /// Gets SH-44 motor board state (EStop, power, manual).
            /// MC-SH44.
            /// </summary>
            ML_STATUS = 0x2C,
            /// <summary>
            /// Reset configuration to firmware defaults.
            /// All parts.
            /// </summary>
            TM_CONFIGDEFAULT                    = 0x50,
            /// <summary>
            /// Load configuration from EEPROM.
            /// All parts.
            /// </summary>
            TM_CONFIGLOAD                       = 0x51,
            /// <summary>
            /// Save configuration in EEPROM.
            /// All parts.
            /// </summary>
            TM_CONFIGSAVE                       = 0x52,
            /// <summary>
            /// Reset the module.
            /// All parts.
            /// </summary>
            TM_RESET = 0x53,
            /// <summary>
            /// Reset to the bootloader.
            /// Toolbox.
            /// </summary>
            TG_BOOTLOADER = 0x7F,
            /// <summary>
            /// Rewind the key list to the first name.
            /// All parts.
            /// </summary>
            TM_KEYREWIND = 0x58,
            /// <summary>
            /// Get the next configuration setting key name.
            /// All parts.
            /// </summary>
            TM_KEYGETNEXT = 0x59,
            /// <summary>
            /// Query module for its (stacker, tool) serial number.
            /// LWC (MC-SH44, MC2T-EXXX)
            /// </summary>
            TM_SERIAL_GET = 0x5D,
            /// <summary>
            /// Set module (stacker, tool) serial number.
            /// LWC (MC-SH44, MC2T-EXXX)
            /// </summary>
            TM_SERIAL_SET = 0x5E,
            /// <summary>
            /// Query configuration setting information.
            /// All parts.
            /// </summary>
            TM_SETTING_INFO = 0x5A,
            /// <summary>
            /// Get configuration setting value.
            /// All parts.
            /// </summary>
            TM_SETTING_GET = 0x5B,
            /// <summary>
            /// Set configuration setting value.
            /// All parts.
            /// </summary>
            TM_SETTING_SET = 0x5C,
            /// <summary>
            /// Get the name of the requested axis.
            /// LWC (MC-SH44, MCSH-ML).
            /// </summary>
            LWC_AXIS_NAME_GET = 0x5F,
        }

        /// <summary>
        /// Error codes in the Result.ResponseCode byte.
        /// </summary>
        public enum ModuleErrorCodes : int
        {
            /// <summary>
            /// Command succeeded.
            /// </summary>
            Success                             = 0,
            /// <summary>
            /// Transport layer I/O error.
            /// </summary>
            TransportIO                         = 1,
            /// <summary>
            /// Transport layer I/O error during command transmission.
            /// </summary>
            TransportTxIO                       = 2,
            /// <summary>
            /// Transport layer I/O error during reply reception.
            /// </summary>
            TransportRxIO                       = 3,
            /// <summary>
            /// Timed out waiting for a response.
            /// </summary>
            TimedOut                            = 4,
            /// <summary>
            /// The received packet had a checksum error.
            /// </summary>
            Checksum                            = 5,
            /// <summary>
            /// The received packet had was out of sequence.
            /// </summary>
            Sequence                            = 6,

            /// <summary>
            /// Unknown command received.
            /// </summary>
            UnknownCommand                      = 16,
            /// <summary>
            /// The command packet was too short to be valid.
            /// </summary>
            ShortCommandPacket                  = 17,
            /// <summary>
            /// The result packet was too short to be valid.
            /// </summary>
            ShortResultPacket                   = 18,
            /// <summary>
            /// The command is presently unimplemented.
            /// </summary>
            Unimplemented                       = 32,
            /// <summary>
            /// An argument had an invalid value.
            /// </summary>
            InvalidArg                          = 33,
            /// <summary>
            /// The specified configuration key does not exist.
            /// </summary>
            NoKey                               = 34,

            /// <summary>
            /// No EStop hub is attached to the MoverLink..
            /// </summary>
            NoHub                               = 35,
            /// <summary>
            /// An error was returned when accessing the EStop hub.
            /// </summary>
            HubError                            = 36,

            /// <summary>
            /// This command is not available in this device mode.
            /// </summary>
            IncorrectMode                       = 37,
            /// <summary>
            /// The command queue is full.
            /// </summary>
            QueueFull                           = 38,
            /// <summary>
            /// The operation was halted.
            /// </summary>
            Halted                              = 39,
            /// <summary>
            /// The motor drive voltage is not present.
            /// </summary>
            NoDriveVoltage                      = 40,
            /// <summary>
            /// Error communicating with the motor and i/o modules.
            /// </summary>
            ModuleCommError                     = 41,
            /// <summary>
            /// Possible wrong version of firmware on motor or i/o modules.
            /// </summary>
            ModuleProtocolError                 = 42,
            /// <summary>
            /// Motion error.
            /// </summary>
            MotionError                         = 43,
            /// <summary>
            /// Motor hardware error.
            /// </summary>
            MotorHardwareError                  = 44,
            /// <summary>
            /// The mover is not ready to execute the operation.
            /// </summary>
            NotReady                            = 45,
            /// <summary>
            /// Missing object in gripper.
            /// </summary>
            MissingObjectInGripper              = 46,
            /// <summary>
            /// Unexpected object in gripper.
            /// </summary>
            UnexpectedObjectInGripper           = 47,
            /// <summary>
            /// The bar code reader is not ready to execute a read.
            /// </summary>
            BCRNotReady                         = 48,
            /// <summary>
            /// The mover cannot execute commands while in an error state.
            /// </summary>
            InErrorState                        = 49,
            /// <summary>
            /// Homing position measurements failed.
            /// </summary>
            HomingError                         = 50,
            /// <summary>
            /// Axis is not calibrated.
            /// </summary>
            NotCalibrated                       = 51,
            /// <summary>
            /// The index pulse was found at the wrong position.
            /// </summary>
            IndexAtWrongPosition                = 52,
            /// <summary>
            /// The mover is busy executing maintenance operations.
            /// </summary>
            MaintenanceLockout                  = 53,
            /// <summary>
            /// There is no more space in the location database.
            /// </summary>
            LocDBFull                           = 64,
            /// <summary>
            /// The requested location is not in the location database.
            /// </summary>
            LocationNotFound                    = 65,
            /// <summary>
            /// A location by this name already exists.
            /// </summary>
            LocationExists                      = 66,
            /// <summary>
            /// Inventory management (automated mode) is not enabled.
            /// </summary>
            InventoryManagementNotEnabled       = 67,
            /// <summary>
            /// Inventory has not yet been done.
            /// </summary>
            InventoryNotDone                    = 68,
            /// <summary>
            /// The inventory list has changed and must be reloaded from the start.
            /// </summary>
            InventoryHasChanged                 = 69,

            /// <summary>
            /// The configuration EEPROM is not responding.
            /// </summary>
            NoEEPROM                            = 112,
            /// <summary>
            /// The configuration EEPROM does not contain a valid configuration.
            /// </summary>
            NoConfigData                        = 113,
            /// <summary>
            /// Attempted to read or write past the end of the data EEPROM.
            /// </summary>
            EEPROMEndOfMedia                    = 114,

            /// <summary>
            /// Module reset by hardware watchdog timer.
            /// </summary>
            ResetByWatchdog                     = 125,

            /// <summary>
            /// Fatal internal consistency error.
            /// </summary>
            Fatal                               = 126,
            /// <summary>
            /// The device has been commandeered by lemurs.
            /// </summary>
            Frinked                             = 127,
        }

        /// <summary>
        /// Mover state summary indicator values for LwMode.
        /// </summary>
        public enum MoverStateSummary
        {
            /// <summary>
            /// Before power-on, all motors disabled but still supervising.
            /// </summary>
            Off,
            /// <summary>
            /// During move to central position or cal/home, no op can queue.
            /// </summary>
            Initialising,
            /// <summary>
            /// No current move/delay, ready for new commands.
            /// </summary>
            Ready,
            /// <summary>
            /// Moving but no error status, normal operation.
            /// </summary>
            Executing,
            /// <summary>
            /// Wait until error recovery complete or API caller calls ResumeFromPause.
            /// </summary>
            Pause,
            /// <summary>
            /// Wait until ErrorClear or new power-on sequence.
            /// </summary>
            Fault,
            /// <summary>
            /// Wait until command processing enabled again.
            /// </summary>
            Shutdown,
        }

        /// <summary>
        /// Bits in the APIMoverState entry of MoverStatus.
        /// </summary>
        [Flags]
        public enum MoverStatusFlags : int
        {
            /// <summary>
            /// IsAvailable must always be 1 for backwards compatibility with MC44k.
            /// This is the first flag in the list.
            /// </summary>
            IsAvailable                         = 0x0001,
            /// <summary>
            /// Mover controller is in the error state.
            /// </summary>
            InError                             = 0x0002,
            /// <summary>
            /// Mover controller is not busy, either in error or ready state.
            /// </summary>
            IsDone                              = 0x0004,
            /// <summary>
            /// Motor power is on.
            /// </summary>
            IsPowered                           = 0x0008,

            /// <summary>
            /// APIMoverIsHomed: The stacker is homed.
            /// </summary>
            IsHomed                             = 0x0010,
            /// <summary>
            /// APIMoverIsAtSafePosition: Axes 0/1 near enough to calibrate to access the nest.
            /// </summary>
            IsAtSafePosition                    = 0x0020,
            /// <summary>
            /// APIMoverIsGripperClosed: The gripper is holding something.
            /// </summary>
            IsGripperClosed                     = 0x0040,
            /// <summary>
            /// APIMoverHasPlateInGripper: The collision sensor says an object is in the gripper.
            /// </summary>
            HasPlateInGripper                   = 0x0080,
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// Convert a c-string from the connect to C# style, opposite of StringToBytes.
        /// </summary>
        /// <param name="buffer">
        /// An array of byte containing a possibly zero-padded string.
        /// </param>
        /// <param name="offset">
        /// Offset first byte of c-style external string in buffer.
        /// </param>
        /// <param name="maxLength">
        /// Maximum count of bytes, scanning stops here unless zero found first.
        /// </param>
        /// <returns>
        /// A string (converted from the bytes in the array).
        /// </returns>
        private static string BytesToString(byte[] buffer, int offset, int maxLength)
        {
            // Callers check the reply length before calling, so offset + maxLength lies inside the
            // buffer. On a shorter buffer with no zero in reach, this loop would index past the
            // end and throw IndexOutOfRangeException.
            StringBuilder chars = new StringBuilder();

            // The count is checked before the byte is read. So at most maxLength bytes are read,
            // and the byte just past the field is never touched. A 20-byte field with no zero
            // gives a 20-character string. A zero at the third byte gives two characters.
            while (chars.Length < maxLength && buffer[offset] != 0)
            {
                // Each byte becomes the char with the same code (0x00-0xFF). No text encoding is
                // applied, so bytes 0x80-0xFF come out as the matching Latin-1 characters.
                chars.Append((char) buffer[offset]);
                offset++;
            }
            return chars.ToString();
        }

        /// <summary>
        /// Convert a string to at c-string for the connect, opposite of BytesToString.
        /// </summary>
        /// <param name="s">
        /// The string to convert.
        /// </param>
        /// <param name="buffer">
        /// Destination byte array.
        /// </param>
        /// <param name="offset">
        /// Offset first byte of c-style external string in buffer.
        /// </param>
        /// <param name="maxLength">
        /// Length of c-style destination string in bytes with no zeroes.
        /// </param>
        private static void StringToBytes(string s, byte[] buffer, int offset, int maxLength)
        {
            // s must not be null. s.Length throws NullReferenceException for a null name, key or
            // serial number, and that happens before anything is sent to the controller.
            int length = s.Length;
            // Longer strings are cut to maxLength. A string of exactly maxLength characters is
            // sent with no terminating zero, and BytesToString still reads it back in full because
            // it stops at maxLength. Two names that agree in their first 20 characters are sent as
            // the same name.
            if (length > maxLength) length = maxLength;

            for (int i = 0; i < length; i++)
            {
                // Only the low byte of each UTF-16 char is kept in the default unchecked context.
                // 'A' (0x41) goes as 0x41, but '€' (0x20AC) goes as 0xAC.
                buffer[offset + i] = (byte) s[i];
            }
            // Zero-fills the rest of the field, which gives the controller a zero-terminated name.
            // For example, "SN0001" fills 6 bytes and zeros the remaining 14 of an
            // IdentifierLength field.
            for (int i = length; i < maxLength; i++)
            {
                buffer[offset + i] = 0;
            }
        }

        /// <summary>
        /// Check the first result byte for success, else throw an exception.
        /// </summary>
        /// <param name="result">
        /// The result byte, first in a result packet.
        /// </param>
        private static void HandleResultCode(byte result)
        {
            // The raw byte can hold any value from 0 to 255. A value with no enum member still
            // casts without error, gets the "Unknown ModuleErrorCode." text, and keeps its number
            // in ModuleErrorCode.
            ModuleErrorCodes code = (ModuleErrorCodes)result;
            // Only zero counts as success. Every other code throws, including 1-6.
            if (code != ModuleErrorCodes.Success)
            {
                LightweightControllerException e =
                    new LightweightControllerException(ModuleErrorCodesToString(code));
                // The exception carries the raw byte as well as the text. Callers can therefore
                // compare it against ModuleErrorCodes, as the example on ModuleErrorCodesToString
                // does.
                e.ModuleErrorCode = result;
                // Always throws for a nonzero code. This is what lets the command methods call it
                // after a failed length check and then read the payload without a further guard.
                throw e;
            }
        }
        #endregion
    }
}
