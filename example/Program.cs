/*
 * Runs each 2023 1099-INT printer in the assembly that holds Generate over two sample recipients.
 * With "--print" as the exact second argument each printer sends the forms to the printer;
 * otherwise each one writes a PDF into the folder named by the first argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2023;
using FireFormInterfaces;

namespace Example
{
    /// <summary>
    /// Does the host's part: finds the 2023 1099-INT printers by their attributes and runs each one.
    /// Usage: Example.exe OUTPUT_FOLDER [--print]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var forms = new List<object>
            {
                new _1099_INT { PayerName = "Example Bank", PayerTIN = "12-3456789", RecipientName = "Alice Jones", RecipientTIN = "123-45-6789", Box1 = 1234.56m, Box4 = 120m },
                new _1099_INT { PayerName = "Example Bank", PayerTIN = "12-3456789", RecipientName = "Bob Smith", RecipientTIN = "987-65-4321", Box1 = 78.9m, Box15 = "NY" },
            };
            var parameters = new PrintParameters();
            // The flag is read only from the second position, so "--print" given first would be
            // taken as the folder name.
            bool print = args.Length > 1 && args[1] == "--print";
            // The folder is created even when printing, and an existing one is left as it is.
            Directory.CreateDirectory(args[0]);

            // Because the attribute reads are null-conditional, a class that lacks either
            // attribute fails the match instead of throwing. Matched classes need a public
            // parameterless constructor for the CreateInstance call below.
            var printers = typeof(FireFormPDF.Generate).Assembly.GetTypes()
                .Where(type => typeof(IPrint).IsAssignableFrom(type) && type.IsClass
                    && type.GetCustomAttribute<FormTypeAttribute>()?.FormType == "1099-INT"
                    && type.GetCustomAttribute<FormYearAttribute>()?.Year == 2023);
            foreach (var type in printers)
            {
                var printer = (IPrint)Activator.CreateInstance(type);
                if (print)
                {
                    printer.Print(forms, parameters);
                    Console.WriteLine("printed " + type.Name);
                    continue;
                }
                string path = Path.Combine(args[0], type.GetCustomAttribute<PrintAttribute>().FileName);
                using (var pdf = printer.PrintToPDF(forms, parameters))
                using (var file = File.Create(path))
                {
                    pdf.CopyTo(file);
                }
                Console.WriteLine(path);
            }
        }
    }
}
