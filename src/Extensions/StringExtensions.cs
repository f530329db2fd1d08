/*
 * Replaces only the last occurrence of oldValue and returns source unchanged when it is absent;
 * LastIndexOf(string) compares culture-sensitively.
 */
namespace ZalveTec.Extensions
{
    public static class StringExtensions
    {
        public static string ReplaceLastOccurrence(this string source, string oldValue, string newValue)
        {
            int place = source.LastIndexOf(oldValue);

            if (place == -1)
                return source;//matching string isn't found

            string result = source.Remove(place, oldValue.Length).Insert(place, newValue);
            return result;
        }
    }
}
