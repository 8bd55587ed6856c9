/*
 * Turns lists into JavaScript array literal text: strings are quoted, doubles get two decimals in
 * invariant culture, ints are written plainly. The List<object> overload chooses a typed overload
 * by the first element's type. Empty or null typed lists give "[]" for numbers but "[ \"0\" ]" for
 * strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Logic.Utils
{
    public class ValuesToJavascriptHelper
    {
        public static string ValuesToJavascript(List<object> list)
        {
            // A null list gives an empty string; an empty list has no first element and falls
            // through to the int overload, giving "[]".
            if (list == null) return string.Empty;

            object element = list.Count > 0 ? list[0] : null;
            // OfType keeps only elements of the chosen type, so a list holding 1, "a" and 2 gives
            // "[1,2]".
            if (element is string) return ValuesToJavascript(list.OfType<string>().ToList());
            if (element is double) return ValuesToJavascript(list.OfType<double>().ToList());
            return ValuesToJavascript(list.OfType<int>().ToList());
        }

        public static string ValuesToJavascript(List<string> list)
        {
            if (list == null || list.Count == 0) return "[ \"0\" ]";
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(string.Format("\"{0}\"", list[i]));
                // The last element is followed by the closing bracket instead of a comma, e.g. "a"
                // and "b" give ["a","b"].
                sb.Append(list.Count == i + 1 ? "]" : ",");
            }
            return sb.ToString();
        }

        public static string ValuesToJavascript(List<double> list)
        {
            if (list == null || list.Count == 0) return "[]";
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Invariant culture keeps the dot as separator, so 3.14159 becomes 3.14 and 2
                    // becomes 2.00.
                    sb.Append(list[i].ToString("0.00", CultureInfo.InvariantCulture));
                    sb.Append(list.Count == i + 1 ? "]" : ",");
                }
            }
            return sb.ToString();
        }

        public static string ValuesToJavascript(List<int> list)
        {
            if (list == null || list.Count == 0) return "[]";
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(list[i].ToString());
                    sb.Append(list.Count == i + 1 ? "]" : ",");
                }
            }
            return sb.ToString();
        }
    }
}
