using System.Collections.Generic;

namespace Lantevex.QuataTor.Common.Utilities.ExceptionHandling
{
    /// <summary>
    /// Error texts by their keys.
    /// </summary>
    public sealed class Language
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "ERR_COULD_FIND_FILE", "The file could not be found." },
            { "ERR_FAILED_EXTRACT_PRESENTATION_POSITION", "The position of the shape in the presentation could not be read." }
        };

        public static Language Instance { get; } = new Language();

        public string GetString(string key)
        {
            return Texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
