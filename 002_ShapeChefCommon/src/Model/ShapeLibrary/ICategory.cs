using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {

    public interface ICategory : IDisposable, INamed {

        // Events
        event EventHandler<PropertiesChangedEventArgs<CategoryProperty>> PropertiesChanged;
        event EventHandler<ItemEventArgs<ICategory>> CategoryAdded;
        event EventHandler<ItemEventArgs<IShape>> ShapeAdded;
        event EventHandler<ItemEventArgs<ICategory>> CategoryRemoved;
        event EventHandler<ItemEventArgs<IShape>> ShapeRemoved;
        event EventHandler CategoryOrderChanged;
        event EventHandler ShapeOrderChanged;
        event EventHandler IsExpandedChanged;

        // Properties
        object SyncRoot { get; }
        IShapeLibrary ShapeLibrary { get; }
        ICategory RootCategory { get; }
        ICategory ParentCategory { get; }
        ShapeIconSize ShapeIconSize { get; set; }
        bool ShowShapeNames { get; set; }
        string Slug { get; set; }
        string Author { get; set; }
        string AuthorWebsite { get; set; }
        string License { get; set; }
        string LicenseLink { get; set; }
        string Description { get; set; }
        string Tags { get; set; }
        bool IsPaid { get; set; }
        decimal Cost { get; set; }
        Image Icon { get; set; }
        Image Screenshot { get; set; }
        bool IsPublic { get; set; }
        bool IsFeatured { get; set; }
        int TrialShapesPerCategory { get; set; }
        int ShapeCount { get; }
        bool IsReadOnly { get; }
        bool IsExpanded { get; set; }
        IEnumerable<ICategory> Categories { get; }
        IEnumerable<IShape> Shapes { get; }
        int Depth { get; }
        int Height { get; }
        int Index { get; }
        string LastModifiedBy { get; }

        // Methods
        IRequest<ICategory> AddCategory();
        IRequest<ICategory> AddCategory(string name);
        IRequest<IShape> AddShape(Image image, Image thumbnail, Stream reference,
            string name, string extension, PointF? dimensions, string layoutSVG = null, string coordinateLookup = "");
        IRequest<bool> RemoveCategory(ICategory category);
        IRequest<bool> RemoveShape(IShape shape);
        IRequest<ICategory> CopyTo(ICategory targetCategory, Action<ICategory> argsCreated);
        IRequest<ICategory> CopyTo(IShapeLibrary targetShapeLibrary, Action<ICategory> argsCreated = null, bool overwrite = false);
        IRequest<ICategory> MoveTo(ICategory targetCategory);
        IRequest<ICategory> MoveTo(IShapeLibrary targetShapeLibrary);
        IRequest SetProperty(CategoryProperty property, object value);
        IRequest SetProperties(Dictionary<CategoryProperty, object> properties);
        bool IsDescendantOf(ICategory category);
        void ExpandAll();
        void CollapseAll();
        int CountShapes();
        int IndexOfCategory(ICategory category);
        int IndexOfShape(IShape shape);
        string GenerateSubCategoryName(string namePrefix);
        string GenerateShapeName(string namePrefix);
        void Export(string path);
    }
}
