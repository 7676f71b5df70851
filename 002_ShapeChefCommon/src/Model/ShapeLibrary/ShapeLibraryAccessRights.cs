/*
 * Access levels numbered 0, 1 and 2 in declared order.
 */
namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {

    public enum ShapeLibraryAccessRights {
        Read,
        ReadWrite,
        Admin
    }

}
