// Stand-in for the PdfSharp.Xps XPS-to-PDF converter, written from its callers in 004_RalneTec
// (the Report window's PDF command). It reads the XPS package as a zip of XML parts and hands the
// drawing to PDFsharp: one PDF page per FixedPage, with the text runs (Glyphs) at their positions
// in a standard font. Paths, images and the embedded fonts of the XPS are not carried over.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace PdfSharp.Xps.XpsModel
{
    /// <summary>The fixed documents of an XPS package, each a list of its FixedPage elements.</summary>
    public class XpsDocument
    {
        internal readonly List<List<XElement>> Documents = new List<List<XElement>>();

        public static XpsDocument Open(Stream stream)
        {
            if (stream.CanSeek) stream.Position = 0;
            var xps = new XpsDocument();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                XElement Part(string name) {
                    var entry = zip.GetEntry(name.TrimStart('/'));
                    if (entry == null) return null;
                    using (var s = entry.Open()) return XElement.Load(s);
                }
                string seq = Part("_rels/.rels")?.Elements()
                    .FirstOrDefault(r => ((string)r.Attribute("Type") ?? "").EndsWith("/fixedrepresentation"))
                    ?.Attribute("Target")?.Value
                    ?? "/" + zip.Entries.First(e => e.FullName.EndsWith(".fdseq")).FullName;
                seq = Resolve("/", seq);
                foreach (var docRef in Part(seq).Elements().Where(e => e.Name.LocalName == "DocumentReference"))
                {
                    string docName = Resolve(seq, docRef.Attribute("Source").Value);
                    var pages = new List<XElement>();
                    foreach (var pc in Part(docName).Elements().Where(e => e.Name.LocalName == "PageContent"))
                        pages.Add(Part(Resolve(docName, pc.Attribute("Source").Value)));
                    xps.Documents.Add(pages);
                }
            }
            return xps;
        }

        /// <summary>Part name of <paramref name="source"/> relative to the part <paramref name="basePart"/>.</summary>
        static string Resolve(string basePart, string source) =>
            Uri.UnescapeDataString(new Uri(new Uri("http://xps" + basePart), source).AbsolutePath);
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFile, int docIndex)
        {
            // The Core build of PDFsharp needs a font resolver: the Segoe WP faces that ship with
            // PDFsharp serve on any system.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new ShippedFontResolver();

            using (var pdf = new PdfDocument())
            {
                foreach (var fixedPage in xpsDocument.Documents[docIndex])
                {
                    var page = pdf.AddPage();
                    // XPS measures in 1/96 inch, PDF in points (1/72 inch).
                    page.Width = XUnit.FromPoint(Number(fixedPage, "Width", 816) * 72 / 96);
                    page.Height = XUnit.FromPoint(Number(fixedPage, "Height", 1056) * 72 / 96);
                    using (var gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.ScaleTransform(72.0 / 96);
                        Draw(gfx, fixedPage);
                    }
                }
                pdf.Save(pdfFile);
            }
        }

        static void Draw(XGraphics gfx, XElement element)
        {
            foreach (var child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name != "Canvas" && name != "Glyphs") continue;
                var state = gfx.Save();
                gfx.MultiplyTransform(Transform(child), XMatrixOrder.Prepend);
                if (name == "Canvas")
                    Draw(gfx, child);
                else
                    DrawGlyphs(gfx, child);
                gfx.Restore(state);
            }
        }

        static void DrawGlyphs(XGraphics gfx, XElement glyphs)
        {
            string text = (string)glyphs.Attribute("UnicodeString");
            if (string.IsNullOrEmpty(text)) return;
            if (text.StartsWith("{}")) text = text.Substring(2);
            double size = Number(glyphs, "FontRenderingEmSize", 12);
            if (size <= 0) return;
            bool bold = ((string)glyphs.Attribute("StyleSimulations") ?? "").Contains("Bold");
            var font = new XFont("Segoe WP", size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
            gfx.DrawString(text, font, new XSolidBrush(Color((string)glyphs.Attribute("Fill"))),
                Number(glyphs, "OriginX", 0), Number(glyphs, "OriginY", 0), XStringFormats.BaseLineLeft);
        }

        /// <summary>The RenderTransform of a Canvas or Glyphs, as an attribute or a MatrixTransform child.</summary>
        static XMatrix Transform(XElement element)
        {
            string matrix = (string)element.Attribute("RenderTransform")
                ?? (string)element.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith(".RenderTransform"))
                    ?.Elements().FirstOrDefault(e => e.Name.LocalName == "MatrixTransform")?.Attribute("Matrix");
            var m = (matrix ?? "").Split(',').Select(v => double.TryParse(v.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN).ToArray();
            return m.Length == 6 && !m.Any(double.IsNaN) ? new XMatrix(m[0], m[1], m[2], m[3], m[4], m[5]) : XMatrix.Identity;
        }

        static XColor Color(string fill)
        {
            if (fill == null || !fill.StartsWith("#")) return XColors.Black;
            uint argb = uint.Parse(fill.Substring(1), NumberStyles.HexNumber);
            if (fill.Length == 7) argb |= 0xFF000000;
            return XColor.FromArgb((int)argb);
        }

        static double Number(XElement element, string attribute, double fallback) =>
            double.TryParse((string)element.Attribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : fallback;

        /// <summary>Every family name resolves to the Segoe WP faces that ship inside PDFsharp.</summary>
        class ShippedFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new FontResolverInfo(isBold ? "SegoeWP-Bold" : "SegoeWP", false, isItalic);

            public byte[] GetFont(string faceName) =>
                faceName == "SegoeWP-Bold" ? PdfSharp.WPFonts.FontDataHelper.SegoeWPBold : PdfSharp.WPFonts.FontDataHelper.SegoeWP;
        }
    }
}
