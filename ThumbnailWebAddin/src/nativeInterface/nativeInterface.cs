/*
 * Declares the COM interop types used to drive the browser's document as an OLE object. These are
 * the ready-state values, a Win32 rectangle, the OLE draw aspects, device-capability indices for
 * screen DPI, and the IOleObject interface itself.
 */
using System.Runtime.InteropServices;

namespace nativeInterface
{
    /// <summary>
    /// Values rise from 0 to 4 as a document loads; only READYSTATE_COMPLETE (4) means loading has
    /// finished.
    /// </summary>
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4
    }

    /// <summary>
    /// Field order and the four 32-bit ints match the Win32 RECT layout, so reordering fields would
    /// break the by-ref DoVerb call.
    /// </summary>
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// The hidden browser that loads the page to capture.
    /// </summary>
    public class WebBrowserExt : System.Windows.Forms.WebBrowser
    {
    }

    /// <summary>
    /// Standard OLE bit values, passed to SetExtent and GetExtent to say which view is sized.
    /// </summary>
    public enum DVASPECT
    {
        DVASPECT_CONTENT = 1,
        DVASPECT_THUMBNAIL = 2,
        DVASPECT_ICON = 4,
        DVASPECT_DOCPRINT = 8
    }

    /// <summary>
    /// GetDeviceCaps indices for logical pixels per inch, horizontally and vertically.
    /// </summary>
    public enum DEVICECAPS
    {
        LOGPIXELSX = 88,
        LOGPIXELSY = 90
    }

    /// <summary>
    /// The OLE object interface of the browser's document, all methods in their order.
    /// </summary>
    [ComImport]
    [Guid("00000112-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleObject
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of throwing. With an IUnknown
        /// interface, declaration order is the vtable order, so no method may be moved or removed.
        /// </summary>
        [PreserveSig] int SetClientSite([In, MarshalAs(UnmanagedType.Interface)] object pClientSite);
        [PreserveSig] int GetClientSite([MarshalAs(UnmanagedType.Interface)] out object ppClientSite);
        [PreserveSig] int SetHostNames([MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
        [PreserveSig] int Close(int dwSaveOption);
        [PreserveSig] int SetMoniker(int dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] object pmk);
        [PreserveSig] int GetMoniker(int dwAssign, int dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] out object ppmk);
        [PreserveSig] int InitFromData([MarshalAs(UnmanagedType.Interface)] object pDataObject, int fCreation, int dwReserved);
        [PreserveSig] int GetClipboardData(int dwReserved, [MarshalAs(UnmanagedType.Interface)] out object ppDataObject);
        [PreserveSig] int DoVerb(int iVerb, System.IntPtr lpmsg, [MarshalAs(UnmanagedType.Interface)] object pActiveSite, int lindex, System.IntPtr hwndParent, ref tagRECT lprcPosRect);
        [PreserveSig] int GetUserClassID(out System.Guid pClsid);
        [PreserveSig] int GetUserType(int dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string pszUserType);
        /// <summary>
        /// OLE extents are in HIMETRIC (0.01 mm); at 96 DPI, 1000 px gives 1000 * 2540 / 96 ≈
        /// 26458.
        /// </summary>
        [PreserveSig] int SetExtent(DVASPECT dwDrawAspect, ref System.Drawing.Size pSizel);
        [PreserveSig] int GetExtent(DVASPECT dwDrawAspect, out System.Drawing.Size pSizel);
        [PreserveSig] int Advise([MarshalAs(UnmanagedType.Interface)] object pAdvSink, out int pdwConnection);
        [PreserveSig] int Unadvise(int dwConnection);
        [PreserveSig] int EnumAdvise([MarshalAs(UnmanagedType.Interface)] out object ppenumAdvise);
        [PreserveSig] int GetMiscStatus(DVASPECT dwAspect, out int pdwStatus);
        [PreserveSig] int SetColorScheme(System.IntPtr pLogpal);
    }
}
