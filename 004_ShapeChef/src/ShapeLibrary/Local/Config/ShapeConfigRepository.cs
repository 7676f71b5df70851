/*
 * Reads and writes a shape's settings as an XML document with one Config root element, checked
 * against the file-format version taken from resources. Load parses the stream through the base
 * class's ReadXml, rejects anything malformed, newer than that version or missing required
 * elements with InvalidDataException, and fills a ShapeConfig. Save builds the same layout and
 * hands it to WriteXml. The two methods agree on element names, the version attribute and the
 * "x,y" position text, so what Save writes, Load reads back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using CP = Lantevex.QuataTor.Common.Properties.Resources;
using CU = Lantevex.QuataTor.Common.Utilities;
using U = Lantevex.QuataTor.Common.Utilities.Utils;
using I = System.IO;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    internal sealed class ShapeConfigRepository : XmlConfigRepository<IShapeConfig>
    {
        /// <summary>
        /// Used both as the ceiling for files Load accepts and as the version Save stamps, so a
        /// file this class writes always passes its own check.
        /// </summary>
        private static readonly Version ExpectedVersion = new Version(CP.ConfigFileVersion);

        public ShapeConfigRepository()
        {
        }

        #region [Public Methods] ---------------------------------------------------------

        public override IShapeConfig Load(I.Stream source)
        {
            // Load and read the document.
            XmlDocument xmlDocument = null;
            try
            {
                // Only XmlException is converted here; any other exception from ReadXml, such as a
                // stream failure, propagates unchanged.
                xmlDocument = ReadXml(source);
            }
            catch (XmlException ex)
            {
                // Invalid XML
                throw new I.InvalidDataException(CP.ConfigFileCouldNotBeLoaded, ex);
            }

            var configElement = xmlDocument[ShapeConfigXmlConstants.ConfigElement];
            if(configElement == null)
            {
                // <Config> element not found
                throw new I.InvalidDataException(CP.ConfigFileConfigElementMissing);
            }

            try
            {
                // A missing attribute gives an empty string, which the Version constructor
                // rejects, so it lands in the missing-or-invalid branch below. Older or equal
                // versions are accepted.
                var version = new Version(configElement.GetAttribute(ShapeConfigXmlConstants.ConfigVersionAttribute));
                // The InvalidDataException thrown here is none of the types tested in the catch,
                // so it is rethrown as the wrong-version error, not rewrapped.
                if (version > ExpectedVersion)
                    throw new I.InvalidDataException(CP.ConfigFileWrongVersion);
            }
            catch (Exception ex)
            {
                if(ex is ArgumentException || ex is FormatException || ex is FormatException || ex is OverflowException)
                {
                    // Invalid or missing version number
                    throw new I.InvalidDataException(CP.ConfigFileVersionMissingOrInvalid, ex);
                }

                throw;
            }

            var result = new ShapeConfig();
            // Id is optional and becomes an empty string when absent.
            var id = string.Empty;
            var idElem = configElement[ShapeConfigXmlConstants.IdElement];
            if (idElem != null) id = idElem.InnerText.Trim();
            result.Id = id;

            var nameElem = configElement[ShapeConfigXmlConstants.NameElement];
            if (nameElem == null)
            {
                // No shape name specified.
                throw new I.InvalidDataException(CP.ConfigFileNameElementMissing);
            }
            // The text is trimmed before the empty check, so a name made only of whitespace is
            // rejected too.
            result.Name = U.Truncate(nameElem.InnerText.Trim(), 128);
            if (result.Name == string.Empty)
            {
                // Empty shape name.
                throw new I.InvalidDataException(CP.ConfigFileNameElementIsEmpty);
            }

            // SortKey is optional; absent means an empty string.
            var sortKey = string.Empty;
            var sortKeyElem = configElement[ShapeConfigXmlConstants.SortKeyElement];
            if (sortKeyElem != null)
                sortKey = Truncate(sortKeyElem.InnerText.Trim(), 128);
            result.SortKey = sortKey;

            var tagsElem = configElement[ShapeConfigXmlConstants.TagsElement];
            // The Tags element is required but may be empty, giving an empty Tags string.
            if (tagsElem == null)
            {
                // No <Tags> element
                throw new I.InvalidDataException(CP.ConfigFileTagsElementMissing);
            }

            var tags = new List<string>();
            // Splits on commas, trims, drops blanks and removes case-insensitive duplicates,
            // keeping the first spelling in order; for example " red, Blue,,blue " yields "red"
            // and "Blue", joined with TagSeparator.
            foreach (var tag in tagsElem.InnerText.Split(',')
                                        .Select(t => t.Trim()).Where(t => !string.IsNullOrEmpty(t)).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                tags.Add(tag);
            }
            result.Tags = string.Join(ShapeConfigConstants.TagSeparator, tags.ToArray());

            var posElem = configElement[ShapeConfigXmlConstants.PositionElement];
            if (posElem != null)
            {
                // At most two parts are taken and parsed with the invariant culture, so "1.5, 20"
                // gives (1.5, 20). If the comma is missing or either number fails, Position is not
                // assigned at all.
                var posParts = posElem.InnerText.Split(new[] { ',' }, 2).Select(s => s.Trim()).ToArray();
                float x, y;
                if (posParts.Length == 2
                    && float.TryParse(posParts[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(posParts[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y))
                {
                    result.Position = new PointF(x, y);
                }
            }

            // Unlike the other optional values, IconHash and PreviewHash stay null when their
            // element is absent.
            string iconHash = null;
            var iconHashElem = configElement[ShapeConfigXmlConstants.IconHashElement];
            if (iconHashElem != null) iconHash = iconHashElem.InnerText.Trim();
            result.IconHash = iconHash;

            string previewHash = null;
            var previewHashElem = configElement[ShapeConfigXmlConstants.PreviewHashElement];
            if (previewHashElem != null) previewHash = previewHashElem.InnerText.Trim();
            result.PreviewHash = previewHash;

            // DataHash and DataFormat fall back to an empty string, not null.
            var dataHash = string.Empty;
            var dataHashElem = configElement[ShapeConfigXmlConstants.DataHashElement];
            if (dataHashElem != null) dataHash = dataHashElem.InnerText.Trim();
            result.DataHash = dataHash;

            var dataFormat = string.Empty;
            var dataFormatElem = configElement[ShapeConfigXmlConstants.DataFormatElement];
            if (dataFormatElem != null) dataFormat = dataFormatElem.InnerText.Trim();
            result.DataFormat = dataFormat;

            var editShapeName = string.Empty;
            var editShapeNameElem = configElement[ShapeConfigXmlConstants.EditorShapeNameElement];
            if (editShapeNameElem != null) editShapeName = editShapeNameElem.InnerText.Trim();
            result.EditShapeName = editShapeName;

            return result;
        }

        public override void Save(IShapeConfig config, I.Stream destination)
        {
            var doc = new XmlDocument();

            // <Config>
            var configElement = doc.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.ConfigElement)) as XmlElement;
            // Always writes the current version, whatever version the loaded file had.
            configElement.SetAttribute(ShapeConfigXmlConstants.ConfigVersionAttribute, ExpectedVersion.ToString());

            // <Id>
            if (!string.IsNullOrEmpty(config.Id))
            {
                // Id, SortKey and EditShapeName are written only when non-empty, matching Load's
                // empty-string default when they are absent.
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.IdElement)).InnerText = config.Id;
            }

            // <Name>
            configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.NameElement)).InnerText = config.Name;

            // <SortKey>
            if (!string.IsNullOrEmpty(config.SortKey))
            {
                // Name and Tags are written unconditionally because Load treats their elements as
                // required.
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.SortKeyElement))
                .InnerText = config.SortKey;
            }

            // <Tags>
            configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.TagsElement)).InnerText = config.Tags;
            
            if(config.Position != null)
            {
                // Invariant formatting produces the comma-separated "x,y" form that Load splits
                // and parses.
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.PositionElement))
                    .InnerText = string.Format(CultureInfo.InvariantCulture, "{0},{1}", 
                                                config.Position.Value.X, config.Position.Value.Y);
            }

            // The hash and format elements are skipped only for null, so an empty string still
            // writes an empty element, which Load reads back as an empty string.
            if (config.IconHash != null)
            {
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.IconHashElement)).InnerText = config.IconHash;
            }

            if (config.PreviewHash != null)
            {
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.PreviewHashElement)).InnerText = config.PreviewHash;
            }

            if (config.DataHash != null)
            {
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.DataHashElement)).InnerText = config.DataHash;
            }

            if (config.DataFormat != null)
            {
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.DataFormatElement)).InnerText = config.DataFormat;
            }

            if (!string.IsNullOrEmpty(config.EditShapeName))
            {
                configElement.AppendChild(doc.CreateElement(ShapeConfigXmlConstants.EditorShapeNameElement)).InnerText = config.EditShapeName;
            }

            WriteXml(doc, destination);
        }

        #endregion
    }
}
