/*
 * Declares the operations of a COM device object reached through IDispatch: reading status,
 * initializing, preparing, starting and stopping runs, locking, validating methods, switching
 * operating mode, reading barcodes, exchanging configuration bytes and querying information.
 * Because the interface is marked ComImport, the runtime forwards each call to the underlying COM
 * object, so signatures must match what that object expects. String parameters marked BStr are
 * passed as COM BSTRs. Most calls report success as a bool; validation returns a string and
 * barcode reads return an int.
 */
using System;
using System.Runtime.InteropServices;

namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>
    /// COM interface
    /// </summary>
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface IDeviceControl
    {
        /// <summary>
        /// Gets the status
        /// </summary>
        /// <returns></returns>
        long GetStatus();
        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        bool Initialize();
        /// <summary>
        /// StartRun 
        /// </summary>
        /// <returns></returns>
        bool StartRun();
        /// <summary>
        /// Stops the run.
        /// </summary>
        /// <returns></returns>
        bool StopRun();
        /// <summary>
        /// Prepares for run
        /// </summary>
        /// <param name="rawFileName"></param>
        /// <param name="methodFileName"></param>
        /// <param name="sequenceFileName"></param>
        /// <param name="sampleRow"></param>
        /// <param name="idStartMode"></param>
        /// <param name="vial"></param>
        /// <param name="injectionVolume"></param>
        /// <param name="idFlags"></param>
        /// <returns></returns>
        bool PrepareForRun(    [MarshalAs(UnmanagedType.BStr),In] string rawFileName
                             , [MarshalAs(UnmanagedType.BStr),In] string methodFileName
                             , [MarshalAs(UnmanagedType.BStr),In] string sequenceFileName
                             , [In] int sampleRow
                             ,[In] StartMode idStartMode
                             , [MarshalAs(UnmanagedType.BStr),In] string vial
                             , [In] double injectionVolume
                             , [In] RunOptions idFlags);

        bool Lock();


        bool Unlock();


        bool InstrumentHasStopped(long deviceType);

        string ValidateMethod([MarshalAs(UnmanagedType.IDispatch), In]  Object storage);


        string ValidateMethod2([MarshalAs(UnmanagedType.BStr),In] string MethodFileName, [MarshalAs(UnmanagedType.BStr),In] string SequenceFileName, [In] int SequenceRow);


        bool ChangeOperatingMode([In] DeviceOperatingMode idOperatingMode);


        /// <summary>
        /// The barcode comes back through the ref string, which the COM side may replace; the int
        /// is the call's own result.
        /// </summary>
        int ReadBarcode([MarshalAs(UnmanagedType.BStr), In] string vial, [MarshalAs(UnmanagedType.BStr)] ref string pstrBarcode);

        void NotificationEvent([In] short eventId);


        int ReadBarcode2([MarshalAs(UnmanagedType.BStr), In] string vial, ref string pstrBarcode);



        /// <summary>
        /// Configuration travels as a raw byte array, which can later be handed to SetConfiguration
        /// or CompareConfiguration.
        /// </summary>
        bool GetConfiguration([Out] out byte[] configuration);

        /// <summary>
        /// The out value tells the caller whether the saved configuration needs a restart of the
        /// controller or the computer.
        /// </summary>
        bool SetConfiguration([In] byte[] configuration, out RequiresRestart restart);

        bool CompareConfiguration([In] byte[] configuration, out bool match);

        object QueryInformation(InformationType type);

    }

}
