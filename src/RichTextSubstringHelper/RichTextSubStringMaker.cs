using System.Collections.Generic;

namespace RichTextSubstringHelper
{
    /// <summary>
    /// Reveals a rich text string one visible character at a time. Tags are passed over as they
    /// come, and the revealed text is returned with every tag still open closed.
    /// </summary>
    internal class RichTextSubStringMaker
    {
        private readonly string _text;
        private readonly Stack<RichTextTag> _openTags = new Stack<RichTextTag>();
        private int _position;

        public RichTextSubStringMaker(string text)
        {
            _text = text;
        }

        public bool IsConsumable()
        {
            return _position < _text.Length;
        }

        /// <summary>
        /// Passes the tags at the current position, then one visible character. Returns false
        /// when only tags were left.
        /// </summary>
        public bool Consume()
        {
            while (IsConsumable() && _text[_position] == '<' && _text.IndexOf('>', _position) > 0)
            {
                var end = _text.IndexOf('>', _position);
                var tag = _text.Substring(_position + 1, end - _position - 1);
                if (!tag.StartsWith("/"))
                {
                    _openTags.Push(new RichTextTag { tagName = tag.Split('=')[0] });
                }
                else if (_openTags.Count > 0)
                {
                    _openTags.Pop();
                }
                _position = end + 1;
            }
            if (!IsConsumable())
            {
                return false;
            }
            _position++;
            return true;
        }

        /// <summary>
        /// For example "&lt;b&gt;Hel" with one tag open gives "&lt;b&gt;Hel&lt;/b&gt;".
        /// </summary>
        public string GetRichText()
        {
            var text = _text.Substring(0, _position);
            foreach (var tag in _openTags)
            {
                text += tag.endTag;
            }
            return text;
        }
    }
}
