using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {

    public interface IShapeLibrary : IDisposable, INamed {

        // Events
        event EventHandler<PropertiesChangedEventArgs<ShapeLibraryProperty>> PropertiesChanged;
        event EventHandler<ItemEventArgs<ICategory>> CategoryAdded;
        event EventHandler<ItemEventArgs<ICategory>> CategoryRemoved;
        event EventHandler CategoryOrderChanged;
        event EventHandler ImportStart;
        event EventHandler ImportEnd;
        event EventHandler<ItemRequestedEventArgs<SynchronizationContext>> SynchronizationContextRequest;

        // Properties
        object SyncRoot { get; }
        IShapeLibraryClipboard Clipboard { get; }
        bool IsLoading { get; }
        bool IsLoaded { get; }
        IEnumerable<ICategory> Categories { get; }
        ShapeLibraryAccessRights AccessRights { get; }
        bool IsReadOnly { get; }
        int TrialShapesTotal { get; }
        int TrialShapesPerCategory { get; }

        // Methods
        IRequest SetProperty(ShapeLibraryProperty property, object value);
        IRequest SetProperties(Dictionary<ShapeLibraryProperty, object> properties);
        IRequest Load();
        IRequest<ICategory> AddCategory();
        IRequest<ICategory> AddCategory(string name);
        IRequest<bool> RemoveCategory(ICategory category);
        int IndexOfCategory(ICategory category);
        string GenerateRootCategoryName(string baseName);
        void ExpandAll();
        void CollapseAll();
        IRequest<ICategory> ImportShapesFile(Stream stream, string name = null, Action<ICategory> categoryCreatedHandler = null, bool copyFiles = false);
        IRequest<ICategory> ImportPmstFile(Stream stream);
        IRequest<ICategory> ImportSbsxFile(Stream stream, Func<string, IImportReader> streamCreatedHandler);
        IRequest<ICategory> ImportImageFiles(IImportReader imageReader);
    }
}
