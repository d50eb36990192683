// Stand-in for the maker's shared framework library (Framework.Extensions): only the member the client calls.
using System.Text;

namespace Framework.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Appends the text of each item, in order, to the string it is called on.
        /// </summary>
        public static string AppendItems(this string text, params object[] items)
        {
            var builder = new StringBuilder(text);
            foreach (var item in items)
            {
                builder.Append(item);
            }
            return builder.ToString();
        }
    }
}
