/*
 * Online shape library collection. Creating, downloading and fully removing libraries return
 * requests to run. AddShapeLibrary returns the library at once from a name and an id.
 */
using System;
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Online {
    
    public interface IOnlineShapeLibraryCollection : IEnumerable<IShapeLibrary>, IDisposable, IShapeLibraryCollection {

        // Methods
        IRequest<IOnlineShapeLibrary> CreateAccountAndShapeLibrary(String accountEmailAddress, String accountName, String accountPassword);
        IRequest<IOnlineShapeLibrary> CreateShapeLibrary();

        IOnlineShapeLibrary AddShapeLibrary(String name, String shapeLibraryId);
        IRequest<IOnlineShapeLibrary> DownloadShapeLibrary(String shapeLibraryId);
        /// <summary>
        /// Its result is a Boolean from the request, unlike the inherited RemoveShapeLibrary, which
        /// returns its bool directly.
        /// </summary>
        IRequest<Boolean> RemoveShapeLibraryCompletely(IShapeLibrary shapeLibrary);
    }
}
