// Small working replacement for the ArabicSupport library: it joins Arabic letters into their
// contextual presentation forms and puts each line that holds Arabic into visual right-to-left
// order, so that a renderer without shaping shows it right.
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Letters U+0621..U+064A with how many presentation forms each has, in the order that the
        // Arabic Presentation Forms-B block lists them from U+FE80: isolated, final, initial, medial.
        const string FormCounts = "122224242444442222444444440000004444444224";
        const char Tatweel = '\u0640';

        static int Forms(char c)
        {
            return c == Tatweel ? 4 : c >= '\u0621' && c <= '\u064A' ? FormCounts[c - '\u0621'] - '0' : 0;
        }

        static int FirstForm(char c)
        {
            int code = 0xFE80;
            for (char l = '\u0621'; l < c; l++) code += FormCounts[l - '\u0621'] - '0';
            return code;
        }

        static bool IsMark(char c) { return c >= '\u064B' && c <= '\u065F'; }

        static char Neighbour(string text, int i, int step)
        {
            for (i += step; i >= 0 && i < text.Length; i += step)
                if (!IsMark(text[i])) return text[i];
            return '\0';
        }

        public static string Fix(string text, bool flag)
        {
            return Fix(text);
        }

        public static string Fix(string text)
        {
            if (!text.Any(IsArabic)) return text;
            return string.Join("\n", text.Split('\n').Select(line => line.Any(IsArabic) ? Reorder(Shape(line)) : line));
        }

        static bool IsArabic(char c) { return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFE70' && c <= '\uFEFF'); }

        static string Shape(string line)
        {
            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                int forms = Forms(c);
                if (forms == 0 || c == Tatweel) { shaped.Append(c); continue; }
                bool joinsBefore = Forms(Neighbour(line, i, -1)) == 4;
                char next = Neighbour(line, i, 1);
                int alef = "\u0622\u0623\u0625\u0627".IndexOf(next);
                if (c == '\u0644' && alef >= 0)
                {
                    // Lam followed by alef becomes one ligature.
                    shaped.Append((char)(0xFEF5 + 2 * alef + (joinsBefore ? 1 : 0)));
                    i = line.IndexOf(next, i + 1);
                    continue;
                }
                bool joinsAfter = forms == 4 && Forms(next) >= 2;
                int form = joinsBefore && forms > 1 ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
                shaped.Append((char)(FirstForm(c) + form));
            }
            return shaped.ToString();
        }

        // Visual order: the line reversed, with runs of Latin letters and digits kept as they read.
        static string Reorder(string line)
        {
            char[] reversed = line.Reverse().ToArray();
            for (int start = 0; start < reversed.Length; start++)
            {
                if (!IsLatinOrDigit(reversed[start])) continue;
                int end = start;
                while (end + 1 < reversed.Length && IsLatinOrDigit(reversed[end + 1])) end++;
                System.Array.Reverse(reversed, start, end - start + 1);
                start = end;
            }
            return new string(reversed);
        }

        static bool IsLatinOrDigit(char c) { return c < 0x0250 && char.IsLetterOrDigit(c); }
    }
}
