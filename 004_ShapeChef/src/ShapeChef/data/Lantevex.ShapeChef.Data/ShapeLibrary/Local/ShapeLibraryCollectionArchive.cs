/*
 * Creates and lists the shape library archives kept under one base directory. The singleFile flag
 * picks the layout for both creating and listing. In one layout each library is a file with the
 * library extension placed directly in the base directory. In the other it is a subdirectory
 * holding a file named Constants.FileNames.ShapeLibrary. Every archive is built with the same
 * password, layout flag and category extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Data.ShapeLibrary.Local.Archive;
using Lantevex.ShapeChef.Data.ShapeLibrary.Local.Config;

namespace Lantevex.ShapeChef.Data.ShapeLibrary.Local
{
	public class ShapeLibraryCollectionArchive : IShapeLibraryCollectionArchive
	{
		string m_BaseDirectory;
		string m_FilePassword;
		bool m_SingleFile;
		string m_CategoryFileExtension;

		public ShapeLibraryCollectionArchive(string baseDirectory, string filePassword, bool singleFile, string categoryFileExtension)
		{
			if (baseDirectory == null)
			    throw new ArgumentNullException("baseDirectory");
            if (categoryFileExtension == null)
                throw new ArgumentNullException("categoryFileExtension");

			// Trailing backslashes are cut so the path can equal the DirectoryInfo.FullName
			// compared in GetShapeLibraries; for example, C:\Libs\ becomes C:\Libs.
			m_BaseDirectory = baseDirectory.TrimEnd('\\');
			m_FilePassword = filePassword;
			m_SingleFile = singleFile;
			// Leading dots are removed, so ".cat" and "cat" are both stored as "cat".
			m_CategoryFileExtension = categoryFileExtension.TrimStart('.');
		}

		public IShapeLibraryArchive AddShapeLibrary(string name)
		{
		    return AddShapeLibrary(name, null);
		}

	    public IShapeLibraryArchive AddShapeLibrary(string name, string id)
	    {
	        string fileName;

	        if (m_SingleFile)
	        {
	            // Without an id a random file name is generated; with one,
	            // Utils.GenerateUniqueFileName builds the name from the id.
	            fileName = string.IsNullOrEmpty(id) ?
                    Utils.GenerateRandomFileName(m_BaseDirectory, Constants.FileExtensions.ShapeLibrary) :
                    Utils.GenerateUniqueFileName(id, Constants.FileExtensions.ShapeLibrary, m_BaseDirectory, string.Empty);
            }
	        else
	        {
                var baseDirectory = string.IsNullOrEmpty(id) ?
                    Utils.GenerateRandomDirectoryName(m_BaseDirectory) :
                    Utils.GenerateUniqueFileName(id, string.Empty, m_BaseDirectory, string.Empty);

	            // The library file goes inside the new per-library directory, under the fixed name
	            // that GetShapeLibraries searches for.
	            fileName = Path.Combine(baseDirectory, Constants.FileNames.ShapeLibrary);
	        }

	        var archive = new ShapeLibraryArchive(fileName, m_FilePassword, m_SingleFile, m_CategoryFileExtension);

            // Hands the name and id to the new archive before returning it; the id is null when
            // the one-argument overload was called.
            archive.SaveShapeLibraryConfig(new ShapeLibraryConfig
            {
                Name = name,
                Id = id
            });
	        
            return archive;
	    }

	    public IList<IShapeLibraryArchive> GetShapeLibraries()
		{
			var shapeLibraries = new List<IShapeLibraryArchive>();
			var shapeLibraryFileNames = new List<string>();

			// A missing base directory gives an empty list, not an error.
			if (Directory.Exists(m_BaseDirectory))
			{
				if (m_SingleFile)
				{
					foreach (var shapeLibraryFileName in Directory.GetFiles(
						m_BaseDirectory, Constants.FileNames.Pattern(Constants.FileExtensions.ShapeLibrary)))
						shapeLibraryFileNames.Add(shapeLibraryFileName);
				}
				else
				{
					foreach (var shapeLibraryFileName in Directory.GetFiles(
						m_BaseDirectory, Constants.FileNames.ShapeLibrary, SearchOption.AllDirectories))
					{
						var directory = Directory.GetParent(Path.GetDirectoryName(shapeLibraryFileName));
						// The search is recursive, but a file is kept only if its folder's parent
						// is the base directory. Base\Lib1\file is kept, Base\Lib1\Sub\file is
						// dropped, and a file lying directly in Base is dropped too.
						if (directory != null && directory.FullName == m_BaseDirectory)
							shapeLibraryFileNames.Add(shapeLibraryFileName);
					}
				}
			}

			foreach (var shapeLibraryFileName in shapeLibraryFileNames)
			{
				var shapeLibraryArchive = new ShapeLibraryArchive(shapeLibraryFileName, m_FilePassword, m_SingleFile, m_CategoryFileExtension);
				shapeLibraries.Add(shapeLibraryArchive);
			}

			return shapeLibraries;
		}
	}
}
