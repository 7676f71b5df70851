/*
 * URL-building contract for the online shape library: each address starts from a library id, then
 * a root category id, then a chain of subcategory ids, and narrows to a shape or subcategory.
 * Icon, screenshot, preview, archive, data and content addresses have separate methods, and
 * EncodeUrlSegment works on a single path segment.
 */
using System.Collections.Generic;

using Lantevex.QuataTor.Data.ShapeLibrary.Online;


internal interface IWebApiUrlBuilder
{
    #region Methods (16) 

    string GetBaseUrl();
    string BuildLibraryUrl(string shapeLibraryId);
    /// <summary>
    /// fromRevision is nullable, and includeOptions is one of the GetShapeLibraryIncludeOptions
    /// levels None, RootCategories or All.
    /// </summary>
    string BuildShapeLibraryUrl(string shapeLibraryId, int? fromRevision, GetShapeLibraryIncludeOptions includeOptions);
    string BuildLibraryItemsUrl(string shapeLibraryId);
    string BuildRootCategoryUrl(string shapeLibraryId, string rootCategoryId);
    string BuildRootCategoryIconUrl(string shapeLibraryId, string rootCategoryId);
    string BuildRootCategoryScreenshotUrl(string shapeLibraryId, string rootCategoryId);
    string BuildRootCategoryArchiveUrl(string shapeLibraryId, string rootCategoryId);
    /// <summary>
    /// subCategoryIds is the chain of subcategory ids below the root category, from which the shape
    /// and subcategory methods build their addresses.
    /// </summary>
    string BuildShapeUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds);
    string BuildShapeIconUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds);
    string BuildShapePreviewUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds);
    string BuildShapeDataUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, string shapeId);
    string BuildSubCategoryUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, string subCategoryId);
    string BuildSubCategoryIconUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, string subCategoryId);
    string BuildShapeContentUrl(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, string subCategoryId);
    string EncodeUrlSegment(string segment);

    #endregion Methods 
}
