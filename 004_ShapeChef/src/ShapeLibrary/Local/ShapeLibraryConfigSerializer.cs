/*
 * Converts a shape library config to and from XML: a root element with a version attribute, and
 * one child element per config property. Load parses the stream and rejects a document with no
 * root, or with a version that cannot be parsed or is newer than the supported one. It then fills
 * a new config, throwing InvalidDataException for a missing or empty name or a bad revision, but
 * only logging a warning for unreadable public or access-rights values. Save writes the same
 * layout and leaves out optional elements whose values are empty, unset or false.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal sealed class ShapeLibraryConfigSerializer : XmlConfigRepository<IShapeLibraryConfig>
    {
        #region Private Constants

        /// <summary>
        /// The version Save stamps and the highest version Load accepts, so a file marked 1.0.1 or
        /// 2.0 is rejected while 0.9 is read.
        /// </summary>
        private static readonly Version version = new Version( 1, 0, 0 );

        #endregion
        #region XmlConfigRepository Members

        /// <summary>
        /// Loads the specified shape library config from a stream.
        /// </summary>
        /// <param name="stream">A stream to be read from.</param>
        /// <returns>A loaded shape library config.</returns>
        public override IShapeLibraryConfig Load( Stream stream )
        {
            XmlDocument xmlDocument;
            try
            {
                xmlDocument = ReadXml( stream );
            }
            catch( XmlException ex )
            {
                // XML syntax errors are rewrapped so that callers catch one exception type for a
                // malformed file.
                throw new InvalidDataException( ShapeLibraryResources.InvalidShapeLibraryConfigFile, ex );
            }

            var root = xmlDocument[NodeNames.ShapeLibrary];
            if( root == null )
                throw new InvalidDataException( ShapeLibraryResources.ShapeLibraryConfigFileRootElementMissing );

            // version is in the correct format?
            Version fileVersion;
            try
            {
                // A missing attribute makes GetAttribute return an empty string, which the Version
                // constructor rejects with ArgumentException, so an absent version ends up as the
                // same InvalidDataException as a malformed one.
                fileVersion = new Version( root.GetAttribute( AttributeNames.Version ) );
            }
            catch( Exception ex )
            {
                if( ex is ArgumentException || ex is FormatException || ex is System.FormatException || ex is OverflowException )
                    throw new InvalidDataException( ShapeLibraryResources.InvalidShapeLibraryConfigFileVersion, ex );
                // Any other exception type is not a parsing problem and propagates unchanged.
                throw;
            }
            if( fileVersion > ShapeLibraryConfigSerializer.version )
                throw new InvalidDataException( ShapeLibraryResources.UnsupportedShapeLibraryConfigFileVersion );

            IShapeLibraryConfig config = new ShapeLibraryConfig();

            var idElement = root[NodeNames.Id];
            if( idElement != null )
                config.Id = idElement.InnerText.Trim();

            var revisionElement = root[NodeNames.Revision];
            if( revisionElement != null )
            {
                try
                {
                    // Text such as "abc" raises FormatException, and "9999999999" raises
                    // OverflowException; both become InvalidDataException, while an absent element
                    // leaves Revision untouched.
                    config.Revision = Convert.ToInt32( revisionElement.InnerText );
                }
                catch( Exception ex )
                {
                    if( ex is FormatException || ex is OverflowException )
                        throw new InvalidDataException( ShapeLibraryResources.InvalidShapeLibraryConfigFileRevision, ex );
                    throw;
                }
            }
            
            var nameElement = root[NodeNames.Name];
            if( nameElement == null )
                throw new InvalidDataException( ShapeLibraryResources.ShapeLibraryNameMissing );
            // Trimming runs before truncation to 128 characters, so a name made only of whitespace
            // becomes empty and fails the check below.
            config.Name = Utils.Truncate( nameElement.InnerText.Trim(), 128 );
            if( config.Name == String.Empty )
                throw new InvalidDataException( ShapeLibraryResources.ShapeLibraryNameEmpty );

            var sortKey = String.Empty;
            // When the element is absent, the sort key stays as the empty string set above.
            var sortKeyElement = root[NodeNames.SortKey];
            if( sortKeyElement != null )
                sortKey = Truncate( sortKeyElement.InnerText.Trim(), 128 );
            config.SortKey = sortKey;

            var isPublicElement = root[NodeNames.IsPublic];
            if( isPublicElement != null )
            {
                try
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any letter case; text
                    // like "1" or "yes" throws, is logged, and leaves IsPublic as the new config
                    // set it.
                    config.IsPublic = Convert.ToBoolean( isPublicElement.InnerText );
                }
                catch
                {
                    Logger.Warn( ShapeLibraryResources.UnableToReadValueFromShapeLibraryConfigFile );
                }
            }

            var accessRightsElement = root[NodeNames.AccessRights];
            if( accessRightsElement != null )
            {
                try
                {
                    // Enum.Parse is case-sensitive and also accepts numeric text; a failure is
                    // only logged, so a bad value never stops the load.
                    config.AccessRights = (ShapeLibraryAccessRights) Enum.Parse( typeof( ShapeLibraryAccessRights ), accessRightsElement.InnerText );
                }
                catch
                {
                    Logger.Warn( ShapeLibraryResources.UnableToReadValueFromShapeLibraryConfigFile );
                }
            }

            return config;
        }

        /// <summary>
        /// Saves the specified shape library config to a stream.
        /// </summary>
        /// <param name="config">A config to be saved.</param>
        /// <param name="stream">A stream to be written to.</param>
        public override void Save( IShapeLibraryConfig config, Stream stream )
        {
            XmlDocument xmlDocument = new XmlDocument();
            var rootElement = xmlDocument.AppendChild( xmlDocument.CreateElement( NodeNames.ShapeLibrary ) ) as XmlElement;
            rootElement.SetAttribute( AttributeNames.Version, version.ToString() );
            if( !String.IsNullOrEmpty( config.Id ) )
                rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.Id ) ).InnerText = config.Id;
            if( config.Revision.HasValue )
                rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.Revision ) ).InnerText = config.Revision.Value.ToString();
            rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.Name ) ).InnerText = config.Name;
            if( !String.IsNullOrEmpty( config.SortKey ) )
                rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.SortKey ) ).InnerText = config.SortKey;
            // Only true is written, so an absent element on load means the flag was false when
            // saved.
            if( config.IsPublic )
                rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.IsPublic ) ).InnerText = config.IsPublic.ToString();
            if( config.AccessRights.HasValue )
                rootElement.AppendChild( xmlDocument.CreateElement( NodeNames.AccessRights ) ).InnerText = config.AccessRights.ToString();

            WriteXml( xmlDocument, stream );
        }

        #endregion
    }
}
