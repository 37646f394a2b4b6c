using AFAMAssayConverter.Properties;
using BelneLia.TorroRex.UI.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Checks a mapping and an assay before conversion, and writes a converted assay as a
    /// comma-separated file: the assay name, the cut names, the hypo flags, then one line per
    /// included property with its value for each included cut.
    /// </summary>
    public static class HysysCSVWriter
    {
        /// <summary>
        /// True when nothing that the component and property grids mark in red remains; otherwise
        /// one message names every problem and false is returned.
        /// </summary>
        public static bool ValidateMapping(RunTimeMapping mapping)
        {
            List<string> problems = new List<string>();
            foreach (PIMSCut cut in mapping.Cuts.Where(c => c.IsIncluded))
            {
                if (string.IsNullOrEmpty(cut.CutName))
                {
                    problems.Add(string.Format("Cut {0} has no component name.", cut.CutCode));
                }
                // "FBP" counts as a value here.
                if (string.IsNullOrEmpty(mapping.GetFvtByCut(cut)))
                {
                    problems.Add(string.Format("Cut {0} has no boiling temperature.", cut.CutCode));
                }
            }

            foreach (var sameName in mapping.Cuts.Where(c => !string.IsNullOrEmpty(c.CutName)).GroupBy(c => c.CutName).Where(g => g.Count() > 1))
            {
                problems.Add(string.Format("Cuts {0} have the same component name {1}.", string.Join(", ", sameName.Select(c => c.CutCode)), sameName.Key));
            }

            foreach (PIMSPropertyInstance prop in mapping.SupportedPropinstances.Where(p => p.IsIncluded))
            {
                if (!string.Equals(prop.Property.Dimension, "Unitless") && string.IsNullOrEmpty(prop.Unit))
                {
                    problems.Add(string.Format("Property {0} has no unit.", prop.PropCode));
                }
                if (BuildInMap.gcPropertyParameter.Contains(prop.Property.PropName) && string.IsNullOrEmpty(prop.Param))
                {
                    problems.Add(string.Format("Property {0} has no parameter.", prop.PropCode));
                }
            }

            if (problems.Count > 0)
            {
                string msg = "The mapping is not complete:" + Environment.NewLine + string.Join(Environment.NewLine, problems);
                AFAMMessageBoxWindow.Show(msg, Resources.Shell_ProductName, AFAMMessageBoxWindowButton.OK, AFAMMessageBoxWindowImage.Warning, false, 1, "apwn.chm", -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An assay needs a name, cuts and boiling temperatures to be converted.
        /// </summary>
        public static bool ValidateAssayData(PIMSAssay assay)
        {
            return !string.IsNullOrEmpty(assay.Name) && assay.Cuts.Count > 0 && assay.GetFvtData().Count > 0;
        }

        /// <summary>
        /// Writes the included cuts in their order and the included properties in theirs, each
        /// value as it is, in its property's unit. Errors are left to the caller.
        /// </summary>
        public static bool WriteHysysCSV(PIMSAssay assay, string fileName)
        {
            List<PIMSCut> cuts = assay.Cuts.Where(c => c.IsIncluded).ToList();
            List<string> lines = new List<string>();
            lines.Add(ToCsvLine(new[] { "Assay", assay.Name }));
            lines.Add(ToCsvLine(new[] { "Property", "Parameter", "Unit" }.Concat(cuts.Select(c => c.CutName))));
            lines.Add(ToCsvLine(new[] { "Hypo", string.Empty, string.Empty }.Concat(cuts.Select(c => c.IsHypo.ToString()))));
            foreach (var kvp in assay.PropertyInstances.Where(p => p.Key.IsIncluded))
            {
                PIMSPropertyInstance prop = kvp.Key;
                IEnumerable<string> values = cuts.Select(c => kvp.Value.Where(d => string.Equals(d.Cut.CutCode, c.CutCode)).Select(d => d.Data).FirstOrDefault());
                lines.Add(ToCsvLine(new[] { prop.Property.PropName, prop.Param, prop.Unit }.Concat(values)));
            }
            File.WriteAllLines(fileName, lines);
            return true;
        }

        private static string ToCsvLine(IEnumerable<string> fields)
        {
            return string.Join(",", fields.Select(f =>
            {
                string text = f ?? string.Empty;
                return text.Contains(",") || text.Contains("\"") ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
            }));
        }
    }
}
