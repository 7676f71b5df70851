/*
 * Online shape with a flag for whether its data download is required and a BeforeDataDownload
 * event.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Online {

    public interface IOnlineShape : IDisposable, IShape, INamed {

        // Events
        event EventHandler BeforeDataDownload;

        // Properties
        Boolean DataDownloadRequired { get; }
    }
}
