/*
 * Fills an embedded 1099-INT PDF template with record data, then returns it as a stream or sends
 * it to print. PrintToPDF and Print follow one path. ExtractOperableItems selects the inputs that
 * implement I_1099_INT, and ToFieldData turns each selected record into fields. FillFormsData
 * arranges the field lists into per-page lists with slot-numbered "#" fields, and Generate applies
 * each page list to the template. PrintToPDF returns the saved PDF from memory after deleting its
 * temporary file, and Print passes the saved files to Render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using FireFormInterfaces;
using FireFormData;
using FireFormInterfaces.Forms2023;
using System.Reflection;
using System.IO;

namespace FireFormPDF.Forms2023
{
    [FormType("1099-INT")]
    [FormYear(2023)]
    [Print("5121_LIB-1099INT-2023_FrVwng.pdf")]
    public class Print_5121_LIB_1099INT_2023_FrVwng : IPrint
    {
        /// <summary>
        /// Name of the embedded template resource; GetManifestResourceStream yields null if the
        /// assembly holds no resource by this name.
        /// </summary>
        public const string RESOURCE_NAME = "e7685c04-0e46-4c36-b505-6d7ee55fcf84";

        /// <summary>
        /// One slot per page, so FillFormsData puts each record on its own page and appends 1 to
        /// each "#" field name in either branch.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// A type test on each object's runtime type keeps every I_1099_INT implementer in input
        /// order; a null entry throws at GetType.
        /// </summary>
        public List<I_1099_INT> ExtractOperableItems(List<object> objects)
        {
            Type interfaceType = typeof(FireFormInterfaces.Forms2023.I_1099_INT);
            var operableObjects = objects.Where(a => interfaceType.IsAssignableFrom(a.GetType()))
                .Select(q => (FireFormInterfaces.Forms2023.I_1099_INT)q).ToList();

            return operableObjects;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var operableObjects = ExtractOperableItems(forms);

            if (operableObjects.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formFieldsData = new List<List<FieldData>>();
            foreach (var obj in operableObjects)
            {
                // ToFieldData is called directly on the as cast result, so every item must be the
                // concrete _1099_INT class.
                var objData = (obj as FireFormData.Forms2023._1099_INT);
                var data = objData.ToFieldData();
                formFieldsData.Add(data);
            }

            // A FormKind of OnePerRecipient makes FillFormsData repeat each record over its page's
            // slots; any other kind packs records into slots in order.
            var modifiedList = FillFormsData(formFieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.OnePerRecipient, parameters.DefaultData);

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var pdfStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(pdfStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Normal);
            foreach (var data in modifiedList)
            {
                gen.ApplyDataToPage(data);
            }

            // The bytes are copied into memory so that the temporary file can be deleted before
            // the stream is returned to the caller.
            string tmpFileName = System.IO.Path.GetTempFileName(); ;
            gen.Save(tmpFileName);
            var memoryStream = new MemoryStream(System.IO.File.ReadAllBytes(tmpFileName));
            //move to beginning
            memoryStream.Position = 0;
            System.IO.File.Delete(tmpFileName);

            return memoryStream;
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            var operableObjects = ExtractOperableItems(forms);

            if (operableObjects.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formFieldsData = new List<List<FieldData>>();
            foreach (var obj in operableObjects)
            {
                var objData = (obj as FireFormData.Forms2023._1099_INT);
                var data = objData.ToFieldData();
                formFieldsData.Add(data);
            }


            var modifiedList = FillFormsData(formFieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.OnePerRecipient, parameters.DefaultData);

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var pdfStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(pdfStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Normal);
            foreach (var data in modifiedList)
            {
                gen.ApplyDataToPage(data);
            }

            // The output is not returned here; the saved files go to Render with the pre-printed
            // position and size offsets.
            var tmpFiles = gen.SaveToFiles();


            Render renderPDf = new Render(tmpFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            renderPDf.PrintPdf();
        }



        /// <summary>
        /// function that takes the data and changes widget names to match the last number of widget names (for pages filled with multiple forms)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfFormsPerPage">Defines how many times full list is duplicated in list</param>
        /// <param name="sameRecipientPerPage">If true all numberOfFormsPerPage repeats provided data otherwise numberOfFormsPerPage elements in data</param>
        /// <returns></returns>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> modifiedList = new List<List<FieldData>>();

            if (sameRecipientPerPage)
            {
                // Repeating branch: every record produces one page holding numberOfFormsPerPage
                // copies of its fields, numbered 1 upward, each copy followed by all of
                // defaultData as given. With one slot, "A#" becomes "A#1" and appears once.
                foreach (var original in data)
                {
                    List<FieldData> modified = new List<FieldData>();

                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var field in original)
                        {
                            FieldData modifiedField = field.Clone();
                            //add # and number of form to which data should be placed, if needed in the future
                            if (modifiedField.Name.Contains("#"))
                            {
                                modifiedField.Name = modifiedField.Name + i.ToString();
                            }
                            modified.Add(modifiedField);
                        }
                        if (defaultData.Count > 0)
                        {
                            modified.AddRange(defaultData);
                        }
                    }
                    modifiedList.Add(modified);
                }
            }
            else
            {
                // Slot counter for the page being filled, starting at 1. With two slots and five
                // records, the output is pages of records 1-2 and 3-4, plus a remainder page
                // holding record 5 with suffix 1.
                int formNo = 1;
                List<FieldData> modified = new List<FieldData>();

                foreach (var original in data)
                {
                    foreach (var field in original)
                    {
                        FieldData modifiedField = field.Clone();
                        //add # and number of form to which data should be placed, if needed in the future
                        if (modifiedField.Name.Contains("#"))
                        {
                            modifiedField.Name = modifiedField.Name + formNo.ToString();
                        }
                        modified.Add(modifiedField);
                    }
                    if (defaultData.Count > 0)
                    {
                        // Only defaults whose name ends in the current slot number join this
                        // record, so with formNo 1 names ending in "1" or "21" both qualify.
                        List<FieldData> defaultDataCopy = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        modified.AddRange(defaultDataCopy);
                    }

                    //if required number of widgets on the page written
                    if (formNo >= numberOfFormsPerPage)
                    {
                        modifiedList.Add(modified);

                        //reset for next page
                        formNo = 0;
                        modified = new List<FieldData>();
                    }

                    // Because formNo was reset to 0 on page close, this step starts the next page
                    // at slot 1.
                    formNo++;
                }

                //add reminder if any
                if (modified.Count > 0)
                {
                    // A final page with fewer records than slots still goes out; empty data gives
                    // an empty result.
                    modifiedList.Add(modified);
                }
            }

            return modifiedList;
        }
    }
}
