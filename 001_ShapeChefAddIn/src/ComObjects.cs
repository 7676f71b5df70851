using System.Runtime.InteropServices;

/// <summary>
/// Releases the COM objects the add-in gets from PowerPoint; objects that are not COM objects (as under Mono) are left
/// to the garbage collector.
/// </summary>
internal static class ComObjects
{
    public static int Release(object comObject)
    {
        return comObject != null && Marshal.IsComObject(comObject) ? Marshal.ReleaseComObject(comObject) : 0;
    }
}
