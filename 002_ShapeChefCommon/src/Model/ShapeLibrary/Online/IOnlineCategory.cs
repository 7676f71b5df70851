/*
 * Online category that adds a string Id and a flag for whether its screenshot is downloading.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Online {

    public interface IOnlineCategory : IDisposable, ICategory, INamed  {

        // Properties
        String Id { get; }
        Boolean IsDownloadingScreenshot { get; }
    }
}
