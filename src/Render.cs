/*
 * Renders every page of the given PDF files to bitmaps, then prints them all as one job in file
 * order. Each bitmap is fitted to the printer page after the pre-printed offsets shift and grow
 * it, and the files are deleted at the end.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;

namespace FireFormPDF
{
    /// <summary>
    /// Renders PDF files with PDFium and prints their pages on the default printer.
    /// </summary>
    public class Render
    {
        /// <summary>
        /// Docnet takes this as a scale factor over 72 points per inch: 150 / 72 ≈ 2.083, so a 612
        /// × 792 point page renders at 1275 × 1650 pixels.
        /// </summary>
        private const double DPI = 150;

        private readonly List<string> files;
        private readonly Point prePrintedOffset;
        private readonly Size prePrintedSizeOffset;

        /// <param name="prePrintedOffset">Moves each page, in hundredths of an inch.</param>
        /// <param name="prePrintedSizeOffset">Grows each page, in hundredths of an inch.</param>
        public Render(List<string> files, Point prePrintedOffset, Size prePrintedSizeOffset)
        {
            this.files = files;
            this.prePrintedOffset = prePrintedOffset;
            this.prePrintedSizeOffset = prePrintedSizeOffset;
        }

        /// <summary>
        /// Prints every page of the files in order as one job, then deletes the files.
        /// </summary>
        public void PrintPdf()
        {
            var pages = new List<Bitmap>();
            foreach (var file in files)
            {
                using (var document = DocLib.Instance.GetDocReader(file, new PageDimensions(DPI / 72)))
                {
                    for (int index = 0; index < document.GetPageCount(); index++)
                    {
                        using (var page = document.GetPageReader(index))
                        {
                            pages.Add(ToBitmap(page.GetImage(), page.GetPageWidth(), page.GetPageHeight()));
                        }
                    }
                }
            }

            using (var printDocument = new PrintDocument())
            {
                int next = 0;
                // Runs once per printed page and shares next across calls. With two bitmaps, the
                // first call draws page 0 and asks for more, and the second draws page 1 and ends
                // the job.
                printDocument.PrintPage += (sender, e) =>
                {
                    var bounds = e.PageBounds;
                    // Units are hundredths of an inch. An offset of (25, 50) moves the image a
                    // quarter inch right and half an inch down, and a size offset of (10, 10) adds
                    // a tenth of an inch to its width and height.
                    bounds.Offset(prePrintedOffset);
                    bounds.Size += prePrintedSizeOffset;
                    e.Graphics.DrawImage(pages[next], bounds);
                    next++;
                    e.HasMorePages = next < pages.Count;
                };
                printDocument.Print();
            }

            pages.ForEach(page => page.Dispose());
            files.ForEach(File.Delete);
        }

        private static Bitmap ToBitmap(byte[] bgra, int width, int height)
        {
            // Format32bppArgb keeps its bytes in memory as B, G, R, A, the order of the rendered
            // buffer. That buffer must hold width × height × 4 bytes with no row padding.
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(bgra, 0, data.Scan0, bgra.Length);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
