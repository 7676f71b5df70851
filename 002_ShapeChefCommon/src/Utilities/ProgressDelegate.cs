/*
 * Callback that receives progress as a double value.
 */
namespace Lantevex.QuataTor.Common.Utilities {
    public delegate void ProgressDelegate(double progress);
}
