using System;
using System.IO;
using System.Linq;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal sealed class ShapeArchive : IShapeArchive
    {
        #region Fields

        private readonly IFileSystem FileSystem;
        private readonly ICategoryArchive CategoryArchive;
        private readonly IConfigRepository<IShapeConfig> ConfigRepository;
        private string ShapeDirectory = String.Empty;

        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeArchive"/> class.
        /// </summary>
        /// <param name="fileSystem">File system of the shape library.</param>
        /// <param name="categoryArchive">Category archive.</param>
        /// <param name="shapeDirectory">Shape directory.</param>
        /// <param name="configRepository">Config repository.</param>
        internal ShapeArchive(
            IFileSystem fileSystem,
            ICategoryArchive categoryArchive,
            string shapeDirectory,
            IConfigRepository<IShapeConfig> configRepository )
        {
            if( fileSystem == null )
                throw new ArgumentNullException( "localShapeLibrary" );
            if( categoryArchive == null )
                throw new ArgumentNullException( "categoryArchive" );
            if( shapeDirectory == null )
                throw new ArgumentNullException( "shapeDirectory" );
            if( configRepository == null )
                throw new ArgumentNullException( "configRepository" );

            this.FileSystem = fileSystem;
            this.CategoryArchive = categoryArchive;
            this.ShapeDirectory = shapeDirectory;
            this.ConfigRepository = configRepository;
        }

        #endregion
        #region IShapeArchive Members

        /// <summary>
        /// Gets the archive file name.
        /// </summary>
        /// <value>The name of the archive file.</value>
        public string ArchiveFileName
        {
            get
            {
                lock( this.FileSystem.GetUserState() )
                    return this.CategoryArchive.ArchiveFileName;
            }
        }

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <value>The directory.</value>
        public string Directory
        {
            get
            {
                lock( this.FileSystem.GetUserState() )
                {
                    var directory = this.CategoryArchive.ShapesDirectory;
                    var directorySeparator = this.FileSystem.GetPathSeparator();

                    return directory + directorySeparator + ShapeDirectory;
                }
            }
        }

        /// <summary>
        /// Deletes this shape from the shape library.
        /// </summary>
        public void Delete()
        {
            lock( this.FileSystem.GetUserState() )
            {
                this.FileSystem.DeleteDirectory( Directory );
            }
        }

        /// <summary>
        /// Loads the shape data.
        /// </summary>
        /// <returns>A loaded shape data stream.</returns>
        public Stream LoadShapeData()
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Directory + this.FileSystem.GetPathSeparator() + StandardFileNames.ShapeData;

                return this.FileSystem.GetStream( path );
            }
        }

        /// <summary>
        /// Saves the shape data.
        /// </summary>
        /// <param name="stream">A stream to be saved.</param>
        public void SaveShapeData( Stream stream )
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Utils.CombinePaths( Directory, StandardFileNames.ShapeData, this.FileSystem.GetPathSeparator() );

                if( stream != null )
                    this.FileSystem.WriteFile( path, stream );
                else
                    this.FileSystem.DeleteFile( path );
            }
        }

        /// <summary>
        /// Loads the shape config.
        /// </summary>
        /// <returns>A loaded shape config.</returns>
        public IShapeConfig LoadShapeConfig()
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Directory + this.FileSystem.GetPathSeparator() + StandardFileNames.ShapeConfig;

                using( var stream = this.FileSystem.GetStream( path ) )
                {
                    if( stream == null )
                        throw new FileNotFoundException( String.Format( ShapeLibraryResources.CouldNotFindShapeConfig, path ) );

                    var config = this.ConfigRepository.Load( stream );
                    return config;
                }
            }
        }

        /// <summary>
        /// Saves the shape config.
        /// </summary>
        /// <param name="config">A config to be saved.</param>
        public void SaveShapeConfig( IShapeConfig config )
        {
            lock( this.FileSystem.GetUserState() )
            {
                // Update shapeDirectory name if needed
                NormalizeDirectory( config.Name );

                using( var stream = new MemoryStream() )
                {
                    this.ConfigRepository.Save( config, stream );

                    var path = Directory + this.FileSystem.GetPathSeparator() + StandardFileNames.ShapeConfig;
                    this.FileSystem.WriteFile( path, stream );
                }
            }
        }

        /// <summary>
        /// Loads the shape icon.
        /// </summary>
        /// <returns>A loaded shape icon stream.</returns>
        public Stream LoadShapeIcon()
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Directory + this.FileSystem.GetPathSeparator() + StandardFileNames.ShapeIcon;

                return this.FileSystem.GetStream( path );
            }
        }

        /// <summary>
        /// Saves the shape icon.
        /// </summary>
        /// <param name="stream">A stream to be saved.</param>
        public void SaveShapeIcon( Stream stream )
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Utils.CombinePaths( Directory, StandardFileNames.ShapeIcon, this.FileSystem.GetPathSeparator() );

                if( stream != null )
                    this.FileSystem.WriteFile( path, stream );
                else
                    this.FileSystem.DeleteFile( path );
            }
        }

        /// <summary>
        /// Loads the shape preview image.
        /// </summary>
        /// <returns>A loaded shape preview image stream.</returns>
        public Stream LoadShapePreviewImage()
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Directory + this.FileSystem.GetPathSeparator() + StandardFileNames.ShapePreviewImage;

                return this.FileSystem.GetStream( path );
            }
        }

        /// <summary>
        /// Saves the shape preview image.
        /// </summary>
        /// <param name="stream">A stream to be saved.</param>
        public void SaveShapePreviewImage( Stream stream )
        {
            lock( this.FileSystem.GetUserState() )
            {
                var path = Utils.CombinePaths( Directory, StandardFileNames.ShapePreviewImage, this.FileSystem.GetPathSeparator() );

                if( stream != null )
                    this.FileSystem.WriteFile( path, stream );
                else
                    this.FileSystem.DeleteFile( path );
            }
        }

        /// <summary>
        /// Copies the shape to the specified category archive.
        /// </summary>
        /// <param name="categoryArchive">A target category archive.</param>
        /// <returns>The archive of the copied shape.</returns>
        public IShapeArchive CopyTo( ICategoryArchive categoryArchive )
        {
            var targetCategory = (categoryArchive as CategoryArchive);
            if( targetCategory != null )
            {
                lock( this.FileSystem.GetUserState() )
                {
                    var targetFileSystem = targetCategory.GetArchive();
                    var shapeConfig = LoadShapeConfig();
                    var newShapeDirectory = FileNameHelper.GenerateUniqueName( targetFileSystem, shapeConfig.Name, categoryArchive.ShapesDirectory, null );

                    this.FileSystem.Extract(
                        this.Directory,
                        categoryArchive.ShapesDirectory + this.FileSystem.GetPathSeparator() + newShapeDirectory,
                        targetFileSystem,
                        null
                    );

                    return new ShapeArchive( targetFileSystem, categoryArchive, newShapeDirectory, this.ConfigRepository );
                }
            }
            else
                throw new ArgumentException( ShapeLibraryResources.IncompatibleArchive );
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Normalizes the directory of the shape.
        /// </summary>
        /// <param name="proposedName">Name proposed for the shape.</param>
        private void NormalizeDirectory( string proposedName )
        {
            lock( this.FileSystem.GetUserState() )
            {
                var normalizedDirectory = FileNameHelper.GenerateUniqueName( this.FileSystem, proposedName, this.CategoryArchive.ShapesDirectory, this.ShapeDirectory );

                if( normalizedDirectory != ShapeDirectory )
                {
                    this.FileSystem.Extract(
                        this.CategoryArchive.ShapesDirectory + this.FileSystem.GetPathSeparator() + this.ShapeDirectory,
                        this.CategoryArchive.ShapesDirectory + this.FileSystem.GetPathSeparator() + normalizedDirectory
                    );

                    ShapeDirectory = normalizedDirectory;
                }
            }
        }

        #endregion
    }
}
