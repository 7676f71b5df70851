/// <summary>
/// XML names and messages of the category configuration file.
/// </summary>
internal static class Constants
{
    public const string CategoryXMLFormatVersion = "1.0";
    public const string XmlRootEleName = "Category";
    public const string AttrNameSchemaVersion = "Version";
    public const string XMLLineBreak = "\n";
    public const string XMLLineBreakReplacement = "\r\n";

    public const string EleNameId = "Id";
    public const string EleNameName = "Name";
    public const string EleNameModifiedBy = "ModifiedBy";
    public const string EleNameLastModifiedBy = "LastModifiedBy";
    public const string EleNameShapeIconSize = "ShapeIconSize";
    public const string EleNameShowShapeNames = "ShowShapeNames";
    public const string EleNameSortKey = "SortKey";
    public const string EleNameSlug = "Slug";
    public const string EleNameAuthor = "Author";
    public const string EleNameAuthorWebsite = "AuthorWebsite";
    public const string EleNameLicense = "License";
    public const string EleNameLicenseLink = "LicenseLink";
    public const string EleNameDescription = "Description";
    public const string EleNameTags = "Tags";
    public const string EleNameIsPaid = "IsPaid";
    public const string EleNameCost = "Cost";
    public const string EleNameIconHash = "IconHash";
    public const string EleNameScreenshotHash = "ScreenshotHash";
    public const string EleNameIsPublic = "IsPublic";
    public const string EleNameIsFeatured = "IsFeatured";
    public const string EleNameTrialShapesPerCategory = "TrialShapesPerCategory";
    public const string EleNameIsExpanded = "IsExpanded";
    public const string EleNameShapeCount = "ShapeCount";

    public const string MsgXMLError = "The category configuration file could not be read.";
    public const string MsgXMLInvalid = "The version of the category configuration file is missing or invalid.";
    public const string MsgMissingCategoryInfo = "The category configuration file has no category element.";
    public const string MsgSchemaTooNew = "The category configuration file was written by a newer version.";
    public const string MsgCategoryNameMissing = "The category configuration file has no name.";
    public const string MsgCategoryNameEmpty = "The category name is empty.";
    public const string MsgShapeIconSizeMissing = "The category configuration file has no shape icon size.";
    public const string MsgShapeIconSizeInvalid = "The shape icon size of the category is invalid.";
    public const string MsgShowShapeNamesUnconvertible = "The category value 'ShowShapeNames' could not be read.";
    public const string MsgIsPaidUnconvertible = "The category value 'IsPaid' could not be read.";
    public const string MsgCostUnconvertible = "The category value 'Cost' could not be read.";
    public const string MsgIsPublicUnconvertible = "The category value 'IsPublic' could not be read.";
    public const string MsgIsFeaturedUnconvertible = "The category value 'IsFeatured' could not be read.";
    public const string MsgTrialShapesPerCategoryUnconvertible = "The category value 'TrialShapesPerCategory' could not be read.";
    public const string MsgIsExpandedUnconvertible = "The category value 'IsExpanded' could not be read.";
    public const string MsgShapeCountUnconvertible = "The category value 'ShapeCount' could not be read.";
}
