/*
 * Property keys for a shape library: name, sort key and access rights.
 */
namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties {

    public enum ShapeLibraryProperty {
        Name,
        SortKey,
        AccessRights
    }
}
