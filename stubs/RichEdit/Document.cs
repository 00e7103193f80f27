// Stands in for the DevExpress document API (DevExpress.XtraRichEdit.API.Native) over the HTML text
// that the RichEditDocumentServer stand-in holds. Searches run on the text, markup included.
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>
    /// As in DevExpress, a search ignores letter case; the code never asks for a case-sensitive one.
    /// </summary>
    [Flags]
    public enum SearchOptions
    {
        None = 0,
        WholeWord = 2
    }

    /// <summary>
    /// A stretch of the text, as positions in it.
    /// </summary>
    public class DocumentRange
    {
        public int Start { get; internal set; }
        public int Length { get; internal set; }
        public int End => Start + Length;
    }

    public class CharacterProperties
    {
        internal CharacterProperties(DocumentRange range)
        {
            Range = range;
        }

        internal DocumentRange Range { get; }
        public Color? BackColor { get; set; }
    }

    public class Document
    {
        private string _text = "";
        // Ranges handed out by FindAll since the text was last set or replaced in, kept in step
        // when a highlight is inserted.
        private readonly List<DocumentRange> _ranges = new List<DocumentRange>();

        internal string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _ranges.Clear();
            }
        }

        /// <summary>
        /// The whole text.
        /// </summary>
        public DocumentRange Range => new DocumentRange { Start = 0, Length = _text.Length };

        public DocumentRange[] FindAll(string textToFind, SearchOptions options, DocumentRange range)
        {
            string within = _text.Substring(range.Start, range.Length);
            DocumentRange[] found = SearchRegex(textToFind, options).Matches(within)
                .Select(m => new DocumentRange { Start = range.Start + m.Index, Length = m.Length })
                .ToArray();
            _ranges.AddRange(found);
            return found;
        }

        public int ReplaceAll(string textToFind, string replaceWith, SearchOptions options)
        {
            return ReplaceAll(SearchRegex(textToFind, options), replaceWith);
        }

        public int ReplaceAll(Regex regex, string replaceWith)
        {
            int count = 0;
            Text = regex.Replace(_text, m =>
            {
                count++;
                return replaceWith;
            });
            return count;
        }

        /// <summary>
        /// Appends the stream's text, whatever the format.
        /// </summary>
        public void AppendDocumentContent(Stream stream, DocumentFormat format)
        {
            _text += ReadText(stream);
        }

        public CharacterProperties BeginUpdateCharacters(DocumentRange range)
        {
            return new CharacterProperties(range);
        }

        /// <summary>
        /// A BackColor wraps the range in a span with that background colour.
        /// </summary>
        public void EndUpdateCharacters(CharacterProperties properties)
        {
            if (properties.BackColor == null)
            {
                return;
            }
            Color c = properties.BackColor.Value;
            DocumentRange range = properties.Range;
            string open = $"<span style=\"background-color:#{c.R:X2}{c.G:X2}{c.B:X2}\">";
            string close = "</span>";
            int start = range.Start;
            int end = range.End;
            _text = _text.Insert(end, close).Insert(start, open);
            foreach (DocumentRange r in _ranges)
            {
                if (r.Start >= end)
                {
                    r.Start += open.Length + close.Length;
                }
                else if (r.Start >= start)
                {
                    r.Start += open.Length;
                }
            }
        }

        internal static string ReadText(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, leaveOpen: true))
            {
                return reader.ReadToEnd();
            }
        }

        private static Regex SearchRegex(string textToFind, SearchOptions options)
        {
            string pattern = Regex.Escape(textToFind);
            if (options.HasFlag(SearchOptions.WholeWord))
            {
                pattern = @"(?<![\p{L}\p{N}_])" + pattern + @"(?![\p{L}\p{N}_])";
            }
            return new Regex(pattern, RegexOptions.IgnoreCase);
        }
    }
}
