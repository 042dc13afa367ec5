using System.Collections.Generic;
using System.IO;

namespace FireFormInterfaces
{
    /// <summary>
    /// A printer for one form template, loaded by the host through its FormType, FormYear and Print
    /// attributes.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);

        void Print(List<object> forms, PrintParameters parameters);
    }
}
