/*
 * Property keys for shapes. There are nine distinct values, and several alias names share them.
 */
namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties {

    public enum ShapeProperty {
        Name,
        SortKey,
        Icon,
        Preview,
        Tags,
        Position,
        Data,
        DataFormat,
        EditShapeName,

        // Names under which callers use the values above
        Image = Icon,
        /// <summary>
        /// Each alias equals its target's number. ToString on such a value may give either name,
        /// and a switch cannot list both.
        /// </summary>
        IconImage = Icon,
        Thumbnail = Icon,
        PreviewImage = Preview,
        IconPreviewImage = Preview,
        Screenshot = Preview,
        RawData = Data,
        Shape = Data,
        RawDataFormat = DataFormat,
        RawDataViewPoint = Position,
        ShapeFormat = EditShapeName
    }

}
