/*
 * Defines a shape entry that belongs to a category. It has plain properties and request-based
 * reads and writes keyed by ShapeProperty. It can be copied or moved into another category. Its
 * PropertiesChanged event arguments are typed by ShapeProperty. Reads, writes, copies and moves
 * return IRequest objects, which callers run with Execute or ExecuteAsync.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {
    
    public interface IShape : IDisposable, INamed {

        // Events
        event EventHandler<PropertiesChangedEventArgs<ShapeProperty>> PropertiesChanged;

        // Properties
        ICategory Category { get; }
        /// <summary>
        /// Lock object that callers share when several threads touch this shape.
        /// </summary>
        object SyncRoot { get; }
        string Tags { get; set; }
        /// <summary>
        /// Nullable, so a shape can have no position at all.
        /// </summary>
        PointF? Position { get; set; }

        Image Icon { get; set; }
        ShapeIconSize IconSize { get; }
        Image PreviewImage { get; set; }
        bool ShowName { get; }
        bool IsReadOnly { get; }

        Stream Data { get; set; }
        string DataFormat { get; set; }
        string EditShapeName { get; set; } 

        int Index { get; }                          

        // Methods
        IRequest<T> GetProperty<T>(ShapeProperty property);
        IRequest SetProperties(Dictionary<ShapeProperty, object> propertyValues);
        /// <summary>
        /// Values are typed as object, so a value of the wrong type for a ShapeProperty is only
        /// caught at run time, not by the compiler.
        /// </summary>
        IRequest SetProperty(ShapeProperty property, object value);

        /// <summary>
        /// CopyTo and MoveTo both give the resulting shape as the request's result.
        /// </summary>
        IRequest<IShape> CopyTo(ICategory category);
        IRequest<IShape> MoveTo(ICategory category);

        bool IsDescendantOf(ICategory category);
    }
}
