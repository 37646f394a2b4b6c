/*
 * Exercises RunTimeMapping and PIMSAssay operations on the shared mapping that TestData builds:
 * cut order, pure and hypo flags, units read from descriptions, CRD cuts, an XML round trip,
 * sorting and overlap exclusion. Each test except the GuessUnit theory builds a fresh container
 * and mapping, so cut edits made in one test do not reach another. The GuessUnit theory works
 * against a new unit table on its own. Comparisons mostly go through cut codes, so order and
 * membership can be checked as plain arrays.
 */
using BelneLia.TorroRex.Infrastructure;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Unity;
using Xunit;

namespace AFAMAssayConverter.Tests
{
    public class MappingTests
    {
        /// <summary>
        /// Projects cuts to their codes, keeping their order, so the asserts can compare plain
        /// string arrays.
        /// </summary>
        private static string[] Codes(IEnumerable<PIMSCut> cuts)
        {
            return cuts.Select(c => c.CutCode).ToArray();
        }

        [Fact]
        public void SelectedFilesGiveOneMappingWithCutsInBoilingOrder()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;

            // Both assays hold the very same mapping object, so a cut flag set through the mapping
            // is seen by every assay.
            Assert.Equal(new[] { "ARL", "BRT" }, assays.Select(a => a.Name));
            Assert.All(assays, a => Assert.Same(mapping, a.Mapping));
            // The five data cuts come out in boiling order, and CRD, which has no IFVT row, ends
            // the list.
            Assert.Equal(new[] { "IC4", "NC4", "LNA", "KER", "RES", "CRD" }, Codes(mapping.Cuts));
            Assert.Equal(new[] { "i-Butane", "n-Butane", "Hypo LNA", "Hypo KER", "Hypo RES", "Hypo CRD" }, mapping.Cuts.Select(c => c.CutName));
            Assert.Equal(new[] { false, false, true, true, true, true }, mapping.Cuts.Select(c => c.IsHypo));
            // Units and the parameter come from the descriptions, such as "(F)" and "viscosity at
            // 50C (cSt)", and a "weight yield" row gives fract.
            Assert.Equal("F", mapping.GetPropertyInstanceByCode("IFVT").Unit);
            Assert.Equal("fract.", mapping.GetPropertyInstanceByCode("WBAL").Unit);
            Assert.Equal("cSt", mapping.GetPropertyInstanceByCode("IV50").Unit);
            Assert.Equal("50C", mapping.GetPropertyInstanceByCode("IV50").Param);
            // Cuts[4] is RES, which reads FBP rather than its raw 8500, and Cuts[2] is LNA at 160.
            Assert.Equal("FBP", mapping.GetFvtByCut(mapping.Cuts[4]));
            Assert.Equal("160", mapping.GetFvtByCut(mapping.Cuts[2]));
            // The hypo cuts start above the highest pure component, n-Butane.
            Assert.Equal(272.65, mapping.HypoStart, 2);
        }

        [Fact]
        public void MapComponentsAddsACrdTagAheadOfHypoCutsAndFillsAPureBoilingPoint()
        {
            IUnityContainer container = TestData.CreateContainer();
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(container, out assays).Mapping;

            // HNC5, taken from the CRD row, is the only tag offered.
            Assert.Equal(new[] { "HNC5" }, mapping.GetAvailablePureComponentTag());
            // The new pure cut goes after the butanes and ahead of the first hypo cut, LNA, and
            // does not take the hypo flag.
            mapping.InsertCrdCut("HNC5", mapping.GetCrdDescription("HNC5"));
            Assert.Equal(new[] { "IC4", "NC4", "HNC5", "LNA", "KER", "RES", "CRD" }, Codes(mapping.Cuts));
            Assert.False(mapping.Cuts[2].IsHypo);

            // Choosing n-Butane fills its boiling point in the unit of IFVT, F.
            PIMSCut butane = mapping.Cuts[1];
            // The unit is looked up in the Temperature dimension by IFVT's unit string, so the
            // component's boiling point comes back in F, the unit the mapping uses.
            IAfamUnitValue unit = container.Resolve<IAfamUnitTable>().FindDimension("Temperature").FindValue(mapping.GetPropertyInstanceByCode("IFVT").Unit);
            string boilingPoint = container.Resolve<IAfamComponentList>().FindComponent(butane.CutName).BoilingPoint.GetValueInUnits(unit).ToString();
            mapping.InsertFvtValuleByCut(butane, boilingPoint);
            // The value is parsed and compared to two decimals, because ToString may give more
            // digits than 31.1.
            Assert.Equal(31.1, double.Parse(mapping.GetFvtByCut(butane)), 2);

            // HNC5 gets an FVT value before it is removed, so the removal also has property data
            // to clear, which the last assert checks across every property instance.
            mapping.InsertFvtValuleByCut(mapping.Cuts[2], "96.9");
            mapping.RemoveCutByCode("HNC5");
            Assert.DoesNotContain("HNC5", Codes(mapping.Cuts));
            Assert.All(mapping.PropertyInstances.Values, data => Assert.DoesNotContain("HNC5", Codes(data.Select(d => d.Cut))));
        }

        [Fact]
        public void TemplateReadBackKeepsTheMappingAndListsRenamedPureCuts()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;

            // Round-trips the mapping through XmlSerializer in memory, the way a saved template is
            // written and read back.
            XmlSerializer serializer = new XmlSerializer(typeof(RunTimeMapping));
            MemoryStream stream = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { NewLineHandling = NewLineHandling.Replace, Indent = true }))
            {
                serializer.Serialize(writer, mapping);
            }
            // Rewinds the stream, which the writer left at its end; without this the reader would
            // find nothing to read.
            stream.Position = 0;
            RunTimeMapping template = serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as RunTimeMapping;

            Assert.Equal(Codes(mapping.Cuts), Codes(template.Cuts));
            Assert.Equal(mapping.Cuts.Select(c => c.CutName + c.IsHypo + c.IsIncluded), template.Cuts.Select(c => c.CutName + c.IsHypo + c.IsIncluded));
            Assert.Equal(mapping.SupportedPropinstances.Select(p => p.PropCode + "|" + p.Property.PropName + "|" + p.Unit + "|" + p.Param),
                template.SupportedPropinstances.Select(p => p.PropCode + "|" + p.Property.PropName + "|" + p.Unit + "|" + p.Param));

            // IC4 is a pure cut and LNA a hypo cut, and only the renamed pure cut is expected in
            // the update list.
            template.Cuts.First(c => c.CutCode == "IC4").CutName = "Isobutane";
            template.Cuts.First(c => c.CutCode == "LNA").CutName = "Light naphtha";
            List<PIMSCut> needUpdate = new List<PIMSCut>();
            mapping.MergeAndSearchNeedUpdateCut(template, needUpdate);

            Assert.Equal(new[] { "IC4" }, Codes(needUpdate));
            // The listed cut is the mapping's own object, not the template's, so a caller can edit
            // it in place.
            Assert.Same(mapping.Cuts[0], needUpdate[0]);
            // The hypo cut's new name is copied straight into the mapping.
            Assert.Equal("Light naphtha", mapping.Cuts.First(c => c.CutCode == "LNA").CutName);
        }

        [Fact]
        public void OrderByPropertyDataKeepsPureCutsAheadOfHypoCuts()
        {
            RunTimeMapping mapping = new RunTimeMapping();
            PIMSCut kerosene = mapping.InsertCut("KER", "kerosene");
            PIMSCut naphtha = mapping.InsertCut("LNA", "naphtha");
            PIMSCut butane = mapping.InsertCut("NC4", "butane");
            mapping.InsertCut("IC4", "isobutane");
            // Only three cuts get IFVT data, and IC4 gets none.
            PIMSPropertyInstance fvt = mapping.InsertProp("IFVT", "temperature", mapping.SupportedProps);
            mapping.MergeCutData(fvt, new List<PIMSPropCutData>
            {
                new PIMSPropCutData { Cut = kerosene, Data = "500" },
                new PIMSPropCutData { Cut = naphtha, Data = "20" },
                new PIMSPropCutData { Cut = butane, Data = "31" }
            });

            mapping.OrderByPropertyData("IFVT", true);

            // The naphtha boils below butane but stays behind every pure cut; IC4, with no data,
            // stays among the pure cuts.
            Assert.Equal(new[] { "NC4", "IC4", "LNA", "KER" }, Codes(mapping.Cuts));
            // The data list holds only the cuts that have values, in the new order.
            Assert.Equal(new[] { "NC4", "LNA", "KER" }, Codes(mapping.PropertyInstances[fvt].Select(d => d.Cut)));
        }

        [Fact]
        public void ExcludeOverlapCutDropsTheSecondOfTwoCutsWithOneBoilingPoint()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;
            PIMSAssay assay = assays[0];
            // LNA now shares 500 with KER, so the later cut in order, KER at index 3, is excluded
            // and the other five stay included.
            assay.SetPropertyDataByCut("IFVT", mapping.Cuts[2], "500");

            assay.ExcludeOverlapCut(mapping.Cuts);

            Assert.Equal(new[] { true, true, true, false, true, true }, mapping.Cuts.Select(c => c.IsIncluded));
        }

        [Fact]
        public void SetPropertyIncludeActsOnlyOnUserDefinedProperties()
        {
            List<PIMSAssay> assays;
            RunTimeMapping mapping = TestData.CreateMapping(TestData.CreateContainer(), out assays).Mapping;

            // HNC5 can be toggled, but the WBAL call leaves that property included, as the test
            // name's user-defined rule expects.
            mapping.SetPropertyInclude("HNC5", false);
            mapping.SetPropertyInclude("WBAL", false);
            Assert.False(mapping.GetPropertyInstanceByCode("HNC5").IsIncluded);
            Assert.True(mapping.GetPropertyInstanceByCode("WBAL").IsIncluded);

            mapping.SetPropertyInclude("HNC5", true);
            Assert.True(mapping.GetPropertyInstanceByCode("HNC5").IsIncluded);
        }

        [Theory]
        [InlineData("Percent", "Sulfur (%)", "%")]
        [InlineData("Percent", "Nickel ppm", "ppm")]
        [InlineData("Percent", "LNA weight yield", "fract.")]
        [InlineData("Standard Density", "Specific Gravity 60/60", "SG_60/60")]
        [InlineData("Standard Density", "Density g/cc", "g/cm3")]
        [InlineData("Standard Density", "Density", "")]
        [InlineData("Pressure", "Reid vapour pressure psi", "psia")]
        [InlineData("Acidity", "Total acid number mg KOH/g", "mg KOH/g")]
        [InlineData("Temperature", "Pour point (F)", "F")]
        [InlineData("Length", "Smoke point (mm)", "")]
        public void GuessUnitReadsTheUnitFromTheDescription(string dimension, string description, string unit)
        {
            // Each case looks up its dimension in a fresh unit table and passes the description
            // with the value "1".
            IAfamUnitDimension found = new AfamUnitTable().FindDimension(dimension);

            // Where no unit can be read, as with a bare "Density" or "Smoke point (mm)" under
            // Length, an empty string is expected.
            Assert.Equal(unit, new GuessUnit().GuessUnitForDimension(found, description, "1"));
        }
    }
}
