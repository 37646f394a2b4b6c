using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace AFAMAssayConverter
{
    public class PIMSCSVReader
    {
        public PIMSCSVReader()
        {
        }

        public string FileName { get; set; }

        /// <summary>
        /// Unity sets this when it resolves or builds up the reader. GetAssay uses it for every
        /// named assay, so it must be set first.
        /// </summary>
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        // Return the Assay datas in format of PIMSAssay
        // mapping - the following maps are needed
        //              PIMS2AFAM - the prop name map of PIMS to AFAM
        //              AFAM2PIMS  - the prop name map of AFAM to PIMS
        //              CUT2AFAMCUT - the cut name map of PIMS to AFAM
        public List<PIMSAssay> GetAssay(string filename, RunTimeMapping mapping)
        {
            // if the file does not exist, nothing to do
            if (!File.Exists(filename))
                return null;

            // initialize list of assay
            List<PIMSAssay> assays = new List<PIMSAssay>();

            try
            {
                // read all lines of the csv content
                string[] lines = File.ReadAllLines(filename);

                // using for count properties in each lines
                int columnCount = 0;
                // the column of each assay, as empty assay names are skipped
                List<int> assayColumns = new List<int>();

                foreach (string line in lines)
                {
                    // using '","' as separater (stand csv separator is ',')
                    // the content always start with '"' and end of '"'
                    // the quotes are kept here, so a quoted field with a comma can be merged below
                    string[] cols = line.Split(new char[] { ','});

                    // if no content, no need to check the content
                    if (cols.Count() <= 0)
                        continue;

                    // Rejoins pieces that a quoted field lost when it was split on commas. A piece
                    // starting with a quote opens a field, and the piece ending with one closes
                    // it.
                    cols = MergeSplitError(cols);

                    // strip all leading, trailing characters
                    for (int j = 0; j < cols.Length; j++)
                    {
                        // Quotes can repeat, so each end is stripped until no quote is left; any
                        // quote inside the field is dropped as well.
                        cols[j] = GetString(cols[j]).Replace("\"", "");
                    }

                    // First line "*Name,#Name,#Name" the header line
                    if (cols[0].StartsWith("*"))
                    {
                        // count number of properties in the header line
                        if (string.Compare(cols[0], "*Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                            string.Compare(cols[0], "*Crude Name", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // clear the existing assay if any 
                            assays.Clear();
                            assayColumns.Clear();
                            // The first two columns are the row code and its description. With
                            // "*Name,x,A,B" this gives 2 assays, and assay i reads column 2 + i.
                            columnCount = cols.Count() - 2;
                            // initialze the data
                            if (columnCount > 0)
                            {
                                for (int i = 0; i < columnCount; i++)
                                {
                                    // save assay name
                                    PIMSAssay assay = new PIMSAssay();
                                    assay.Name = cols[2 + i];
                                    // if asssay name != null,  save the assay
                                    if (!string.IsNullOrEmpty(assay.Name))
                                    {
                                        // Add mapping to assay
                                        assay.Mapping = mapping;

                                        // Fills the assay's Unity dependencies before the rows
                                        // below use it.
                                        UnityContainer.BuildUp(assay);

                                        assays.Add(assay);
                                        assayColumns.Add(2 + i);
                                    }
                                }
                            }
                        }
                        continue;
                    }
                    // if the line has no data, not to process
                    if (string.IsNullOrEmpty(cols[0]) ||
                        cols.Count() < 3 || cols[0].Length < 5)
                        continue;

	                // Every row runs once for each assay, so all assays get the same cuts and
	                // properties. A row with fewer values than assays throws on cols[assayColumns[j]].
	                for (int j=0; j<assays.Count; j++)
	                {
	                    PIMSAssay assay = assays[j];
	                    // With "ABCDxyz" the property code is "ABCD" and the cut code is "xyz".
	                    string propcode = cols[0].Substring(0, 4);
	                    string cutcode = cols[0].Substring(4);
						// Rows with the cut code "crd", in any case, hold whole-crude values.
						if (string.Equals(cutcode, "crd", StringComparison.OrdinalIgnoreCase))
						{
							if (!BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode)) //Capture only if user defined Property Codes like HxxxCrd and ignore pre-defined codes.
							{
								assay.AddCrdDescription(propcode, cols[1], cols[assayColumns[j]]);
							}
						}
	                    assay.InsertCut(cutcode, cols[1]);
	                    assay.InsertProp(propcode, cutcode, cols[1], assay.PropertyInstances, assay.SupportedProps);
	                    assay.InsertValue(propcode, cutcode, cols[1], cols[assayColumns[j]]);
	                }


                }

                // This runs only after every row is read, so the sort and the FBP value see the
                // full data.
                foreach (PIMSAssay asy in assays)
                {
                    asy.OrderByPropertyData("IFVT", true);
                    asy.SetFBPValue();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and not rethrown. The caller gets whatever assays were built
                // before the failure, and null comes back only for a missing file.
                MessageBox.Show(ex.Message);
            }

            return assays;
        }

        #region --- private functions ---
        private static string[] MergeSplitError(string[] cols)
        {
            List<string> _cols = new List<string>();

            string val = string.Empty;
            bool isSplitError = false;
            
            for (int i = 0; i < cols.Length; i++)
            {
                if (!cols[i].StartsWith("\"") && !cols[i].EndsWith("\"") && !isSplitError)
                {
                    _cols.Add(cols[i]);
                    continue;
                }
                else if (cols[i].StartsWith("\"") && cols[i].EndsWith("\"") && !isSplitError)
                {
                    _cols.Add(cols[i]);
                    continue;
                }
                else if (cols[i].StartsWith("\"") && !cols[i].EndsWith("\"") && !isSplitError)
                {
                    isSplitError = true;
                    val = cols[i];
                }
                else if (!cols[i].StartsWith("\"") && !cols[i].EndsWith("\"")  && isSplitError)
                {
                    val = val + "," + cols[i];
                }
                else if (!cols[i].StartsWith("\"") && cols[i].EndsWith("\"")  && isSplitError)
                {
                    isSplitError = false;
                    val = val + "," + cols[i];
                    _cols.Add(val);
                }

            }

            cols = _cols.ToArray();
            return cols;
        }

        // strip all leading, trailing characters "
        public string GetString(string content)
        {
            string str = content;
            while (str.StartsWith("\""))
            {
                str = str.Substring(1);
                if (string.IsNullOrEmpty(str))
                    break;
            }

            while (str.EndsWith("\""))
            {
                str = str.Substring(0, str.Length - 1);
                if (string.IsNullOrEmpty(str))
                    break;
            }
            return str;
        }
        #endregion
    }
}
