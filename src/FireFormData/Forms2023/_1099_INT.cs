using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormData.Forms2023
{
    /// <summary>
    /// The data of one recipient's 2023 1099-INT form.
    /// </summary>
    public class _1099_INT : I_1099_INT
    {
        public string PayerName { get; set; }
        public string PayerAddress { get; set; }
        public string PayerTIN { get; set; }
        public string RecipientTIN { get; set; }
        public string RecipientName { get; set; }
        public string RecipientAddress { get; set; }
        public string AccountNumber { get; set; }
        public bool Corrected { get; set; }
        public bool FATCA { get; set; }

        /// <summary>Interest income.</summary>
        public decimal? Box1 { get; set; }
        /// <summary>Early withdrawal penalty.</summary>
        public decimal? Box2 { get; set; }
        /// <summary>Interest on U.S. Savings Bonds and Treasury obligations.</summary>
        public decimal? Box3 { get; set; }
        /// <summary>Federal income tax withheld.</summary>
        public decimal? Box4 { get; set; }
        /// <summary>Investment expenses.</summary>
        public decimal? Box5 { get; set; }
        /// <summary>Foreign tax paid.</summary>
        public decimal? Box6 { get; set; }
        /// <summary>Foreign country or U.S. possession.</summary>
        public string Box7 { get; set; }
        /// <summary>Tax-exempt interest.</summary>
        public decimal? Box8 { get; set; }
        /// <summary>Specified private activity bond interest.</summary>
        public decimal? Box9 { get; set; }
        /// <summary>Market discount.</summary>
        public decimal? Box10 { get; set; }
        /// <summary>Bond premium.</summary>
        public decimal? Box11 { get; set; }
        /// <summary>Bond premium on Treasury obligations.</summary>
        public decimal? Box12 { get; set; }
        /// <summary>Bond premium on tax-exempt bond.</summary>
        public decimal? Box13 { get; set; }
        /// <summary>Tax-exempt and tax credit bond CUSIP no.</summary>
        public string Box14 { get; set; }
        /// <summary>State.</summary>
        public string Box15 { get; set; }
        /// <summary>State identification no.</summary>
        public string Box16 { get; set; }
        /// <summary>State tax withheld.</summary>
        public decimal? Box17 { get; set; }

        /// <summary>
        /// One field per property, named after it with "#" at the end so that the printer adds the
        /// slot number: amounts read "1,234.56", a true bool "X", and unset values "".
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            return GetType().GetProperties()
                .Select(property => new FieldData { Name = property.Name + "#", Value = FormatValue(property.GetValue(this)) })
                .ToList();
        }

        private static string FormatValue(object value)
        {
            if (value is decimal amount)
            {
                return amount.ToString("N2", CultureInfo.InvariantCulture);
            }
            if (value is bool flag)
            {
                return flag ? "X" : "";
            }
            return (string)value ?? "";
        }
    }
}
