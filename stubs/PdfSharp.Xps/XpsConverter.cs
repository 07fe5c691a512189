// Stand-in for the PdfSharp.Xps library (XPS to PDF conversion), which no package registry serves.
using System;
using System.IO;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps
{
    /// <summary>
    /// Converts an XPS file to a PDF file, one PDF page per XPS page.
    /// </summary>
    public static class XpsConverter
    {
        private const double Dpi = 150.0;

        /// <summary>
        /// Each page is rendered to a bitmap at 150 dpi and placed on a PDF page of the same size,
        /// so the PDF holds images of the pages rather than text. Must run on an STA thread.
        /// </summary>
        /// <param name="xpsFileName">The XPS file to read.</param>
        /// <param name="pdfFileName">The PDF file to write; an existing file is overwritten.</param>
        /// <param name="docInSequence">The index of the document in the XPS fixed document sequence.</param>
        public static void Convert(string xpsFileName, string pdfFileName, int docInSequence)
        {
            var xpsDocument = new XpsDocument(xpsFileName, FileAccess.Read);
            try
            {
                FixedDocumentSequence sequence = xpsDocument.GetFixedDocumentSequence();
                FixedDocument fixedDocument = sequence.References[docInSequence].GetDocument(false);
                DocumentPaginator paginator = fixedDocument.DocumentPaginator;

                using (var pdfDocument = new PdfDocument())
                {
                    for (var i = 0; i < paginator.PageCount; i++)
                    {
                        using (DocumentPage page = paginator.GetPage(i))
                        {
                            AddPage(pdfDocument, page);
                        }
                    }
                    pdfDocument.Save(pdfFileName);
                }
            }
            finally
            {
                xpsDocument.Close();
            }
        }

        private static void AddPage(PdfDocument pdfDocument, DocumentPage page)
        {
            // WPF units are 1/96 inch, PDF points are 1/72 inch.
            double width = page.Size.Width * 72.0 / 96.0;
            double height = page.Size.Height * 72.0 / 96.0;
            var pixelWidth = (int)Math.Ceiling(page.Size.Width * Dpi / 96.0);
            var pixelHeight = (int)Math.Ceiling(page.Size.Height * Dpi / 96.0);

            var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, Dpi, Dpi, PixelFormats.Pbgra32);
            bitmap.Render(page.Visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            PdfPage pdfPage = pdfDocument.AddPage();
            pdfPage.Width = XUnit.FromPoint(width);
            pdfPage.Height = XUnit.FromPoint(height);

            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                using (XImage image = XImage.FromStream(stream))
                using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                {
                    graphics.DrawImage(image, 0, 0, width, height);
                }
            }
        }
    }
}
