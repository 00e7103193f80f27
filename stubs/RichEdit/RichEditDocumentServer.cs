// Stands in for the DevExpress Word engine (DevExpress.XtraRichEdit.RichEditDocumentServer), which
// is not served. Not a Word or PDF engine: it holds the document as HTML text. LoadDocument reads a
// template as UTF-8 text, and SaveDocument and ExportToPdf write that text out as UTF-8 bytes
// whatever the format. Only the members GeometryReportService uses.
using System.Text;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        Html,
        OpenXml,
        WordML
    }

    public class RichEditDocumentServer
    {
        public Document Document { get; } = new Document();
        public RichEditDocumentServerOptions Options { get; } = new RichEditDocumentServerOptions();
        public bool Modified { get; set; }

        public string HtmlText
        {
            get { return Document.Text; }
            set { Document.Text = value; }
        }

        /// <summary>
        /// The same text as HtmlText.
        /// </summary>
        public string WordMLText
        {
            get { return Document.Text; }
            set { Document.Text = value; }
        }

        public void LoadDocument(Stream stream)
        {
            Document.Text = Document.ReadText(stream);
            Modified = false;
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            WriteText(stream);
        }

        public void ExportToPdf(Stream stream)
        {
            WriteText(stream);
        }

        private void WriteText(Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Document.Text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class RichEditDocumentServerOptions
    {
        public ExportOptions Export { get; } = new ExportOptions();
    }

    public class ExportOptions
    {
        public HtmlExportOptions Html { get; } = new HtmlExportOptions();
    }

    /// <summary>
    /// Kept for the caller; the text is written out as it is.
    /// </summary>
    public class HtmlExportOptions
    {
        public bool EmbedImages { get; set; }
    }
}
