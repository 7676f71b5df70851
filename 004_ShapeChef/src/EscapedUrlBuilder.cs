/*
 * Builds service and api-version urls from a normalized base url, and fills a request url with a
 * value and an optional argument, both run through Uri.EscapeDataString so that reserved
 * characters become percent escapes.
 */
using System;

/// <summary>
/// Fills url templates with escaped values
/// </summary>
internal sealed class EscapedUrlBuilder : IUrlTemplate
{
    private string baseUrl;

    public EscapedUrlBuilder(string baseUrl)
    {
        // The decoded suffix is appended only when it is missing, so the stored base ends with it
        // exactly once. A null baseUrl throws here.
        this.baseUrl = !baseUrl.EndsWith(StringResolver.DecodeString(-1594005096))
            ? baseUrl + StringResolver.DecodeString(-1594005096)
            : baseUrl;
    }

    public string GetServiceUrl()
    {
        return string.Format(StringResolver.DecodeString(-1594005104), baseUrl);
    }

    public string FillTemplate(string value, string argument)
    {
        string url = string.Format(StringResolver.DecodeString(-1594005114), GetServiceUrl(),
            Uri.EscapeDataString(value));
        if (!string.IsNullOrEmpty(argument))
        {
            url += string.Format(StringResolver.DecodeString(-1594005140), Uri.EscapeDataString(argument));
        }
        return url;
    }

    public string GetApiVersion()
    {
        return string.Format(StringResolver.DecodeString(-1594005168), baseUrl);
    }
}
