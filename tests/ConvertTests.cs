/*
 * Checks the path from a read assay to a HYSYS-style CSV. Convert clones an assay built by
 * TestData, then merges the mapping's cuts, sorts by boiling point, sets the end point and
 * balances the mass, in that order, and the tests read the results back cut by cut. The first test
 * writes a whole file and compares it line by line. The others pin the end-point rule and the move
 * of mass into a pure CRD cut, and they check that the source assay keeps its own values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity;
using Xunit;

namespace AFAMAssayConverter.Tests
{
    public class ConvertTests
    {
        /// <summary>
        /// The conversion that AFAMConvertFileViewModel.ExecuteConvertCommand runs for one assay.
        /// </summary>
        private static PIMSAssay Convert(PIMSAssay assay)
        {
            // Working on a clone leaves the source assay untouched, which the balance test relies
            // on when it reads the original 12.0 after converting and then converts the same assay
            // again.
            PIMSAssay currentAssay = new PIMSAssay();
            currentAssay.Clone(assay);
            currentAssay.MergeCutFromMapping();
            // The ascending IFVT sort comes before the end-point update, because that update reads
            // the highest and second-highest cuts in this order.
            currentAssay.OrderByPropertyData("IFVT", true);
            currentAssay.UpdateFBPValueByOrder();
            currentAssay.KeepMaterialBalance();
            return currentAssay;
        }

        private static PIMSCut Cut(RunTimeMapping mapping, string code)
        {
            // First throws if no cut has the code, so a misspelt code fails the test at once.
            return mapping.Cuts.First(c => c.CutCode == code);
        }

        [Fact]
        public void ConvertWritesTheIncludedCutsAndProperties()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;
            // Leaving out CRD, IC4 and the HNC5 property leaves four columns, and the comma in the
            // new LNA name makes the writer quote that header cell.
            Cut(mapping, "CRD").IsIncluded = false;
            Cut(mapping, "IC4").IsIncluded = false;
            Cut(mapping, "LNA").CutName = "Naphtha, light";
            mapping.SetPropertyInclude("HNC5", false);
            string fileName = Path.GetTempFileName();

            Assert.True(HysysCSVWriter.ValidateMapping(mapping));
            Assert.True(HysysCSVWriter.ValidateAssayData(assays[0]));
            Assert.True(HysysCSVWriter.WriteHysysCSV(Convert(assays[0]), fileName));

            Assert.Equal(new[]
            {
                "Assay,ARL",
                "Property,Parameter,Unit,n-Butane,\"Naphtha, light\",Hypo KER,Hypo RES",
                "Hypo,,,False,True,True,True",
                // The final boiling point becomes 900 K, in F.
                "Boiling Temperature,,F,31.0,160,500,1160.33",
                "Composition(Mass),,fract.,0.7,12.0,30.5,54.3",
                "Viscosity,50C,cSt,,0.5,1.8,350"
            }, File.ReadAllLines(fileName));
            File.Delete(fileName);
        }

        [Fact]
        public void AnAssayWithoutBoilingTemperaturesIsNotConverted()
        {
            PIMSAssay assay = new PIMSAssay { Name = "ARL", Mapping = new RunTimeMapping() };
            // The only cut has no IFVT value, so validation rejects the assay and nothing is
            // written.
            assay.InsertCut("LNA", "naphtha");

            Assert.False(HysysCSVWriter.ValidateAssayData(assay));
        }

        [Theory]
        [InlineData("500", "1160.33")]
        [InlineData("1200", "1700.33")]
        [InlineData("1700", "1880")]
        public void UpdateFBPValueByOrderSetsTheEndPointInF(string second, string endPoint)
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;
            PIMSAssay assay = assays[0];
            // Worked values: 500 F is about 533 K, so RES gets 900 K, which is 1160.33 F. 1200 F
            // is about 922 K, so RES gets 1200 K, which is 1700.33 F. 1700 F is about 1200 K, so
            // RES gets 1700 + 180 = 1880 F.
            assay.SetPropertyDataByCut("IFVT", Cut(mapping, "KER"), second);

            assay.UpdateFBPValueByOrder();

            // Below 850 K the end point is 900 K, up to 1150 K it is 1200 K, above that it is
            // 100 K (180 F) over the second-highest cut.
            Assert.Equal(endPoint, assay.GetPropertyDataByCut("IFVT", Cut(mapping, "RES")));
        }

        [Fact]
        public void KeepMaterialBalanceMovesTheCrdAmountOutOfTheHypoCut()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;
            // Adding HNC5 as a pure cut gives the CRD amount of 1.5 a cut of its own, and with CRD
            // left out the conversion has to take that amount from the naphtha.
            mapping.InsertCrdCut("HNC5", mapping.GetCrdDescription("HNC5"));
            Cut(mapping, "HNC5").CutName = "n-Pentane";
            Cut(mapping, "CRD").IsIncluded = false;

            PIMSAssay converted = Convert(assays[0]);

            // n-Pentane boils below the naphtha, which gives up the pentane's 1.5.
            Assert.Equal("10.5", converted.GetPropertyDataByCut("WBAL", Cut(mapping, "LNA")));
            Assert.Equal("1.5", converted.GetPropertyDataByCut("WBAL", Cut(mapping, "HNC5")));
            Assert.Equal("12.0", assays[0].GetPropertyDataByCut("WBAL", Cut(mapping, "LNA")));
            // A second conversion of the untouched source gives the same 10.5, so the move depends
            // only on the input and not on earlier runs.
            Assert.Equal("10.5", Convert(assays[0]).GetPropertyDataByCut("WBAL", Cut(mapping, "LNA")));
            // Once the pentane has its amount, the balance is kept and nothing moves again.
            converted.KeepMaterialBalance();
            Assert.Equal("10.5", converted.GetPropertyDataByCut("WBAL", Cut(mapping, "LNA")));
        }
    }
}
