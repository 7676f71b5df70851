/*
 * Serves requests on a custom URL scheme to urlmon as a pluggable protocol. Start asks registered
 * handlers for a content stream and MIME type, copies the stream into an in-memory buffer, sends
 * HTTP-style headers through the sink's IHttpNegotiate service and announces the first data.
 * urlmon then pulls bytes with Read, which reports progress until the buffer is drained and then
 * reports the final result. CombineUrl resolves relative links against the base URL and the
 * scheme, and Terminate empties the buffer.
 */
using Lantevex.QuataTor.Common.Utilities;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native;
using IServiceProvider = Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native.IServiceProvider;

#nullable disable
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("956cd1e5-a337-43ca-812f-c2154ac2b7f5")]
internal sealed class ShapeLibraryProtocol : IInternetProtocol, IInternetProtocolRoot, IInternetProtocolInfo
{
  /// <summary>
  /// Holds the whole response; Start fills it, Read drains it and Terminate empties it.
  /// </summary>
  private Stream content = (Stream) new MemoryStream(32768);
  /// <summary>
  /// Stored by Start; Read reports progress through it, so Start must run first.
  /// </summary>
  private IInternetProtocolSink _protocolSink;
  private EventHandler<DataReadyEventArgs> streamRequest;
  /// <summary>
  /// The scheme passed to the constructor; GetRequestUrl returns it and MakeCanonical prefixes it
  /// to build absolute URLs.
  /// </summary>
  private string _schemeName;

  public ShapeLibraryProtocol(string scheme) => this.SetSchemeName(scheme);

  public void AddDataRequestedHandler(EventHandler<DataReadyEventArgs> value)
  {
    EventHandler<DataReadyEventArgs> eventHandler = this.streamRequest;
    EventHandler<DataReadyEventArgs> comparand;
    do
    {
      comparand = eventHandler;
      EventHandler<DataReadyEventArgs> value1 = (EventHandler<DataReadyEventArgs>) Delegate.Combine((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataReadyEventArgs>>(ref this.streamRequest, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  public void RemoveDataRequestedHandler(EventHandler<DataReadyEventArgs> value)
  {
    EventHandler<DataReadyEventArgs> eventHandler = this.streamRequest;
    EventHandler<DataReadyEventArgs> comparand;
    do
    {
      comparand = eventHandler;
      EventHandler<DataReadyEventArgs> value1 = (EventHandler<DataReadyEventArgs>) Delegate.Remove((Delegate) comparand, (Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataReadyEventArgs>>(ref this.streamRequest, value1, comparand);
    }
    while (eventHandler != comparand);
  }

  public string GetRequestUrl() => this._schemeName;

  private void SetSchemeName(string value) => this._schemeName = value;

  public void Resume()
  {
  }

  public void Terminate(uint dwOptions) => this.content.SetLength(0L);

  /// <summary>
  /// Seeking is not supported: the reported position is zero and the buffer position is left
  /// unchanged.
  /// </summary>
  public void Seek(long dlibMove, uint dwOrigin, out ulong plibNewPosition) => plibNewPosition = 0UL;

  public void LockRequest(uint dwOptions)
  {
  }

  public void UnlockRequest()
  {
  }

  public void Abort(int hrReason, uint dwOptions)
  {
  }

  public void Suspend()
  {
  }

  public void Continue(ref PROTOCOLDATA pProtocolData)
  {
  }

  public uint Read(IntPtr pv, uint cb, out uint pcbRead)
  {
    byte[] numArray = new byte[32768];
    // Each call copies at most 32768 bytes, the scratch array's size, even if cb is larger.
    pcbRead = (uint) Math.Min((long) cb, (long) numArray.Length);
    pcbRead = (uint) this.content.Read(numArray, 0, (int) pcbRead);
    // No bytes left means the buffer is exhausted, and S_FALSE tells urlmon that no more data will
    // come.
    if ((int) pcbRead == 0)
      return HRESULT.S_FALSE;
    Marshal.Copy(numArray, 0, pv, (int) pcbRead);
    // Example with a 50000-byte buffer and cb 32768: the first call copies 32768 bytes, reports
    // intermediate data and returns S_OK; the second copies 17232, reaches the end, reports the
    // last data and the result, and returns S_FALSE even though bytes were copied.
    if (this.content.Position >= this.content.Length)
    {
      this._protocolSink.ReportData(BSCF.BSCF_LASTDATANOTIFICATION | BSCF.BSCF_DATAFULLYAVAILABLE, (uint) this.content.Length, (uint) this.content.Length);
      this._protocolSink.ReportResult(HRESULT.S_OK, 0U, (string) null);
      return HRESULT.S_FALSE;
    }
    this._protocolSink.ReportData(BSCF.BSCF_INTERMEDIATEDATANOTIFICATION, (uint) this.content.Position, (uint) this.content.Length);
    return HRESULT.S_OK;
  }

  public void Start(
    string szUrl,
    IInternetProtocolSink pOIProtSink,
    IInternetBindInfo pOIBindInfo,
    uint grfSTI,
    uint dwReserved)
  {
    this._protocolSink = pOIProtSink;
    // Throws if the sink does not expose IServiceProvider.
    IHttpNegotiate httpNegotiate = ShapeLibraryProtocol.ToHttpNegotiate(pOIProtSink);
    string pszAdditionalHeaders;
    // The extra request headers returned here are passed back unchanged to OnResponse.
    httpNegotiate.BeginningTransaction(szUrl, string.Empty, 0U, out pszAdditionalHeaders);
    string mimeMapping;
    using (Stream stream = this.ResolveContent(szUrl, out mimeMapping))
    {
      // A null stream, including the case with no handlers, ends the request with a not-found
      // result and sends no headers.
      if (stream != null)
      {
        // The copy leaves the position at the end of the data, so the buffer is rewound again
        // before Read starts.
        this.content.Seek(0L, SeekOrigin.Begin);
        Utils.CopyStream(stream, this.content, 32768, null);
        // {0} is the MIME type and is present only when one is known; {1} is the byte count.
        // Example: text/html and 1200 bytes give no-cache, Content-Type text/html and
        // Content-Length 1200 followed by a blank line.
        string headers = "Pragma: no-cache\r\n" + (!string.IsNullOrEmpty(mimeMapping) ? "Content-Type: {0}\r\n" : string.Empty) + "Content-Length: {1}\r\n\r\n";
        this.content.Seek(0L, SeekOrigin.Begin);
        string morePrivilegedReason;
        httpNegotiate.OnResponse(200U, string.Format(headers, (object) mimeMapping, (object) this.content.Length), pszAdditionalHeaders, out morePrivilegedReason);
        if (!string.IsNullOrEmpty(mimeMapping))
          this._protocolSink.ReportProgress(22U, mimeMapping);
        // Only the first-data notification is sent here; urlmon then calls Read to pull the bytes.
        this._protocolSink.ReportData(BSCF.BSCF_FIRSTDATANOTIFICATION, 0U, (uint) this.content.Length);
      }
      else
        this._protocolSink.ReportResult(HRESULT.INET_E_OBJECT_NOT_FOUND, 404U, "Page not found");
    }
  }

  public uint ParseUrl(
    string pwzUrl,
    PARSEACTION ParseAction,
    uint dwParseFlags,
    IntPtr pwzResult,
    uint cchResult,
    out uint pcchResult,
    uint dwReserved)
  {
    pcchResult = 0U;
    return HRESULT.INET_E_DEFAULT_ACTION;
  }

  public uint CombineUrl(
    string pwzBaseUrl,
    string pwzRelativeUrl,
    uint dwCombineFlags,
    IntPtr pwzResult,
    uint cchResult,
    out uint pcchResult,
    uint dwReserved)
  {
    string url = this.MakeCanonical(pwzBaseUrl, pwzRelativeUrl);
    // cchResult counts UTF-16 characters and must leave room for a terminating null, so a
    // 10-character URL needs at least 11.
    if ((long) url.Length >= (long) cchResult)
    {
      pcchResult = 0U;
      return HRESULT.S_FALSE;
    }
    Marshal.Copy(url.ToCharArray(), 0, pwzResult, url.Length);
    // Writes the null terminator at byte offset length × 2.
    Marshal.WriteInt16(pwzResult, url.Length * 2, (short) 0);
    pcchResult = (uint) (url.Length + 1);
    return HRESULT.S_OK;
  }

  public uint CompareUrl(string pwzUrl1, string pwzUrl2, uint dwCompareFlags) => (uint) pwzUrl1.CompareTo(pwzUrl2);

  public uint QueryInfo(
    string pwzUrl,
    QUERYOPTION QueryOption,
    uint dwQueryFlags,
    IntPtr pBuffer,
    uint cbBuffer,
    ref uint pcbBuf,
    uint dwReserved)
  {
    return HRESULT.INET_E_DEFAULT_ACTION;
  }

  protected Stream ResolveContent(string url, out string mimeType)
  {
    // With no handlers the request resolves to no stream and an empty MIME type.
    if (this.streamRequest != null)
    {
      DataReadyEventArgs e = new DataReadyEventArgs(url);
      this.streamRequest((object) this, e);
      mimeType = e.GetDecodedText();
      return e.GetContentStream();
    }
    mimeType = string.Empty;
    return (Stream) null;
  }

  private static IHttpNegotiate ToHttpNegotiate(IInternetProtocolSink value)
  {
    IServiceProvider maybeSp = value is IServiceProvider ? (IServiceProvider) value : throw new Exception("Protocol sink does not implement IServiceProvider");
    object ppvObject;
    Guid guidService = typeof (IHttpNegotiate).GUID;
    // The IHttpNegotiate GUID is used both as the service ID and as the requested interface ID.
    maybeSp.QueryService(ref guidService, ref guidService, out ppvObject);
    return (IHttpNegotiate) ppvObject;
  }

  private string MakeCanonical(string baseUrl, string relativeUrl)
  {
    string url;
    int num;
    if (relativeUrl.IndexOf("://") > 0)
      url = relativeUrl;
    else if (relativeUrl.StartsWith("/"))
    {
      url = this.GetRequestUrl() + "://" + relativeUrl.Substring(1);
    }
    else if (relativeUrl.StartsWith("../"))
    {
      num = baseUrl.IndexOf("../");
      url = (num >= 0 ? baseUrl.Substring(num + 1) : baseUrl.Substring(0, baseUrl.LastIndexOf("/") + 1)) + relativeUrl;
    }
    else
      url = !baseUrl.Contains("/") ? this.GetRequestUrl() + "://" + relativeUrl : baseUrl.Substring(0, baseUrl.LastIndexOf("/") + 1) + relativeUrl;
    while ((num = url.IndexOf("/../")) > 0)
    {
      int startIndex = url.LastIndexOf('/', num - 1);
      // With no earlier slash past position 0, only the /.. itself is removed.
      if (startIndex <= 0)
        startIndex = num;
      url = url.Substring(0, startIndex) + url.Substring(num + "/..".Length);
    }
    return url;
  }
}
