/*
 * Fills an embedded 1099-INT PDF template with record data, producing either a stream or a printed
 * result. Both entry points share one chain. ExtractOperableItems keeps the I_1099_INT inputs, and
 * ToFieldData converts each one to fields. FillFormsData builds per-page field lists and suffixes
 * "#" names with slot numbers, and Generate applies each page list to the template. PrintToPDF
 * saves to a temporary file and reads it back into memory, while Print hands the saved files to
 * Render.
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
    [Print("5122_LIC-1099INT-2023-Backer.pdf")]
    public class Print_5122_LIC_1099INT_2023_Backer : IPrint
    {
        /// <summary>
        /// Resource name under which the template is embedded; GetManifestResourceStream returns
        /// null when no resource in this assembly has that name.
        /// </summary>
        public const string RESOURCE_NAME = "86b66d0f-ead8-4503-9d2a-b46ae8e085f2";

        /// <summary>
        /// Zero slots per page: in the repeating branch the slot loop is skipped, so each
        /// recipient's page list is empty. In the packing branch the check 1 &gt;= 0 ends a page
        /// after each record, so every record is on its own page with suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        /// <summary>
        /// Each object's runtime type is tested, so implementers of I_1099_INT pass in their
        /// original order, and a null element throws at GetType.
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
                // The as cast result is used without a null check, so each filtered item has to be
                // the concrete _1099_INT class.
                var objData = (obj as FireFormData.Forms2023._1099_INT);
                var data = objData.ToFieldData();
                formFieldsData.Add(data);
            }

            // OnePerRecipient routes to the repeating branch of FillFormsData, and any other
            // FormKind routes to the packing branch.
            var modifiedList = FillFormsData(formFieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.OnePerRecipient, parameters.DefaultData);

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var pdfStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(pdfStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Normal);
            foreach (var data in modifiedList)
            {
                gen.ApplyDataToPage(data);
            }

            // The saved PDF is copied into memory so that the temporary file can be deleted while
            // the returned stream stays readable.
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

            // Pages stay as saved files, which Render prints using the pre-printed position and
            // size offsets from the parameters.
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
                // Repeating branch: one page per record, made of numberOfFormsPerPage cloned
                // copies of its fields suffixed 1 upward, each followed by defaultData unchanged.
                // With two slots, "A#" becomes "A#1" and "A#2"; with zero slots nothing is added.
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
                // Slot of the current page, beginning at 1. With four slots and six records, page
                // one takes records 1-4 with suffixes 1-4, and records 5-6 form a remainder page
                // with suffixes 1-2; with zero slots each record is its own page.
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
                        // Defaults are chosen by a name suffix equal to the slot number, so with
                        // formNo 1 names ending in "1" or "31" are both added.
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

                    // The reset to 0 on page close means this increment puts the next record in
                    // slot 1.
                    formNo++;
                }

                //add reminder if any
                if (modified.Count > 0)
                {
                    // An unfilled final page is still added, and empty input data returns an empty
                    // list.
                    modifiedList.Add(modified);
                }
            }

            return modifiedList;
        }
    }
}
