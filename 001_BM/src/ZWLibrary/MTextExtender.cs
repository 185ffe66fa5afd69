using System.Text;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// MText helpers the host API lacks.
    /// </summary>
    public static class MTextExtender
    {
        /// <summary>
        /// Removes the inline colour codes (\C1; and the true-colour \c255;) from the contents,
        /// so the entity's own colour shows. The MText must be open for write.
        /// For example "\C1;Red \c16711680;text" becomes "Red text"; an escaped "\\C1;" stays.
        /// </summary>
        public static void RemoveColorFormatting(this MText mtext)
        {
            string contents = mtext.Contents;
            if (string.IsNullOrEmpty(contents))
                return;
            var result = new StringBuilder(contents.Length);
            int i = 0;
            while (i < contents.Length)
            {
                char c = contents[i];
                if (c == '\\' && i + 1 < contents.Length)
                {
                    char code = contents[i + 1];
                    int end = (code == 'C' || code == 'c') ? colourCodeEnd(contents, i + 2) : -1;
                    if (end > 0)
                    {
                        i = end + 1;
                        continue;
                    }
                    // Any other code, an escaped backslash included, is kept whole.
                    result.Append(c).Append(code);
                    i += 2;
                    continue;
                }
                result.Append(c);
                i++;
            }
            string cleaned = result.ToString();
            if (cleaned != contents)
                mtext.Contents = cleaned;
        }

        /// <summary>
        /// Index of the ';' ending the digits that start at start, or -1.
        /// </summary>
        private static int colourCodeEnd(string text, int start)
        {
            int i = start;
            while (i < text.Length && char.IsDigit(text[i]))
            {
                i++;
            }
            if (i == start || i >= text.Length || text[i] != ';')
                return -1;
            return i;
        }
    }
}
