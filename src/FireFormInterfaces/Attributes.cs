/*
 * Class attributes that the host reads by reflection. FormType and FormYear select printers by
 * exact string and integer match, and Print gives the file name under which the example host saves
 * each printer's PDF.
 */
using System;

namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int year)
        {
            Year = year;
        }

        public int Year { get; }
    }

    /// <summary>
    /// The file name of the template that a printer fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
