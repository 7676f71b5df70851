/*
 * Reads and writes a category configuration as an XML document under one root element. Load parses
 * the stream and rejects it when the root is missing, the schema version is unparseable or newer,
 * or the name or icon size is missing or invalid. It then fills each optional field, keeping a
 * default and logging a warning when a value cannot be converted. Save builds the same layout and
 * stamps the current schema version. It writes optional elements only when they differ from the
 * defaults Load assigns, so an omitted element loads back as its default.
 */
#region Namespaces

using System;
using System.Globalization;
using System.IO;
using System.Xml;

using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;

#endregion

/// <summary>
/// Defines the <see cref="CategoryConfigSerializer" />.
/// </summary>
internal sealed class CategoryConfigSerializer : XmlConfigRepository<ICategoryConfig>
{
    #region Member Vars

    /// <summary>
    /// Defines the Schema.
    /// </summary>
    private static readonly Version Schema = new Version(Constants.CategoryXMLFormatVersion);

    #endregion

    /// <summary>
    /// The Load.
    /// </summary>
    /// <param name="inStream">The inStream<see cref="Stream"/>.</param>
    /// <returns>The <see cref="ICategoryConfig"/>.</returns>
    public override ICategoryConfig Load(Stream inStream)
    {
        XmlDocument xmlDoc;
        // XML parse errors from ReadXml are rethrown as InvalidDataException, so callers see one
        // exception type for bad data.
        try
        {
            xmlDoc = ReadXml(inStream);
        }
        catch (XmlException e)
        {
            throw new InvalidDataException(Constants.MsgXMLError, e);
        }

        // The indexer returns the first child element with the root name, or null when the
        // document's root has a different name.
        XmlElement documentElement = xmlDoc[Constants.XmlRootEleName];
        if (documentElement == null)
        {
            throw new InvalidDataException(Constants.MsgMissingCategoryInfo);
        }

        try
        {
            // A missing attribute yields an empty string, which the Version constructor rejects
            // with an ArgumentException, so it is reported as invalid XML below. Same or older
            // versions load: with a schema of 1.3, "1.2" loads and "2.0" does not.
            Version schemaVersion = new Version(documentElement.GetAttribute(Constants.AttrNameSchemaVersion));
            if (schemaVersion > Schema)
            {
                throw new InvalidDataException(Constants.MsgSchemaTooNew);
            }
        }
        catch (Exception e)
        {
            // The too-new InvalidDataException is none of these types, so it passes through the
            // rethrow below unchanged.
            if (e is ArgumentException || e is FormatException || e is FormatException || e is OverflowException)
            {
                throw new InvalidDataException(Constants.MsgXMLInvalid, e);
            }

            throw;
        }

        CategoryConfig category = new CategoryConfig();

        // The Id is optional and defaults to an empty string rather than null.
        string categoryId = string.Empty;
        XmlElement xmlNodeId = documentElement[Constants.EleNameId];
        if (xmlNodeId != null)
        {
            categoryId = xmlNodeId.InnerText.Trim();
        }

        category.Id = categoryId;

        // The newer element is read first and the older one only when the newer is absent. An
        // empty newer element still wins, because Trim gives "" rather than null.
        string lastModifiedBy = null;
        XmlElement xmlNodeModifiedBy = documentElement[Constants.EleNameModifiedBy];
        if (xmlNodeModifiedBy != null)
        {
            // Use new name.
            lastModifiedBy = xmlNodeModifiedBy.InnerText.Trim();
        }

        if (lastModifiedBy == null)
        {
            XmlElement xmlNodeLastModifiedBy = documentElement[Constants.EleNameLastModifiedBy];
            if (xmlNodeLastModifiedBy != null)
            {
                // Use old name.
                lastModifiedBy = xmlNodeLastModifiedBy.InnerText.Trim();
            }
        }

        // This stays null when neither element exists, unlike the other text fields, which default
        // to an empty string.
        category.LastModifiedBy = lastModifiedBy;

        XmlElement xmlNodeName = documentElement[Constants.EleNameName];
        if (xmlNodeName == null)
        {
            throw new InvalidDataException(Constants.MsgCategoryNameMissing);
        }

        category.Name = Truncate(xmlNodeName.InnerText.Trim(), 128);
        // The empty check runs after trimming, so a name of only whitespace is rejected as well.
        if (category.Name == string.Empty)
        {
            throw new InvalidDataException(Constants.MsgCategoryNameEmpty);
        }

        // The icon size is required and must be NxN with both sides as identical text. For
        // example, "32x32" gives 32, while "32x16", "32" and "32x032" are all rejected.
        XmlElement xmlNodeShapeIconSize = documentElement[Constants.EleNameShapeIconSize];
        if (xmlNodeShapeIconSize == null)
        {
            throw new InvalidDataException(Constants.MsgShapeIconSizeMissing);
        }

        try
        {
            string[] sizeDim = xmlNodeShapeIconSize.InnerText.Trim().Split(new char[] { 'x' });
            if (sizeDim.Length == 2 && sizeDim[0] == sizeDim[1])
            {
                category.ShapeIconSize = Convert.ToInt32(sizeDim[0]);
            }
            else
            {
                // This InvalidDataException is not an ArgumentException, so the catch below
                // rethrows it as is.
                throw new InvalidDataException(Constants.MsgShapeIconSizeInvalid);
            }
        }
        catch(Exception e)
        {
            // Only argument-type failures are wrapped. A FormatException or OverflowException from
            // Convert.ToInt32 propagates unchanged.
            if (e is ArgumentNullException || e is ArgumentException)
            {
                throw new InvalidDataException(Constants.MsgShapeIconSizeInvalid, e);
            }

            throw;
        }

        // Defaults to true when the element is absent or cannot be converted.
        bool categoryShowShapeNames = true;
        XmlElement xmlNodeShowShapeNames = documentElement[Constants.EleNameShowShapeNames];
        if (xmlNodeShowShapeNames != null)
        {
            try
            {
                // Convert.ToBoolean accepts "True" or "False" in any case, with surrounding
                // whitespace. Anything else throws a FormatException, which is logged while the
                // default is kept.
                categoryShowShapeNames = Convert.ToBoolean(xmlNodeShowShapeNames.InnerText);
            }
            catch (FormatException)
            {
                Logger.Warn(Constants.MsgShowShapeNamesUnconvertible);
            }
        }

        category.ShowShapeNames = categoryShowShapeNames;

        // The optional text fields from here share one pattern: an empty string when absent,
        // otherwise trimmed and passed through Truncate with a field-specific limit of 128, 256 or
        // 1024.
        string categorySortKey = string.Empty;
        XmlElement xmlNodeSortKey = documentElement[Constants.EleNameSortKey];
        if (xmlNodeSortKey != null)
        {
            categorySortKey = Truncate(xmlNodeSortKey.InnerText.Trim(), 128);
        }

        category.SortKey = categorySortKey;

        string categorySlug = string.Empty;
        XmlElement xmlNodeSlug = documentElement[Constants.EleNameSlug];
        if (xmlNodeSlug != null)
        {
            categorySlug = Truncate(xmlNodeSlug.InnerText.Trim(), 128);
        }

        category.Slug = categorySlug;

        string categoryAuthor = string.Empty;
        XmlElement xmlNodeAuthor = documentElement[Constants.EleNameAuthor];
        if (xmlNodeAuthor != null)
        {
            categoryAuthor = Truncate(xmlNodeAuthor.InnerText.Trim(), 256);
        }

        category.Author = categoryAuthor;

        string categoryAuthorWebsite = string.Empty;
        XmlElement xmlNodeAuthorWebsite = documentElement[Constants.EleNameAuthorWebsite];
        if (xmlNodeAuthorWebsite != null)
        {
            categoryAuthorWebsite = Truncate(xmlNodeAuthorWebsite.InnerText.Trim(), 1024);
        }

        category.AuthorWebsite = categoryAuthorWebsite;

        string categoryLicense = string.Empty;
        XmlElement xmlNodeLicense = documentElement[Constants.EleNameLicense];
        if (xmlNodeLicense != null)
        {
            categoryLicense = Truncate(xmlNodeLicense.InnerText.Trim(), 256);
        }

        category.License = categoryLicense;

        string categoryLicenseLink = string.Empty;
        XmlElement xmlNodeLicenseLink = documentElement[Constants.EleNameLicenseLink];
        if (xmlNodeLicenseLink != null)
        {
            categoryLicenseLink = Truncate(xmlNodeLicenseLink.InnerText.Trim(), 1024);
        }

        category.LicenseLink = categoryLicenseLink;

        string categoryDescription = string.Empty;
        XmlElement xmlNodeDescription = documentElement[Constants.EleNameDescription];
        if (xmlNodeDescription != null)
        {
            // The description is not trimmed. Line-break sequences are replaced before the 32000
            // limit applies, so the limit counts the replaced text.
            categoryDescription = Truncate(xmlNodeDescription.InnerText.Replace(Constants.XMLLineBreak, Constants.XMLLineBreakReplacement), 32000);
        }

        category.Description = categoryDescription;

        string categoryTags = string.Empty;
        XmlElement xmlNodeTags = documentElement[Constants.EleNameTags];
        if (xmlNodeTags != null)
        {
            categoryTags = Truncate(xmlNodeTags.InnerText.Trim(), 1024);
        }

        category.Tags = categoryTags;

        // An absent or unreadable flag means not paid. The same false default applies to IsPublic
        // and IsFeatured below.
        bool isPaid = false;
        XmlElement xmlNodeIsPaid = documentElement[Constants.EleNameIsPaid];
        if (xmlNodeIsPaid != null)
        {
            try
            {
                isPaid = Convert.ToBoolean(xmlNodeIsPaid.InnerText);
            }
            catch (FormatException)
            {
                Logger.Warn(Constants.MsgIsPaidUnconvertible);
            }
        }

        category.IsPaid = isPaid;

        decimal categoryCost = default(decimal);
        XmlElement xmlNodeCost = documentElement[Constants.EleNameCost];
        if (xmlNodeCost != null)
        {
            try
            {
                // Invariant culture makes "12.50" parse the same on every machine and matches the
                // format Save writes. Format or overflow errors keep zero, and any other exception
                // propagates.
                categoryCost = Convert.ToDecimal(xmlNodeCost.InnerText, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                if (e is FormatException || e is OverflowException)
                {
                    Logger.Warn(Constants.MsgCostUnconvertible);
                }
                else
                {
                    throw;
                }
            }
        }

        category.Cost = categoryCost;

        // Hashes stay null when absent, while an empty element gives an empty string, so Save can
        // tell the two cases apart.
        string iconHash = null;
        XmlElement xmlNodeIconHash = documentElement[Constants.EleNameIconHash];
        if (xmlNodeIconHash != null)
        {
            iconHash = xmlNodeIconHash.InnerText.Trim();
        }

        category.IconHash = iconHash;

        string screenshotHash = null;
        XmlElement xmlNodeScreenshotHash = documentElement[Constants.EleNameScreenshotHash];
        if (xmlNodeScreenshotHash != null)
        {
            screenshotHash = xmlNodeScreenshotHash.InnerText.Trim();
        }

        category.ScreenshotHash = screenshotHash;

        bool isPublic = false;
        XmlElement xmlNodeIsPublic = documentElement[Constants.EleNameIsPublic];
        if (xmlNodeIsPublic != null)
        {
            try
            {
                isPublic = Convert.ToBoolean(xmlNodeIsPublic.InnerText);
            }
            catch (FormatException)
            {
                Logger.Warn(Constants.MsgIsPublicUnconvertible);
            }
        }

        category.IsPublic = isPublic;

        bool isFeatured = false;
        XmlElement xmlNodeIsFeatured = documentElement[Constants.EleNameIsFeatured];
        if (xmlNodeIsFeatured != null)
        {
            try
            {
                isFeatured = Convert.ToBoolean(xmlNodeIsFeatured.InnerText);
            }
            catch (FormatException)
            {
                Logger.Warn(Constants.MsgIsFeaturedUnconvertible);
            }
        }

        category.IsFeatured = isFeatured;

        // A value of -2 marks an absent element. Save writes this field only for values of -1 or
        // more, so a missing element stays missing after a save and reload.
        int trialShapeActive = -2;
        XmlElement xmlNodeTrialShapeActive = documentElement[Constants.EleNameTrialShapesPerCategory];
        if (xmlNodeTrialShapeActive != null)
        {
            try
            {
                trialShapeActive = Convert.ToInt32(xmlNodeTrialShapeActive.InnerText);
            }
            catch (Exception e)
            {
                if (e is FormatException | e is OverflowException)
                {
                    Logger.Warn(Constants.MsgTrialShapesPerCategoryUnconvertible);
                }
                else
                {
                    throw;
                }
            }
        }

        category.TrialShapesPerCategory = trialShapeActive;

        // Unlike the other flags this defaults to true, which matches Save writing it only when it
        // is false.
        bool isExpanded = true;
        XmlElement xmlNodeIsExpanded = documentElement[Constants.EleNameIsExpanded];
        if (xmlNodeIsExpanded != null)
        {
            try
            {
                isExpanded = Convert.ToBoolean(xmlNodeIsExpanded.InnerText);
            }
            catch (FormatException)
            {
                Logger.Warn(Constants.MsgIsExpandedUnconvertible);
            }
        }

        category.IsExpanded = isExpanded;

        // A value of -1 means no count was stored. Save writes only counts of zero or more.
        int categoryShapeCount = -1;
        XmlElement xmlNodeShapeCount = documentElement[Constants.EleNameShapeCount];
        if (xmlNodeShapeCount != null)
        {
            try
            {
                categoryShapeCount = Convert.ToInt32(xmlNodeShapeCount.InnerText);
            }
            catch (Exception e)
            {
                if (e is FormatException || e is OverflowException)
                {
                    Logger.Warn(Constants.MsgShapeCountUnconvertible);
                }
                else
                {
                    throw;
                }
            }
        }

        category.ShapeCount = categoryShapeCount;

        return category;
    }

    /// <summary>
    /// The Save.
    /// </summary>
    /// <param name="category">The category<see cref="ICategoryConfig"/>.</param>
    /// <param name="outStream">The outStream<see cref="Stream"/>.</param>
    public override void Save(ICategoryConfig category, Stream outStream)
    {
        // Elements are appended in a fixed order, but Load looks each one up by name, so the order
        // does not affect reading.
        XmlDocument xmlDoc = new XmlDocument();

        XmlElement xmlCategory = xmlDoc.AppendChild(xmlDoc.CreateElement(Constants.XmlRootEleName)) as XmlElement;
        // The current schema version is always stamped, so any file written here passes Load's
        // version check.
        xmlCategory.SetAttribute(Constants.AttrNameSchemaVersion, Schema.ToString());

        // Optional strings are written only when non-empty. Load turns a missing element back into
        // an empty string, or into null for the modifier.
        if (!string.IsNullOrEmpty(category.Id))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameId)).InnerText = category.Id;
        }

        // Only the newer element name is written, so the older name is read by Load but never
        // produced.
        if (!string.IsNullOrEmpty(category.LastModifiedBy))
        {
            // Use new name.
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameModifiedBy)).InnerText = category.LastModifiedBy;
        }

        // The name, icon size and name-visibility flag are always written. The size is formatted
        // as NxN, so 48 becomes "48x48", the form Load requires.
        xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameName)).InnerText = category.Name;
        xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameShapeIconSize)).InnerText = $"{category.ShapeIconSize}x{category.ShapeIconSize}";
        // bool.ToString gives "True" or "False", which Convert.ToBoolean in Load reads back.
        xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameShowShapeNames)).InnerText = category.ShowShapeNames.ToString();

        if (!string.IsNullOrEmpty(category.SortKey))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameSortKey)).InnerText = category.SortKey;
        }

        if (!string.IsNullOrEmpty(category.Slug))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameSlug)).InnerText = category.Slug;
        }

        if (!string.IsNullOrEmpty(category.Author))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameAuthor)).InnerText = category.Author;
        }

        if (!string.IsNullOrEmpty(category.AuthorWebsite))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameAuthorWebsite)).InnerText = category.AuthorWebsite;
        }

        if (!string.IsNullOrEmpty(category.License))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameLicense)).InnerText = category.License;
        }

        if (!string.IsNullOrEmpty(category.LicenseLink))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameLicenseLink)).InnerText = category.LicenseLink;
        }

        if (!string.IsNullOrEmpty(category.Description))
        {
            // A CDATA section keeps markup characters in the description without escaping them.
            System.Xml.XmlElement xmlDesc = xmlDoc.CreateElement(Constants.EleNameDescription);
            xmlDesc.AppendChild(xmlDoc.CreateCDataSection(category.Description));
            xmlCategory.AppendChild(xmlDesc);
        }

        if (!string.IsNullOrEmpty(category.Tags))
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameTags)).InnerText = category.Tags;
        }

        // Flags whose load default is false are written only when true, here and for IsPublic and
        // IsFeatured.
        if (category.IsPaid)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameIsPaid)).InnerText = category.IsPaid.ToString();
        }

        // A zero cost is omitted because Load defaults to zero. Invariant culture matches Load's
        // parsing.
        if (category.Cost != decimal.Zero)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameCost)).InnerText = category.Cost.ToString(CultureInfo.InvariantCulture);
        }

        // Hashes are checked only for null, so an empty hash is still written as an empty element
        // and reloads as an empty string.
        if (category.IconHash != null)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameIconHash)).InnerText = category.IconHash;
        }

        if (category.ScreenshotHash != null)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameScreenshotHash)).InnerText = category.ScreenshotHash;
        }

        if (category.IsPublic)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameIsPublic)).InnerText = category.IsPublic.ToString();
        }

        if (category.IsFeatured)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameIsFeatured)).InnerText = category.IsFeatured.ToString();
        }

        // A value of -2, the load default for an absent element, and anything lower are omitted.
        if (category.TrialShapesPerCategory >= -1)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameTrialShapesPerCategory)).InnerText = category.TrialShapesPerCategory.ToString();
        }

        // This is written only when false, because Load treats a missing element as true.
        if (!category.IsExpanded)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameIsExpanded)).InnerText = category.IsExpanded.ToString();
        }

        // Negative counts, including the -1 load default, are omitted.
        if (category.ShapeCount >= 0)
        {
            xmlCategory.AppendChild(xmlDoc.CreateElement(Constants.EleNameShapeCount)).InnerText = category.ShapeCount.ToString();
        }

        WriteXml(xmlDoc, outStream);
    }
}
