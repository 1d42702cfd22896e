namespace RichTextSubstringHelper
{
    /// <summary>
    /// Provides <c>string</c> extension methods for rich text support.
    /// </summary>
    public static class StringExt
    {
        /// <summary>
        /// Returns the substring including rich text but ignoring the rich text markup designated
        /// in the length parameter. Length refers to the number of 'real' characters which excludes
        /// the rich text markup. So if the original string is 20 characters long, with 10 rich text
        /// markup characters and the <c>RichTextSubString</c> is called with a length of 10, this will 
        /// return the rich text markup (which has no visible character) and the first 10 real characters.
        /// Thus the actual substring length will be 20, however the real, visible length is 10 characters.
        /// </summary>
        /// <param name="text">The string to return the substring from.</param>
        /// <param name="length">The string length (excludes rich text markup).</param>
        public static string RichTextSubString(this string text, int length)
        {
            var maker = new RichTextSubStringMaker(text);
            // Consume is called once per requested visible character.
            for (int i = 0; i < length; ++i)
            {
                maker.Consume();
            }

            return maker.GetRichText();
        }

        /// <summary>
        /// Returns the number of visible characters of the string, excluding rich text markup.
        /// </summary>
        /// <param name="text">The rich text string to determine the length of, excluding rich text markup.</param>
        public static int RichTextLength(this string text)
        {
            var maker = new RichTextSubStringMaker(text);
            int length = 0;
            // Only Consume calls that return true are counted, so markup adds nothing to the
            // length.
            while (maker.IsConsumable())
            {
                if(maker.Consume())
                {
                    ++ length;
                }
            }

            return length;
        }
    }

    internal class RichTextTag
    {
        public string tagName;

        /// <summary>
        /// The closing tag is built from the tag name, for example "b" becomes "&lt;/b&gt;".
        /// </summary>
        public string endTag
        {
            get
            {
                return "</"+ this.tagName + ">";
            }
        }
    }
}
