/*
 * Registry view choice. Default is zero, and the other two each use a separate single bit.
 */
namespace Lantevex.QuataTor.Common.Utilities.Registry {

    public enum RegistryViewEx {
        Default = 0x0,
        Registry64 = 0x0100,
        Registry32 = 0x0200
    }

}
