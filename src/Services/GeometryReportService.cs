/*
 * Fills a Word template from a request's key/value properties and returns it as DOCX, PDF or HTML
 * bytes, in a one-entry dictionary keyed by the output file name. Print sends every request
 * through CreateOutputStream with the "replace" action. That method resolves the template under
 * the working directory and loads it into the one shared RichEditDocumentServer. ReplaceAll then
 * rewrites the placeholders through the HTML text, an optional companion "Last" template is
 * appended, and the result is exported. PrepResponse and GetFileName choose the name. Because the
 * document server is a field, each call's loaded document replaces the previous one.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models.Reports;
using DevExpress.XtraRichEdit;
using System.Text.RegularExpressions;

namespace CyvaVia.Services
{
    public class GeometryReportService : IGeometryReportService
    {
        /// <summary>
        /// Holds the document being built: LoadDocument replaces its content on each call, and the
        /// replace, find, append and export steps all act on it in that order.
        /// </summary>
        RichEditDocumentServer _docServer = null;
        string _webRoot = "";

        public GeometryReportService()
        {
            // Template paths are resolved against the process's current directory, captured once
            // when the service is built.
            _webRoot = System.IO.Directory.GetCurrentDirectory();
            _docServer = new DevExpress.XtraRichEdit.RichEditDocumentServer();
        }

        public Dictionary<string, byte[]> Print(GeometryReportReqDTO req)
        {
            return CreateOutputStream(req, "replace");
        }

        /// <summary>
        /// Genereaza documentul
        /// </summary>
        /// <param name="strAction"></param>
        /// <returns></returns>
        private Dictionary<string, byte[]> CreateOutputStream(GeometryReportReqDTO req, string strAction = "replace")
        {
            if (req.WordReportUrl.Contains("server://"))
            {
                string url = System.IO.Path.GetFullPath(req.WordReportUrl.Replace("server:/", _webRoot));
                // The template must lie inside the server's folder; a path that leaves it gives no
                // report.
                if (!url.StartsWith(System.IO.Path.TrimEndingDirectorySeparator(_webRoot) + System.IO.Path.DirectorySeparatorChar))
                {
                    return null;
                }

                // Only the file name is used from this, to build the output name in PrepResponse.
                System.IO.FileInfo fi = new System.IO.FileInfo(url);
                using (System.IO.FileStream fs = new System.IO.FileStream(url, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    _docServer.LoadDocument(fs);
                    // Makes HTML output carry images inline rather than as separate files.
                    _docServer.Options.Export.Html.EmbedImages = true;
                   
                    var docStreamMemory = new System.IO.MemoryStream();

                    // Print always passes "replace", which rewrites placeholders. "find" only
                    // highlights the keys, and any other action leaves the template text as
                    // loaded.
                    switch (strAction)
                    {
                        case "replace": ReplaceAll(req); break;
                        case "find": FindAll(req); break;
                        default: break;
                    }

                    Dictionary<string, byte[]> ret = new Dictionary<string, byte[]>();
                    // The format is matched exactly: "word" gives DOCX, "pdf" gives PDF, and any
                    // other value, null included, falls through to HTML.
                    if (req.Format == "word")
                    {
                        var stream = new System.IO.MemoryStream();
                        _docServer.Modified = true;
                        _docServer.SaveDocument(stream, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);

                        // A companion template named after this one with "Last" before ".docx"
                        // (CU.docx gives CULast.docx) is appended when it exists. It is added
                        // after the placeholder step, so its own placeholders stay as written.
                        string lastReport = url.Replace(".docx", "Last.docx");
                        if(System.IO.File.Exists(lastReport))
                        {
                            using (System.IO.FileStream fs2 = new System.IO.FileStream(lastReport, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                            {
                                _docServer.Document.AppendDocumentContent(fs2, DocumentFormat.OpenXml);
                                // Clears the first save so the stream holds only the combined
                                // document, not the filled template followed by the combined one.
                                stream.SetLength(0);
                                _docServer.SaveDocument(stream, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
                                PrepResponse(req, fi, ret, stream.ToArray(), ".docx");
                            }
                        }
                        else
                        {
                            PrepResponse(req, fi, ret, stream.ToArray(), ".docx");
                        }                        
                        return ret;
                    }
                    if (req.Format == "pdf")
                    {
                        var stream = new System.IO.MemoryStream();
                        _docServer.Modified = true;
                        _docServer.ExportToPdf(stream);

                        // Same companion rule as the Word branch; the PDF is exported again once
                        // the companion is appended.
                        string lastReport = url.Replace(".docx", "Last.docx");
                        if (System.IO.File.Exists(lastReport))
                        {
                            using (System.IO.FileStream fs2 = new System.IO.FileStream(lastReport, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                            {
                                _docServer.Document.AppendDocumentContent(fs2, DocumentFormat.OpenXml);
                                stream.SetLength(0);
                                _docServer.ExportToPdf(stream);
                                PrepResponse(req, fi, ret, stream.ToArray(), ".pdf");
                            }                                
                        }
                        else
                        {
                            PrepResponse(req, fi, ret, stream.ToArray(), ".pdf");
                        }                                                    
                        return ret;
                    }

                    // In the HTML branch the returned bytes come from HtmlText encoded as UTF-8,
                    // not from the contents of these streams.
                    _docServer.SaveDocument(docStreamMemory, DevExpress.XtraRichEdit.DocumentFormat.Html);
                    _docServer.Modified = true;

                    string lastReport2 = url.Replace(".docx", "Last.docx");
                    var stream2 = new System.IO.MemoryStream();
                    if (System.IO.File.Exists(lastReport2))
                    {
                        using (System.IO.FileStream fs2 = new System.IO.FileStream(lastReport2, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                        {
                            _docServer.Document.AppendDocumentContent(fs2, DocumentFormat.OpenXml);
                            _docServer.SaveDocument(stream2, DocumentFormat.Html);
                            byte[] bytesTemp = System.Text.Encoding.UTF8.GetBytes(_docServer.HtmlText);
                            PrepResponse(req, fi, ret, bytesTemp, ".html");
                        }
                    }
                    else
                    {
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(_docServer.HtmlText);
                        PrepResponse(req, fi, ret, bytes, ".html");
                    }
                    return ret;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Preluare parametrii, dupa generarea rapoartelor
        /// </summary>
        /// <param name="req"></param>
        /// <param name="fi"></param>
        /// <param name="ret"></param>
        /// <param name="bytes"></param>
        /// <param name="extension"></param>
        private static void PrepResponse(GeometryReportReqDTO req, System.IO.FileInfo fi,
                                         Dictionary<string, byte[]> ret, byte[] bytes, string extension)
        {
            // "CU" counts only as a word of its own in the name, such as "CU.docx" or "plan_CU.docx".
            if (Regex.IsMatch(fi.Name.ToUpper(), "(?<![A-Z])CU(?![A-Z])"))
            {
                // A template whose name holds the word CU is renamed from request data as
                // CertificatUrbanism_reference_comuna_sat_trup_timestamp plus the extension. Any
                // other template keeps its full name with the extension added, so "plan.docx"
                // exported as PDF becomes "plan.docx.pdf".
                var fn = "CertificatUrbanism";              
                var fnTemp = GetFileName(req, fn);
                // Each call builds a fresh dictionary, so this single Add cannot meet a duplicate
                // key.
                ret.Add(fnTemp + extension, bytes);
            }                 
            else
                ret.Add(fi.Name + extension, bytes);
        }

        /// <summary>
        /// determina un nume pentru fisierul raportului
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private static string GetFileName(GeometryReportReqDTO req, string fn)
        {
            // Each segment comes from the first property whose upper-cased key contains the word,
            // so a key such as "{{{SATELLITE}}}" would also match "SAT". A missing property leaves
            // its segment empty, which gives consecutive underscores.
            var national_cadastral_referenceTemp = req.Properties.Where(x => x.Key.ToUpper().Contains("NATIONAL_CADASTRAL_REFERENCE")).FirstOrDefault();
            var comunaTemp = req.Properties.Where(x => x.Key.ToUpper().Contains("COMUNA")).FirstOrDefault();
            var satTemp = req.Properties.Where(x => x.Key.ToUpper().Contains("SAT")).FirstOrDefault();
            var trupTemp = req.Properties.Where(x => x.Key.ToUpper().Contains("TRUP")).FirstOrDefault();
            // The timestamp uses local time to the second, so two reports built within the same
            // second get the same name.
            var date = DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss").Replace(",", "_").Replace("/", "_").Replace("-", "_");

            var strRet = fn + "_" + national_cadastral_referenceTemp?.Value + "_" + comunaTemp?.Value + "_" + satTemp?.Value + "_" + trupTemp?.Value + "_" + date;
            return strRet;
        }

        /// <summary>
        /// Inlocuieste textul
        /// </summary>
        private void ReplaceAll2(GeometryReportReqDTO req)
        {
            // Does the same text substitution as ReplaceAll but keeps duplicate keys, skips the
            // null checks (Properties must be non-null) and sets no fixed JUDET value.
            var html = _docServer.HtmlText;
            if (req.Properties.Count > 0)
            {
                req.Properties.ToList().ForEach(p => { html = html.Replace(p.Key, p.Value); });
                req.Properties.ToList().ForEach(p => { html = html.Replace(p.Key, p.Value); });
            }
            html = html.Replace("{{{P}}}", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
            html = Regex.Replace(html, "{{{.*?}}}", "....................");
            html = html.Replace("{{{", "").Replace("}}}", "");
            _docServer.HtmlText = html;
        }
        private void ReplaceAll(GeometryReportReqDTO req)
        {
            // Works on the document's HTML form, so a key matches only where it appears as one
            // contiguous run of text in that HTML. The result is loaded back through HtmlText.
            var html = _docServer.HtmlText;

            if (req != null && req.Properties != null)
            {
                // Keeps the last value for a repeated key and writes the shortened list back onto
                // the request: "A"=1 followed by "A"=2 leaves only "A"=2.
                req.Properties = req?.Properties.GroupBy(p => p.Key).Select(x => x.LastOrDefault()).ToList();

                if (req?.Properties.Count > 0)
                {
                    // The second pass fills keys that arrive inside inserted values. If X's value
                    // contains "{{{Y}}}" and Y was processed before X, the second pass replaces
                    // it. Nesting deeper than that stays unresolved.
                    req?.Properties.ToList().ForEach(p => html = html.Replace(p.Key, p.Value));
                    req?.Properties.ToList().ForEach(p => html = html.Replace(p.Key, p.Value));
                }
            }          
            // Handles placeholders left after the properties: {{{P}}} becomes twelve non-breaking
            // spaces and {{{JUDET}}} a fixed county name.
            html = html.Replace("{{{P}}}", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
            html = html.Replace("{{{JUDET}}}", "SIBIU");
            // Any remaining {{{...}}} becomes a row of dots. The lazy match stops at the first }}}
            // and does not cross a line break, so a placeholder split across lines keeps its text
            // and only loses its braces on the next line.
            html = Regex.Replace(html, "{{{.*?}}}", "....................");
            html = html.Replace("{{{", "").Replace("}}}", "");
            _docServer.HtmlText = html;
        }
        /// <summary>
        /// Edits the document model instead of the HTML. For each whole-word occurrence of a key it
        /// rewrites the document's WordML text with every key replaced. The placeholders are then
        /// cleared through Document.ReplaceAll, where {{{P}}} becomes plain spaces.
        /// </summary>
        private void ReplaceAll3(GeometryReportReqDTO req, int recursive = 0)
        {
            recursive++;
            if (req.Properties.Count > 0)
            {
                req.Properties.ToList().ForEach(p =>
                {
                    var ranges = _docServer.Document.FindAll(p.Key, DevExpress.XtraRichEdit.API.Native.SearchOptions.WholeWord, _docServer.Document.Range);
                    for (int i = 0; i < ranges.Length; i++)
                    {
                        var stream = new System.IO.MemoryStream();
                        var docServerDst = new DevExpress.XtraRichEdit.RichEditDocumentServer();
                        var htmlText = p.Value;
                        req.Properties.ToList().ForEach(k =>
                        {
                            htmlText = htmlText.Replace(k.Key, k.Value);
                        });
                        docServerDst.HtmlText = htmlText;
                        docServerDst.SaveDocument(stream, DevExpress.XtraRichEdit.DocumentFormat.WordML);
                        req.Properties.ToList().ForEach(v =>
                        {
                            _docServer.WordMLText = _docServer.WordMLText.Replace(v.Key, v.Value);
                        });
                    }
                });
            }
            _docServer.Document.ReplaceAll("{{{P}}}", "          ", DevExpress.XtraRichEdit.API.Native.SearchOptions.WholeWord);
            _docServer.Document.ReplaceAll(new Regex("{{{.*?}}}"), "....................");
            _docServer.Document.ReplaceAll("{{{", "", DevExpress.XtraRichEdit.API.Native.SearchOptions.WholeWord);
            _docServer.Document.ReplaceAll("}}}", "", DevExpress.XtraRichEdit.API.Native.SearchOptions.WholeWord);
        }

        private void FindAll(GeometryReportReqDTO req)
        {
            // Highlights instead of replacing: every found occurrence of each key gets a fixed
            // background colour and the text itself stays unchanged.
            if (req.Properties.Count > 0)
            {
                req.Properties.ToList().ForEach(p =>
                {
                    string sTemp = p.Key.ToString();
                    var ranges = _docServer.Document.FindAll(sTemp, DevExpress.XtraRichEdit.API.Native.SearchOptions.None, _docServer.Document.Range);
                    for (int i = 0; i < ranges.Length; i++)
                    {
                        var cp = _docServer.Document.BeginUpdateCharacters(ranges[i]);
                        cp.BackColor = System.Drawing.Color.FromArgb(180, 201, 233);
                        _docServer.Document.EndUpdateCharacters(cp);
                    }
                });
            }
        }
    }
}
