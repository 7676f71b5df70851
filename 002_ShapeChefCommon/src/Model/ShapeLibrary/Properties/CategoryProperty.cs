/*
 * Property keys for categories, used to read and write category fields by enum value.
 */
namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties {
    
    public enum CategoryProperty {
        Name,
        SortKey,
        /// <summary>
        /// IconSize below shares this value, so the two names compare equal and cannot both be
        /// switch case labels.
        /// </summary>
        ShapeIconSize,
        ShowShapeNames,
        Slug,
        Author,
        AuthorWebsite,
        License,
        LicenseLink,
        Description,
        Tags,
        IsPaid,
        Cost,
        Icon,
        Screenshot,
        IsPublic,
        IsFeatured,
        TrialShapesPerCategory,
        ShapeCount,
        IsDownloaded,
        RequiredPassword,

        // Name under which callers use a value above
        IconSize = ShapeIconSize
    }

}
