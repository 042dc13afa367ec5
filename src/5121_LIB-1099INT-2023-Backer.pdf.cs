/*
 * Fills an embedded 1099-INT PDF template with record data, then either returns the filled
 * document as a stream or prints it. Both public methods run the same steps. ExtractOperableItems
 * filters the inputs to I_1099_INT, and ToFieldData turns each record into a field list.
 * FillFormsData groups the lists into page lists and suffixes "#" fields with a slot number, and
 * Generate applies each page list to the template. PrintToPDF reads the result back from a
 * temporary file, and Print gives the saved files to Render.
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
    [Print("5121_LIB-1099INT-2023-Backer.pdf")]
    public class Print_5121_LIB_1099INT_2023_Backer : IPrint
    {
        /// <summary>
        /// Manifest resource name of the embedded template; GetManifestResourceStream returns null
        /// when this assembly has no resource of this name.
        /// </summary>
        public const string RESOURCE_NAME = "242602ee-a4cc-4c85-b0cf-30081705ad10";

        /// <summary>
        /// With zero slots, the repeating branch of FillFormsData never enters its slot loop, so
        /// each recipient yields an empty page list. The packing branch closes a page after every
        /// record because 1 &gt;= 0, giving one page per record with suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        /// <summary>
        /// The filter uses each object's runtime type, keeps input order, and throws on a null
        /// element because GetType is called on it.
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
                // The result of the as cast is used without a null check, so every filtered item
                // must be the concrete _1099_INT class.
                var objData = (obj as FireFormData.Forms2023._1099_INT);
                var data = objData.ToFieldData();
                formFieldsData.Add(data);
            }

            // OnePerRecipient chooses the repeating branch of FillFormsData; any other FormKind
            // chooses the packing branch.
            var modifiedList = FillFormsData(formFieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.OnePerRecipient, parameters.DefaultData);

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var pdfStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(pdfStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Normal);
            foreach (var data in modifiedList)
            {
                gen.ApplyDataToPage(data);
            }

            // The file is loaded completely into a MemoryStream before deletion, so the returned
            // stream still works after the file is removed.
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

            // The pages are kept as saved files for Render, which also receives the pre-printed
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
                // Each record makes one page: its fields are cloned once per slot with suffixes 1
                // to numberOfFormsPerPage, and defaultData is appended after each copy unchanged.
                // With two slots, "A#" appears as "A#1" and "A#2"; with this file's zero slots the
                // page list stays empty.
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
                // formNo tracks the slot being filled, starting at 1. With three slots and four
                // records, the first three take suffixes 1 to 3 on page one, and the fourth takes
                // 1 on a remainder page; with zero slots every record closes its page at once.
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
                        // The slot number filters defaults by name suffix, so only defaults meant
                        // for that slot are added, and with formNo 1 a name ending in "11" also
                        // matches.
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

                    // formNo was set to 0 when the page closed, so after this increment the next
                    // record lands in slot 1.
                    formNo++;
                }

                //add reminder if any
                if (modified.Count > 0)
                {
                    // A partially filled final page is still emitted; when data is empty, the
                    // result is empty.
                    modifiedList.Add(modified);
                }
            }

            return modifiedList;
        }
    }
}
