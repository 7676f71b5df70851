/*
 * Three include levels, 0 to 2; the later names are aliases, so Default, Images and Revision equal
 * All, Categories equals RootCategories and Validate equals None.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online
{
    public enum GetShapeLibraryIncludeOptions
    {
        None = 0,
        RootCategories = 1,
        All = 2,
        // names Core uses
        Default = All, Images = All, Categories = RootCategories, Revision = All, Validate = None
    }
}
