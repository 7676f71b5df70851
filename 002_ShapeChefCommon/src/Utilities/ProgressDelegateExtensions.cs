namespace Lantevex.QuataTor.Common.Utilities
{
    public static class ProgressDelegateExtensions
    {
        /// <summary>
        /// Reports the progress when it differs from the last reported one, and returns it as the new last value.
        /// </summary>
        public static double Invoke(this ProgressDelegate progress, double value, double lastValue)
        {
            if (progress != null && !value.Equals(lastValue))
            {
                progress(value);
            }
            return value;
        }
    }
}
