using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using Xunit;

namespace FireFormPDF.Tests
{
    /// <summary>
    /// Needs the printer stand-in from stubs/printer.sh as the default printer.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public void PrintPutsOneJobWithAPagePerRecipientOnThePrinter()
        {
            // cups-pdf writes each job into ~/PDF of the job's user.
            var output = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(output);
            var before = Directory.GetFiles(output);
            var parameters = new PrintParameters { PrePrintedOffset = new Point(25, 50), PrePrintedSizeOffset = new Size(10, 10) };

            new Print_1099INT_COPY1_FrVwing_2023().Print(PrintToPDFTests.Recipients(), parameters);

            int pageCount = 0;
            for (var waited = 0; waited < 60 && pageCount == 0; waited++)
            {
                Thread.Sleep(1000);
                var job = Directory.GetFiles(output).Except(before).SingleOrDefault();
                try
                {
                    pageCount = PrintToPDFTests.PageTexts(new MemoryStream(File.ReadAllBytes(job))).Count;
                }
                catch (Exception)
                {
                    // No job yet, or cups-pdf is still writing it.
                }
            }
            Assert.Equal(2, pageCount);
        }
    }
}
