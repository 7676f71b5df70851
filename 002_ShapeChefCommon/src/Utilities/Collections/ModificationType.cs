/*
 * Change kinds for a collection. None is the default value.
 */
namespace Lantevex.QuataTor.Common.Utilities.Collections {

    public enum ModificationType {
        None,
        Inserted,
        Deleted
    }
}
