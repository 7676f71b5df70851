using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class ResourceAccessor
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal ResourceAccessor()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (resourceMan == null)
        {
            resourceMan = new ResourceManager(ResourceStringLoader.ResolveString(1602815235), typeof(ResourceAccessor).Assembly);
        }
        return resourceMan;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        resourceCulture = value;
    }
}
