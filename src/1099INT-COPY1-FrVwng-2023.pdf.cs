/*
 * Fills an embedded 1099-INT PDF template with record data, then either returns the filled
 * document as a stream or prints it. PrintToPDF and Print share one pipeline. ExtractOperableItems
 * keeps the inputs that implement I_1099_INT, and ToFieldData turns each one into a field list.
 * FillFormsData groups those lists into one list per page and numbers the "#" fields by slot.
 * Generate applies each page list to the template, after which PrintToPDF reads a temporary file
 * back into memory and Print passes the saved files to Render.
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
    [Print("1099INT-COPY1-FrVwing-2023.pdf")]
    public class Print_1099INT_COPY1_FrVwing_2023 : IPrint
    {
        /// <summary>
        /// Manifest resource name of the embedded template; if no resource in this assembly has
        /// this name, GetManifestResourceStream returns null.
        /// </summary>
        public const string RESOURCE_NAME = "d88e74f1-d8c5-4691-a8cd-a343c399dd79";

        /// <summary>
        /// Slots per template page, which FillFormsData uses both to size pages and to number "#"
        /// fields; with 1, every record gets its own page and every suffix is 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Matches on runtime type, so any class implementing I_1099_INT passes; input order is
        /// kept, and a null element throws when GetType is called on it.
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
                // The as cast expects every filtered item to be the concrete _1099_INT class,
                // because ToFieldData is called on the result without a null check.
                var objData = (obj as FireFormData.Forms2023._1099_INT);
                var data = objData.ToFieldData();
                formFieldsData.Add(data);
            }

            // OnePerRecipient picks the branch that repeats one record across every slot of its
            // own page; any other FormKind packs consecutive records into slots.
            var modifiedList = FillFormsData(formFieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.OnePerRecipient, parameters.DefaultData);

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var pdfStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(pdfStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Normal);
            foreach (var data in modifiedList)
            {
                gen.ApplyDataToPage(data);
            }

            // The saved file is read fully into memory so that it can be deleted before returning;
            // the caller owns the returned stream, which no longer depends on disk.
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

            // Here the generated output stays as files, which go to Render along with the
            // pre-printed position and size offsets from the parameters.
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
                // One page per record: its fields are copied once per slot with suffixes 1 to
                // numberOfFormsPerPage, and the whole defaultData list is appended after each copy
                // without renaming. With one slot, fields "A#" and "B" become "A#1" and "B",
                // followed by the defaults.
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
                // formNo is the slot on the page being built and starts at 1. With two slots and
                // three records, records one and two take suffixes 1 and 2 and close a page, and
                // record three takes suffix 1 and becomes the remainder page.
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
                        // Only defaults whose names end with the current slot number are added, so
                        // with formNo 1 names ending in "1" or in "11" both match.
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

                    // Closing a page resets formNo to 0, so this increment starts the next record
                    // in slot 1.
                    formNo++;
                }

                //add reminder if any
                if (modified.Count > 0)
                {
                    // A last page holding fewer records than slots is still emitted; empty data
                    // gives an empty result.
                    modifiedList.Add(modified);
                }
            }

            return modifiedList;
        }
    }
}
