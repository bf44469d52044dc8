/*
 * Declares a late-bound COM interface for sending a status message with code, flags, sequence
 * number and time, and for handing over a barcode. Each int return is an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Brimerel.LegacyMSDriver.Communication
{
   // Create status messages
   [ComVisible(true),
    Guid("3F123551-0539-11D1-8B6C-0000C0D56FEE"),    
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
    ComImport]
   public  interface IVirMessage 
   {
   

      [DispId(1)]
      [return: MarshalAs(UnmanagedType.Error)]
      int VISendMessage(int errorCode, string message, int flags, int sequenceNumber, int messageTime);

      [DispId(2)]
      [return: MarshalAs(UnmanagedType.Error)]
      int VIGiveBarcode(string barcode, int flags);
   }

}
