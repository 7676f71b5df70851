/*
 * Registers a COM class factory with the urlmon internet session as the handler for one URL
 * scheme. Whenever urlmon asks it for a protocol interface, it creates a new ShapeLibraryProtocol
 * for that scheme and hooks its data request to the ContentResolver callback, so each request is
 * answered with the callback's stream and MIME type. Unregister must be called on the instance
 * Register returned to remove that same registration.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser.ProtocolHandler.Native;

#nullable disable
internal sealed class ProtocolFactory : IClassFactory
{
  /// <summary>
  /// The scheme given to Register; it identifies the registration in Unregister and is passed to
  /// every protocol this factory creates.
  /// </summary>
  private string uri = string.Empty;
  private ProtocolFactory.ContentResolver contentFactoryCallback;

  [DllImport("urlmon.dll")]
  private static extern int CoInternetGetSession(
    uint dwSessionMode,
    ref IInternetSession ppIInternetSession,
    uint dwReserved);

  private ProtocolFactory(string uri, ProtocolFactory.ContentResolver contentFactoryCallback)
  {
    this.uri = uri;
    this.contentFactoryCallback = contentFactoryCallback;
  }

  public static ProtocolFactory Register(
    string scheme,
    ProtocolFactory.ContentResolver contentFactoryCallback)
  {
    IInternetSession ppIInternetSession = (IInternetSession) null;
    // A nonzero HRESULT or a null session aborts before anything is registered.
    if (ProtocolFactory.CoInternetGetSession(0U, ref ppIInternetSession, 0U) != 0 || ppIInternetSession == null)
      throw new InvalidOperationException("Unable to get GetSession");
    ProtocolFactory protocolFactory;
    try
    {
      // The CLSID handed to urlmon comes from the GuidAttribute on ShapeLibraryProtocol.
      Guid protocolGuid = ProtocolFactory.ToGuid(typeof (ShapeLibraryProtocol));
      protocolFactory = new ProtocolFactory(scheme, contentFactoryCallback);
      int num = ppIInternetSession.RegisterNameSpace((IClassFactory) protocolFactory, ref protocolGuid, scheme, 0U, (string) null, 0U);
      if (num != 0)
        throw new Win32Exception(num);
    }
    finally
    {
      // The session reference is released whether registration succeeds or throws.
      Marshal.ReleaseComObject((object) ppIInternetSession);
    }
    return protocolFactory;
  }

  public void Unregister()
  {
    IInternetSession ppIInternetSession = (IInternetSession) null;
    if (ProtocolFactory.CoInternetGetSession(0U, ref ppIInternetSession, 0U) != 0 || ppIInternetSession == null)
      throw new InvalidOperationException("Unable to get GetSession");
    try
    {
      // Uses this instance and its stored scheme, so it only undoes a registration made with the
      // same object.
      ppIInternetSession.UnregisterNameSpace((IClassFactory) this, this.uri);
    }
    finally
    {
      Marshal.ReleaseComObject((object) ppIInternetSession);
    }
  }

  public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
  {
    ppvObject = IntPtr.Zero;
    // Aggregation is refused with CLASS_E_NOAGGREGATION.
    if (pUnkOuter != IntPtr.Zero)
      return -2147221232;
    // Each supported interface request gets a fresh protocol object; any other IID returns
    // E_NOINTERFACE with a zero pointer.
    if (riid == typeof (IInternetProtocol).GUID)
    {
      ShapeLibraryProtocol protocol = this.CreateProtocol();
      ppvObject = Marshal.GetComInterfaceForObject((object) protocol, typeof (IInternetProtocol));
    }
    else if (riid == typeof (IInternetProtocolInfo).GUID)
    {
      ShapeLibraryProtocol protocol = this.CreateProtocol();
      ppvObject = Marshal.GetComInterfaceForObject((object) protocol, typeof (IInternetProtocolInfo));
    }
    else if (riid == typeof (IInternetProtocolRoot).GUID)
    {
      ShapeLibraryProtocol protocol = this.CreateProtocol();
      ppvObject = Marshal.GetComInterfaceForObject((object) protocol, typeof (IInternetProtocolRoot));
    }
    else
      return -2147467262;
    return 0;
  }

  public void LockServer(bool fLock)
  {
  }

  private static Guid ToGuid(Type type)
  {
    object[] attributes = type.GetCustomAttributes(typeof (GuidAttribute), false);
    // A type without the attribute cannot be registered, so this fails rather than using an empty
    // GUID.
    if (attributes.Length == 0)
      throw new ApplicationException(string.Format("Type {0} has no GuidAttribute.", (object) type.FullName));
    return new Guid(((GuidAttribute) attributes[0]).Value);
  }

  private ShapeLibraryProtocol CreateProtocol()
  {
    ShapeLibraryProtocol protocol = new ShapeLibraryProtocol(this.uri);
    protocol.AddDataRequestedHandler(new EventHandler<DataReadyEventArgs>(this.HandleProtocolStreamRequest));
    return protocol;
  }

  /// <summary>
  /// The resolver's stream becomes the content, and its mimeType output is stored with
  /// SetDecodedText, which the protocol reads back as the MIME type.
  /// </summary>
  private void HandleProtocolStreamRequest(object sender, DataReadyEventArgs e)
  {
    string mimeType;
    e.SetContentStream(this.contentFactoryCallback(e.GetResourceName(), out mimeType));
    e.SetDecodedText(mimeType);
  }

  public delegate Stream ContentResolver(string url, out string mimeType);
}
