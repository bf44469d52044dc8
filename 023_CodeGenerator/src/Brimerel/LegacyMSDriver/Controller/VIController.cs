/*
 * Passes calls from the communication queue to a VI object and passes the VI's callbacks back to
 * the queue. The queue constructor builds the VI from a ProgID through CreateVIObject and, when
 * the object is a driver domain, registers this instance for its callbacks. The simulation
 * constructor wraps a Simulation and has no queue, so every callback is dropped and returns 0.
 * ExecuteInterfaceFunction calls the VI by name through reflection and converts the result to the
 * requested type. Dispose clears the shared m_vi field first, so any later call reports
 * VIObjectNotInstanciated.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Communication;
using Brimerel.LegacyMSDriver.Communication.Proxy;
using Brimerel.LegacyMSDriver.Communication.Simlation;

namespace Brimerel.LegacyMSDriver
{
    /// <summary>
    /// The bridge between the communication queue and the VI server, or the simulation in
    /// simulation mode. Interface functions are called by name; the VI's status, message and
    /// error callbacks are handed on to the queue.
    /// </summary>
    internal class VIController : IDisposable, IVirEvent, IVirMessage
    {
        private readonly CommunicationQueue m_queue;
        private readonly IDevice m_device;
        private readonly bool m_isCommunicationLogged;
        /// <summary>
        /// Null after Dispose, and also when CreateVIObject found nothing. ExecuteInterfaceFunction
        /// then returns VIObjectNotInstanciated.
        /// </summary>
        private object m_vi;

        internal VIController(CommunicationQueue queue, IDevice device, string progID, bool isCommunicationLogged)
        {
            m_queue = queue;
            m_device = device;
            m_isCommunicationLogged = isCommunicationLogged;
            m_vi = CreateVIObject(progID);
            VIDRIVERDOMAINLib.IVIDriverDomain domain = m_vi as VIDRIVERDOMAINLib.IVIDriverDomain;
            if (domain != null)
            {
                // Registers this instance as the receiver of the IVirEvent and IVirMessage
                // callbacks. Dispose undoes it with Unadvise.
                domain.Advise(this);
            }
        }

        /// <summary>
        /// No queue is stored and logging stays false. AuditMessage therefore drops Details
        /// messages, and the VI callbacks return 0 without forwarding.
        /// </summary>
        internal VIController(IDevice device, string simulationFilePath)
        {
            m_device = device;
            m_vi = new Simulation(simulationFilePath);
        }

        /// <summary>The VI server's object for a ProgID: a loaded class that carries that ProgID or full name, else COM.</summary>
        private static object CreateVIObject(string progID)
        {
            // Loaded managed classes are searched before COM. The first match in assembly and type
            // order wins.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When some types of an assembly cannot load, the types that did load are
                    // still searched, with the null entries dropped.
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    // Matches the ProgId attribute's value or the full type name,
                    // case-sensitively.
                    if (type.IsClass && !type.IsAbstract && ((progId != null && progId.Value == progID) || type.FullName == progID))
                    {
                        // Uses the parameterless constructor. An exception raised here is not
                        // caught and leaves the constructor of this class.
                        return Activator.CreateInstance(type);
                    }
                }
            }
            try
            {
                Type comType = Type.GetTypeFromProgID(progID);
                // GetTypeFromProgID returns null for an unregistered ProgID. That null, and any
                // failure while creating the COM object, result in no VI object.
                return comType == null ? null : Activator.CreateInstance(comType);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void AuditMessage(AuditLevel level, string message)
        {
            // Details messages are passed on only while communication logging is on. Every other
            // level is passed on whenever there is a device.
            if (m_device != null && (m_isCommunicationLogged || level != AuditLevel.Details))
            {
                m_device.AuditMessage(level, message);
            }
        }

        public VICommunicationResult ExecuteInterfaceFunction(string functionName, object[] parameters, System.Type resultType, out object returnValue)
        {
            return ExecuteInterfaceFunction(functionName, parameters, null, resultType, out returnValue);
        }

        /// <summary>
        /// Calls the named function of the VI. Parameters marked in the modifiers are passed by
        /// reference and written back into the array. The result is converted to the result type;
        /// a result that does not convert gives WrongResultType.
        /// </summary>
        public VICommunicationResult ExecuteInterfaceFunction(string functionName, object[] parameters, ParameterModifier[] modifiers, System.Type resultType, out object returnValue)
        {
            returnValue = null;
            // The field is read once, so the checks and the call use the same object even if
            // Dispose clears the field in between.
            object vi = m_vi;
            if (vi == null)
            {
                return VICommunicationResult.VIObjectNotInstanciated;
            }
            // A COM object's functions are not seen by reflection: its call tells instead.
            if (!Marshal.IsComObject(vi) && !vi.GetType().GetMethods().Any(m => m.Name == functionName && m.GetParameters().Length == parameters.Length))
            {
                // For managed objects only the name and parameter count are checked, so parameters
                // must not be null. Among overloads with the same count, InvokeMember's binder
                // chooses.
                return VICommunicationResult.FunctionNotSupported;
            }
            object result;
            try
            {
                // Parameters that the modifiers mark as by-reference get their output values
                // written back into the parameters array.
                result = vi.GetType().InvokeMember(functionName, BindingFlags.InvokeMethod, null, vi, parameters, modifiers, CultureInfo.InvariantCulture, null);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the exception so that callers see the VI's own exception type and not
                // TargetInvocationException.
                throw ex.InnerException;
            }
            // With no requested type, or a null result, the value is returned unconverted, so even
            // a value-type request can give Success with null.
            if (resultType == null || resultType == typeof(void) || result == null)
            {
                returnValue = result;
                return VICommunicationResult.Success;
            }
            try
            {
                // Conversion order: a result that is already the right type is kept as it is. For
                // enums, strings are parsed by name and numbers go through Int64. Anything else
                // goes through ChangeType, so a double 2.7 asked as int becomes 3.
                if (resultType.IsInstanceOfType(result))
                {
                    returnValue = result;
                }
                else if (resultType.IsEnum)
                {
                    // An integer that is no member still converts, e.g. 7 for DeviceOperatingMode
                    // gives (DeviceOperatingMode)7. A string that is not a member name throws and
                    // ends in WrongResultType.
                    returnValue = result is string ? Enum.Parse(resultType, (string)result) : Enum.ToObject(resultType, Convert.ToInt64(result, CultureInfo.InvariantCulture));
                }
                else
                {
                    returnValue = Convert.ChangeType(result, resultType, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // The raw result is still handed back with WrongResultType, so the caller can
                // inspect it.
                returnValue = result;
                return VICommunicationResult.WrongResultType;
            }
            return VICommunicationResult.Success;
        }

        public void Dispose()
        {
            object vi = m_vi;
            // Cleared before release, so later calls fail fast with VIObjectNotInstanciated and do
            // not reach a released object.
            m_vi = null;
            VIDRIVERDOMAINLib.IVIDriverDomain domain = vi as VIDRIVERDOMAINLib.IVIDriverDomain;
            if (domain != null)
            {
                // Callbacks are stopped before the object is released.
                domain.Unadvise(this);
            }
            // A disposable VI is disposed, and a COM object has its reference released. Any other
            // object is just dropped.
            if (vi is IDisposable)
            {
                ((IDisposable)vi).Dispose();
            }
            else if (vi != null && Marshal.IsComObject(vi))
            {
                Marshal.ReleaseComObject(vi);
            }
        }

        #region IVirEvent: the VI reports its status, messages and error records

        public int VISendEvents(int events)
        {
            if (m_queue != null)
            {
                // The event bits are cast to DeviceStatus unchanged. The VI always gets 0 back.
                m_queue.EmitDeviceStatusChanged((DeviceStatus)events);
            }
            return 0;
        }

        public int VISendEventWithMsg(int events, string message)
        {
            VISendEvents(events);
            // The message goes on with error code, flags, sequence number and time all 0.
            return VISendMessage(0, message, 0, 0, 0);
        }

        public int VISendEventWithParms(int events, int parameter1, int parameter2)
        {
            // The two parameters are ignored, and only the status bits are forwarded.
            return VISendEvents(events);
        }

        public int VISendEventParmsAndMsg(int events, int parameter1, int parameter2, string message)
        {
            // The parameters are ignored, which makes this the same as VISendEventWithMsg.
            return VISendEventWithMsg(events, message);
        }

        public int VIAddErrorRecords(string xmlRecords)
        {
            // Without a queue, as in simulation, the records are dropped and 0 is returned.
            return m_queue == null ? 0 : m_queue.EmitVIAddErrorRecords(xmlRecords);
        }

        #endregion

        #region IVirMessage

        public int VISendMessage(int errorCode, string message, int flags, int sequenceNumber, int messageTime)
        {
            return m_queue == null ? 0 : m_queue.EmitVIMessageReceived(errorCode, message, flags, sequenceNumber, messageTime);
        }

        public int VIGiveBarcode(string barcode, int flags)
        {
            // Barcodes are not used; the call only returns 0.
            return 0;
        }

        #endregion
    }
}
