using System.Collections.Generic;
using System.IO;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Fills copies of a PDF form template and collects them as pages.
    /// </summary>
    public class Generate
    {
        private readonly byte[] template;
        private readonly bool isDraft;
        private readonly bool printTemplate;
        private readonly List<byte[]> filledCopies = new List<byte[]>();

        /// <param name="isDraft">Stamps "DRAFT" across every page.</param>
        /// <param name="printTemplate">False for pre-printed stock: only the field values are kept.</param>
        public Generate(Stream template, bool isDraft, bool printTemplate)
        {
            using (var memory = new MemoryStream())
            {
                template.CopyTo(memory);
                this.template = memory.ToArray();
            }
            this.isDraft = isDraft;
            this.printTemplate = printTemplate;
        }

        /// <summary>
        /// Adds a flattened copy of the template with the values of the fields that it holds; other
        /// names are skipped.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> data)
        {
            var reader = new PdfReader(template);
            using (var output = new MemoryStream())
            {
                for (int page = 1; page <= reader.NumberOfPages && !printTemplate; page++)
                {
                    reader.GetPageN(page).Remove(PdfName.Contents);
                }

                var stamper = new PdfStamper(reader, output);
                foreach (var field in data)
                {
                    stamper.AcroFields.SetField(field.Name, field.Value);
                }
                stamper.FormFlattening = true;

                for (int page = 1; page <= reader.NumberOfPages && isDraft; page++)
                {
                    var size = reader.GetPageSize(page);
                    var font = new Font(Font.HELVETICA, 120, Font.BOLD, new BaseColor(200, 0, 0));
                    ColumnText.ShowTextAligned(stamper.GetOverContent(page), Element.ALIGN_CENTER, new Phrase("DRAFT", font),
                        size.Width / 2, size.Height / 2, 45);
                }

                stamper.Close();
                reader.Close();
                filledCopies.Add(output.ToArray());
            }
        }

        /// <summary>
        /// Writes the pages of every filled copy, in order, into one PDF.
        /// </summary>
        public void Save(string path)
        {
            using (var file = new FileStream(path, FileMode.Create))
            {
                var document = new Document();
                var copy = new PdfCopy(document, file);
                document.Open();
                foreach (var filled in filledCopies)
                {
                    var reader = new PdfReader(filled);
                    // The copy is flattened: left in, its empty form would become a dangling reference.
                    reader.Catalog.Remove(PdfName.Acroform);
                    for (int page = 1; page <= reader.NumberOfPages; page++)
                    {
                        copy.AddPage(copy.GetImportedPage(reader, page));
                    }
                }
                document.Close();
            }
        }

        /// <summary>
        /// Writes each filled copy to a temp file of its own and returns their paths in order.
        /// </summary>
        public List<string> SaveToFiles()
        {
            var paths = new List<string>();
            foreach (var filled in filledCopies)
            {
                string path = Path.GetTempFileName();
                File.WriteAllBytes(path, filled);
                paths.Add(path);
            }
            return paths;
        }
    }
}
