/*
 * Builds the online shape library's urls by layering decoded format strings. Each method formats
 * the url of a shallower method, so the library, items, root category, category path and item
 * segments build up from the normalized base url. Several methods share one format, so the same
 * step appears at different depths of the chain. Nothing is stored except the base url, and
 * segment values are inserted as passed.
 */
using System.Collections.Generic;
using System.Text;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;

/// <summary>
/// Builds the web api urls of the online shape library
/// </summary>
internal sealed class ShapeLibraryUrlBuilder : IWebApiUrlBuilder
{
    private string baseUrl;

    public ShapeLibraryUrlBuilder(string baseUrl)
    {
        // Normalizes the base the same way as EscapedUrlBuilder: the decoded suffix is added only
        // when baseUrl lacks it, and a null baseUrl throws.
        this.baseUrl = !baseUrl.EndsWith(StringResolver.DecodeString(-1594005096))
            ? baseUrl + StringResolver.DecodeString(-1594005096)
            : baseUrl;
    }

    public string GetBaseUrl()
    {
        return string.Format(StringResolver.DecodeString(-1594005168), baseUrl);
    }

    public string BuildLibraryUrl(string library)
    {
        return string.Format(StringResolver.DecodeString(-1594012851), GetBaseUrl(), library);
    }

    public string BuildShapeLibraryUrl(string library, int? filterId, GetShapeLibraryIncludeOptions includeOptions)
    {
        string query = string.Empty;
        // The filter part goes first. Whether it is present decides which decoded separator
        // introduces the include part below.
        if (filterId.HasValue)
        {
            query += string.Format(StringResolver.DecodeString(-1594012865), filterId.Value);
        }
        // Options other than RootCategories and All leave the query as it is, so the url may carry
        // only the filter or no query at all.
        switch (includeOptions)
        {
            case GetShapeLibraryIncludeOptions.RootCategories:
                // The first decoded separator is used when the query already holds the filter, the
                // second when the query is empty. For example, no filter with All gives the second
                // separator followed by the All part.
                query = query
                        + (query != string.Empty ? StringResolver.DecodeString(-1594012900) : StringResolver.DecodeString(-1594012892))
                        + StringResolver.DecodeString(-1594012908);
                break;
            case GetShapeLibraryIncludeOptions.All:
                query = query
                        + (query != string.Empty ? StringResolver.DecodeString(-1594012900) : StringResolver.DecodeString(-1594012892))
                        + StringResolver.DecodeString(-1594012949);
                break;
        }
        return BuildLibraryUrl(library) + query;
    }

    public string BuildLibraryItemsUrl(string library)
    {
        return string.Format(StringResolver.DecodeString(-1594012974), BuildLibraryUrl(library));
    }

    public string BuildRootCategoryUrl(string library, string rootCategory)
    {
        return string.Format(StringResolver.DecodeString(-1594012851), BuildLibraryItemsUrl(library), rootCategory);
    }

    public string BuildRootCategoryIconUrl(string library, string rootCategory)
    {
        return string.Format(StringResolver.DecodeString(-1594012985), BuildRootCategoryUrl(library, rootCategory));
    }

    public string BuildRootCategoryScreenshotUrl(string library, string rootCategory)
    {
        return string.Format(StringResolver.DecodeString(-1594013002), BuildRootCategoryUrl(library, rootCategory));
    }

    public string BuildRootCategoryArchiveUrl(string library, string rootCategory)
    {
        return string.Format(StringResolver.DecodeString(-1594013029), BuildRootCategoryUrl(library, rootCategory));
    }

    public string BuildShapeUrl(string library, string rootCategory, IEnumerable<string> categoryPath)
    {
        // Applies the same format as BuildLibraryItemsUrl, but to the url from BuildShapeIconUrl,
        // so this url sits one step deeper than the icon url.
        return string.Format(StringResolver.DecodeString(-1594012974),
            BuildShapeIconUrl(library, rootCategory, categoryPath));
    }

    public string BuildShapeIconUrl(string library, string rootCategory, IEnumerable<string> categoryPath)
    {
        var url = new StringBuilder();
        url.Append(BuildRootCategoryUrl(library, rootCategory));
        // Each category is formatted onto the root category url in order. An empty path leaves
        // just the root category url.
        foreach (string category in categoryPath)
        {
            url.AppendFormat(StringResolver.DecodeString(-1594013047), category);
        }
        return url.ToString();
    }

    public string BuildShapePreviewUrl(string library, string rootCategory, IEnumerable<string> categoryPath)
    {
        return string.Format(StringResolver.DecodeString(-1594013069),
            BuildShapeIconUrl(library, rootCategory, categoryPath));
    }

    public string BuildShapeDataUrl(string library, string rootCategory, IEnumerable<string> categoryPath, string item)
    {
        // Joins the item onto the preview url with the two-argument format that BuildLibraryUrl
        // and BuildRootCategoryUrl also use. The sub-category, sub-category icon and content urls
        // all build on this result.
        return string.Format(StringResolver.DecodeString(-1594012851),
            BuildShapePreviewUrl(library, rootCategory, categoryPath), item);
    }

    public string BuildSubCategoryUrl(string library, string rootCategory, IEnumerable<string> categoryPath, string item)
    {
        return string.Format(StringResolver.DecodeString(-1594012985),
            BuildShapeDataUrl(library, rootCategory, categoryPath, item));
    }

    public string BuildSubCategoryIconUrl(string library, string rootCategory, IEnumerable<string> categoryPath, string item)
    {
        return string.Format(StringResolver.DecodeString(-1594013088),
            BuildShapeDataUrl(library, rootCategory, categoryPath, item));
    }

    public string BuildShapeContentUrl(string library, string rootCategory, IEnumerable<string> categoryPath, string item)
    {
        return string.Format(StringResolver.DecodeString(-1594013098),
            BuildShapeDataUrl(library, rootCategory, categoryPath, item));
    }

    public string EncodeUrlSegment(string library)
    {
        // Formats the url of the given library with one more decoded format.
        return string.Format(StringResolver.DecodeString(-1594013119), BuildLibraryUrl(library));
    }
}
