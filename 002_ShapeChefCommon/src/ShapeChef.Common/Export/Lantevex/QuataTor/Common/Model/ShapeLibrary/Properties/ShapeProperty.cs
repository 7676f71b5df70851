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
        EditShapeName
    }

}
