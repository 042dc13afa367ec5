/*
 * Checks the text that each printer puts on each PDF page for two sample recipients. PrintTests
 * also uses the recipient list and the text extractor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Docnet.Core;
using Docnet.Core.Models;
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using Xunit;

namespace FireFormPDF.Tests
{
    public class PrintToPDFTests
    {
        /// <summary>
        /// Only Alice's record sets Corrected, which formats as "X", and only Bob's sets Box15.
        /// Their Box1 amounts format as "1,234.56" and "78.90".
        /// </summary>
        internal static List<object> Recipients()
        {
            return new List<object>
            {
                new _1099_INT { PayerName = "First Payer", RecipientName = "Alice Jones", Box1 = 1234.56m, Corrected = true },
                new _1099_INT { PayerName = "First Payer", RecipientName = "Bob Smith", Box1 = 78.9m, Box15 = "NY" },
            };
        }

        /// <summary>
        /// The stream is copied out because this reader takes a byte array. A scale of 1 is enough
        /// since only text is read, and ToList runs the query before the document is disposed.
        /// </summary>
        internal static List<string> PageTexts(Stream pdf)
        {
            using (var memory = new MemoryStream())
            {
                pdf.CopyTo(memory);
                using (var document = DocLib.Instance.GetDocReader(memory.ToArray(), new PageDimensions(1)))
                {
                    return Enumerable.Range(0, document.GetPageCount())
                        .Select(index => { using (var page = document.GetPageReader(index)) return page.GetText(); })
                        .ToList();
                }
            }
        }

        [Fact]
        public void FrontPrinterGivesEachRecipientAPageWithItsValues()
        {
            // Default parameters mean OnePerSlot, Normal and no draft, so the template's own text
            // is expected on each page.
            var pages = PageTexts(new Print_1099INT_COPY1_FrVwing_2023().PrintToPDF(Recipients(), new PrintParameters()));

            Assert.Equal(2, pages.Count);
            Assert.All(pages, page => Assert.Contains("1099INT-COPY1-FrVwing-2023", page));
            Assert.Contains("Alice Jones", pages[0]);
            Assert.Contains("1,234.56", pages[0]);
            Assert.Contains("X", pages[0]);
            Assert.DoesNotContain("Bob Smith", pages[0]);
            Assert.Contains("Bob Smith", pages[1]);
            Assert.Contains("78.90", pages[1]);
            Assert.Contains("NY", pages[1]);
            // Bob's record leaves Corrected false, which formats as an empty string, so no X may
            // appear on his page.
            Assert.DoesNotContain("X", pages[1]);
        }

        [Theory]
        [InlineData(PrintParameters.FormKindEnum.OnePerSlot)]
        [InlineData(PrintParameters.FormKindEnum.OnePerRecipient)]
        public void BackerPrinterGivesOnePagePerRecipient(PrintParameters.FormKindEnum formKind)
        {
            // Both form kinds must still give one page per recipient on the backer.
            var parameters = new PrintParameters { FormKind = formKind };
            var pages = PageTexts(new Print_5122_LIC_1099INT_2023_Backer().PrintToPDF(Recipients(), parameters));

            Assert.Equal(2, pages.Count);
            Assert.All(pages, page => Assert.Contains("5122_LIC-1099INT-2023-Backer", page));
        }

        [Fact]
        public void DraftIsStampedAndPrePrintedKeepsOnlyTheValues()
        {
            var printer = new Print_5121_LIB_1099INT_2023_FrVwng();
            var draft = PageTexts(printer.PrintToPDF(Recipients(), new PrintParameters { IsDraft = true }));
            // The same printer instance serves both calls, so nothing from the draft run may carry
            // into the pre-printed one.
            var prePrinted = PageTexts(printer.PrintToPDF(Recipients(), new PrintParameters { PrintType = PrintParameters.PrintTypeEnum.PrePrinted }));

            Assert.Contains("DRAFT", draft[0]);
            Assert.Contains("5121_LIB-1099INT-2023_FrVwng", draft[0]);
            Assert.DoesNotContain("DRAFT", prePrinted[0]);
            // Pre-printed output drops the template's own text and any field name, keeping only
            // values such as the recipient name.
            Assert.DoesNotContain("5121_LIB-1099INT-2023_FrVwng", prePrinted[0]);
            Assert.DoesNotContain("PayerName", prePrinted[0]);
            Assert.Contains("Alice Jones", prePrinted[0]);
        }

        [Fact]
        public void DefaultDataNamedForTheSlotLandsOnThePage()
        {
            var forms = new List<object> { new _1099_INT { RecipientName = "Alice Jones" } };
            // The "#1" suffix aims this default at slot 1. The record leaves PayerName unset, so
            // the test expects the default to appear on the one page.
            var parameters = new PrintParameters
            {
                FormKind = PrintParameters.FormKindEnum.OnePerSlot,
                DefaultData = { new FieldData { Name = "PayerName#1", Value = "Default Payer" } },
            };

            var pages = PageTexts(new Print_1099INT_COPY1_FrVwing_2023().PrintToPDF(forms, parameters));

            Assert.Contains("Default Payer", Assert.Single(pages));
        }

        [Fact]
        public void ListWithoutA1099INTIsRefused()
        {
            // A plain string is not a 1099-INT record. Assert.Throws needs exactly Exception, so a
            // subclass would fail the test.
            var error = Assert.Throws<Exception>(() => new Print_5121_LIB_1099INT_2023_Backer().PrintToPDF(new List<object> { "not a form" }, new PrintParameters()));

            Assert.Equal("No printable forms found", error.Message);
        }
    }
}
