/*
 * Declares a late-bound COM event interface that sends events alone, with a message, with two
 * integer parameters, or with both, and adds error records as XML. Each member is called by its
 * fixed DispId, and each int return is marshaled as an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Brimerel.LegacyMSDriver.Communication
{
    // Sends notification events to the SCC
    [ComVisible(true),
     Guid("D1C958CA-FAEC-11D0-8332-A84BA2336C80"),   
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
     ComImport]
    public  interface IVirEvent 
    {
       

        [DispId(1)]
      
        [return: MarshalAs(UnmanagedType.Error)]
        int VISendEvents(int events);

        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Error)]
        int VISendEventWithMsg(int events, string message);

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Error)]
        int VISendEventWithParms(int events, int parameter1, int parameter2);

        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Error)]
        int VISendEventParmsAndMsg(int events, int parameter1, int parameter2, string message);

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Error)]
        int VIAddErrorRecords(string xmlRecords);
    }
}
