using System;
using System.ComponentModel;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Online {

    public interface IOnlineShapeLibrary : IShapeLibrary {

        // Events
        event CancelEventHandler BeforeUpdate;
        event EventHandler UpdateStart;
        event EventHandler<ProgressEventArgs> UpdateProgress;
        event EventHandler<ItemEventArgs<bool>> UpdateEnd;
        event EventHandler<ItemEventArgs<Exception>> UpdateError;
        event EventHandler<CancelItemEventArgs<IShape>> BeforeShapeIconDownload;

        // Properties
        string Id { get; }
        bool IsPublic { get; }
        int UpdateInterval { get; set; }
        DateTime LastUpdated { get; }

        // Methods
        void ScheduleUpdate(bool immediate = false);
        IRequest Update(bool force = false);
        void SuspendUpdate();
        void ResumeUpdate();
        IRequest ValidatePassword();
        IRequest<ICategory> DownloadRootCategory(ICategory category, IShapeLibrary shapeLibrary, bool downloadRemoteUrlImages);
        IRequest AddUser(string name, string emailAddress, ShapeLibraryAccessRights accessRights);
    }
}
