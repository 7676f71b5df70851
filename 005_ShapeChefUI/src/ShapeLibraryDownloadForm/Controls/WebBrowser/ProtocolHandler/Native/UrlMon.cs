using System;
using System.Runtime.InteropServices;

// The urlmon (asynchronous pluggable protocol) COM interfaces that ShapeLibraryProtocol and ProtocolFactory use,
// declared as in urlmon.idl; methods are listed in vtable order up to the last one called.
namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PROTOCOLDATA
    {
        public uint grfFlags;
        public uint dwState;
        public IntPtr pData;
        public uint cbData;
    }

    [Flags]
    public enum BSCF : uint
    {
        BSCF_FIRSTDATANOTIFICATION = 0x01,
        BSCF_INTERMEDIATEDATANOTIFICATION = 0x02,
        BSCF_LASTDATANOTIFICATION = 0x04,
        BSCF_DATAFULLYAVAILABLE = 0x08,
        BSCF_AVAILABLEDATASIZEUNKNOWN = 0x10
    }

    public enum PARSEACTION
    {
        PARSE_CANONICALIZE = 1, PARSE_FRIENDLY, PARSE_SECURITY_URL, PARSE_ROOTDOCUMENT, PARSE_DOCUMENT, PARSE_ANCHOR,
        PARSE_ENCODE, PARSE_DECODE, PARSE_PATH_FROM_URL, PARSE_URL_FROM_PATH, PARSE_MIME, PARSE_SERVER, PARSE_SCHEMA,
        PARSE_SITE, PARSE_DOMAIN, PARSE_LOCATION, PARSE_SECURITY_DOMAIN, PARSE_ESCAPE, PARSE_UNESCAPE
    }

    public enum QUERYOPTION
    {
        QUERY_EXPIRATION_DATE = 1, QUERY_TIME_OF_LAST_CHANGE, QUERY_CONTENT_ENCODING, QUERY_CONTENT_TYPE, QUERY_REFRESH,
        QUERY_RECOMBINE, QUERY_CAN_NAVIGATE, QUERY_USES_NETWORK, QUERY_IS_CACHED, QUERY_IS_INSTALLEDENTRY,
        QUERY_IS_CACHED_OR_MAPPED, QUERY_USES_CACHE, QUERY_IS_SECURE, QUERY_IS_SAFE
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000001-0000-0000-C000-000000000046")]
    public interface IClassFactory
    {
        [PreserveSig]
        int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);
        void LockServer([MarshalAs(UnmanagedType.Bool)] bool fLock);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    public interface IServiceProvider
    {
        void QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppvObject);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9E7-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetSession
    {
        [PreserveSig]
        int RegisterNameSpace([MarshalAs(UnmanagedType.Interface)] IClassFactory classFactory, ref Guid rclsid,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzProtocol, uint cPatterns,
            [MarshalAs(UnmanagedType.LPWStr)] string ppwzPatterns, uint dwReserved);
        [PreserveSig]
        int UnregisterNameSpace([MarshalAs(UnmanagedType.Interface)] IClassFactory classFactory,
            [MarshalAs(UnmanagedType.LPWStr)] string pszProtocol);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9E1-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetBindInfo
    {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9D2-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IHttpNegotiate
    {
        void BeginningTransaction([MarshalAs(UnmanagedType.LPWStr)] string szURL, [MarshalAs(UnmanagedType.LPWStr)] string szHeaders,
            uint dwReserved, [MarshalAs(UnmanagedType.LPWStr)] out string szAdditionalHeaders);
        void OnResponse(uint dwResponseCode, [MarshalAs(UnmanagedType.LPWStr)] string szResponseHeaders,
            [MarshalAs(UnmanagedType.LPWStr)] string szRequestHeaders,
            [MarshalAs(UnmanagedType.LPWStr)] out string szAdditionalRequestHeaders);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9E5-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetProtocolSink
    {
        void Switch(ref PROTOCOLDATA pProtocolData);
        void ReportProgress(uint ulStatusCode, [MarshalAs(UnmanagedType.LPWStr)] string szStatusText);
        void ReportData(BSCF grfBSCF, uint ulProgress, uint ulProgressMax);
        void ReportResult(uint hrResult, uint dwError, [MarshalAs(UnmanagedType.LPWStr)] string szResult);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9E3-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetProtocolRoot
    {
        void Start([MarshalAs(UnmanagedType.LPWStr)] string szUrl, IInternetProtocolSink pOIProtSink, IInternetBindInfo pOIBindInfo,
            uint grfPI, uint dwReserved);
        void Continue(ref PROTOCOLDATA pProtocolData);
        void Abort(int hrReason, uint dwOptions);
        void Terminate(uint dwOptions);
        void Suspend();
        void Resume();
    }

    // Derives from IInternetProtocolRoot in COM; .NET interop needs the inherited methods repeated first.
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9E4-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetProtocol
    {
        void Start([MarshalAs(UnmanagedType.LPWStr)] string szUrl, IInternetProtocolSink pOIProtSink, IInternetBindInfo pOIBindInfo,
            uint grfPI, uint dwReserved);
        void Continue(ref PROTOCOLDATA pProtocolData);
        void Abort(int hrReason, uint dwOptions);
        void Terminate(uint dwOptions);
        void Suspend();
        void Resume();
        [PreserveSig]
        uint Read(IntPtr pv, uint cb, out uint pcbRead);
        void Seek(long dlibMove, uint dwOrigin, out ulong plibNewPosition);
        void LockRequest(uint dwOptions);
        void UnlockRequest();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79EAC9EC-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetProtocolInfo
    {
        [PreserveSig]
        uint ParseUrl([MarshalAs(UnmanagedType.LPWStr)] string pwzUrl, PARSEACTION ParseAction, uint dwParseFlags,
            IntPtr pwzResult, uint cchResult, out uint pcchResult, uint dwReserved);
        [PreserveSig]
        uint CombineUrl([MarshalAs(UnmanagedType.LPWStr)] string pwzBaseUrl, [MarshalAs(UnmanagedType.LPWStr)] string pwzRelativeUrl,
            uint dwCombineFlags, IntPtr pwzResult, uint cchResult, out uint pcchResult, uint dwReserved);
        [PreserveSig]
        uint CompareUrl([MarshalAs(UnmanagedType.LPWStr)] string pwzUrl1, [MarshalAs(UnmanagedType.LPWStr)] string pwzUrl2,
            uint dwCompareFlags);
        [PreserveSig]
        uint QueryInfo([MarshalAs(UnmanagedType.LPWStr)] string pwzUrl, QUERYOPTION QueryOption, uint dwQueryFlags,
            IntPtr pBuffer, uint cbBuffer, ref uint pcbBuf, uint dwReserved);
    }
}
