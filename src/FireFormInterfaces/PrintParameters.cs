using System.Collections.Generic;
using System.Drawing;

namespace FireFormInterfaces
{
    public class PrintParameters
    {
        public enum FormKindEnum { OnePerSlot, OnePerRecipient }

        public enum PrintTypeEnum { Normal, PrePrinted }

        public FormKindEnum FormKind { get; set; }

        public PrintTypeEnum PrintType { get; set; }

        public bool IsDraft { get; set; }

        /// <summary>
        /// Fields added to every page; a name ending in a slot number goes to that slot.
        /// </summary>
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();

        /// <summary>
        /// Moves the printed page on pre-printed stock, in hundredths of an inch.
        /// </summary>
        public Point PrePrintedOffset { get; set; }

        /// <summary>
        /// Grows the printed page on pre-printed stock, in hundredths of an inch.
        /// </summary>
        public Size PrePrintedSizeOffset { get; set; }
    }
}
