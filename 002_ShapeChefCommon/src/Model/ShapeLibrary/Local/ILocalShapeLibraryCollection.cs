/*
 * Local form of a shape library collection. Adding takes only a name and returns the new library
 * directly, not through a request.
 */
using System;
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Local {

    public interface ILocalShapeLibraryCollection : IEnumerable<IShapeLibrary>, IDisposable, IShapeLibraryCollection {

        // Methods
        IShapeLibrary AddShapeLibrary(String name);
    }
}
