/*
 * Builds the fixture the tests share. It makes a container holding events, units and components,
 * fills two assays row by row from an in-memory table, and makes a selection assay whose mapping
 * merges both assays' boiling data. ReadAssays has to finish before the merge in CreateMapping,
 * because the merge reads each assay's IFVT data. Tests call CreateContainer and CreateMapping
 * anew, so each gets its own state.
 */
using BelneLia.TorroRex.Infrastructure;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;
using Unity;

namespace AFAMAssayConverter.Tests
{
    /// <summary>
    /// A small PIMS assay table (two assays, ARL and BRT) and the calls that the program makes to
    /// read it and build the mapping.
    /// </summary>
    internal static class TestData
    {
        // Property code, cut code, description, value for ARL, value for BRT.
        private static readonly string[][] Rows =
        {
            new[] { "IFVT", "KER", "KER final temperature (F)", "500", "510" },
            new[] { "IFVT", "LNA", "LNA final temperature (F)", "160", "170" },
            new[] { "IFVT", "RES", "RES final temperature (F)", "8500", "8600" },
            new[] { "IFVT", "NC4", "n-Butane final temperature", "31.0", "31.0" },
            new[] { "IFVT", "IC4", "i-Butane final temperature", "10.9", "10.9" },
            new[] { "WBAL", "IC4", "i-Butane weight yield", "0.5", "0.4" },
            new[] { "WBAL", "NC4", "n-Butane weight yield", "0.7", "0.6" },
            new[] { "WBAL", "LNA", "LNA weight yield", "12.0", "11.0" },
            new[] { "WBAL", "KER", "KER weight yield", "30.5", "31.5" },
            new[] { "WBAL", "RES", "RES weight yield", "54.3", "55.5" },
            new[] { "IV50", "LNA", "LNA viscosity at 50C (cSt)", "0.5", "0.6" },
            new[] { "IV50", "KER", "KER viscosity at 50C (cSt)", "1.8", "1.9" },
            new[] { "IV50", "RES", "RES viscosity at 50C (cSt)", "350", "400" },
            new[] { "HNC5", "CRD", "n-Pentane in crude", "1.5", "1.2" }
        };

        /// <summary>
        /// A container with the services that the start registers.
        /// </summary>
        public static IUnityContainer CreateContainer()
        {
            // A new container for each call keeps event subscriptions and built-up objects apart
            // between tests.
            IUnityContainer container = new UnityContainer();
            // The wizard tests publish through this aggregator, and the mapping tests resolve the
            // unit table and component list registered here.
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IAfamUnitTable>(new AfamUnitTable());
            container.RegisterInstance<IAfamComponentList>(new AfamComponentList());
            return container;
        }

        /// <summary>
        /// The assays as PIMSCSVReader.GetAssay builds them, row by row.
        /// </summary>
        public static List<PIMSAssay> ReadAssays(IUnityContainer container, RunTimeMapping mapping)
        {
            List<PIMSAssay> assays = new List<PIMSAssay>();
            foreach (string name in new[] { "ARL", "BRT" })
            {
                // Both assays receive the same mapping, so the cuts and properties inserted
                // through either of them land in one shared list.
                PIMSAssay assay = new PIMSAssay { Name = name, Mapping = mapping };
                // BuildUp fills the assay's injected members from the container's registrations.
                container.BuildUp(assay);
                assays.Add(assay);
            }
            // Each row is read into both assays, and row[3 + j] is the value column for assay j,
            // so the value columns must follow the order ARL, BRT.
            foreach (string[] row in Rows)
            {
                for (int j = 0; j < assays.Count; j++)
                {
                    // A CRD row is also stored as a CRD entry with its description and value, and
                    // HNC5 later comes from this entry as the offered pure-component tag.
                    if (row[1] == "CRD")
                    {
                        assays[j].AddCrdDescription(row[0], row[2], row[3 + j]);
                    }
                    // The cut, then the property, then the value are inserted in that order, so
                    // the value has a cut and a property instance to attach to.
                    assays[j].InsertCut(row[1], row[2]);
                    assays[j].InsertProp(row[0], row[1], row[2], assays[j].PropertyInstances, assays[j].SupportedProps);
                    assays[j].InsertValue(row[0], row[1], row[2], row[3 + j]);
                }
            }
            foreach (PIMSAssay assay in assays)
            {
                // Sorting by IFVT comes before SetFBPValue, and afterwards RES, the last sorted
                // cut with data, reads FBP instead of 8500.
                assay.OrderByPropertyData("IFVT", true);
                assay.SetFBPValue();
            }
            return assays;
        }

        /// <summary>
        /// The selection's assay with the merged mapping, as AFAMOpenFileViewModel.CreateMapping
        /// builds it.
        /// </summary>
        public static PIMSAssay CreateMapping(IUnityContainer container, out List<PIMSAssay> assays)
        {
            // The selection assay gets its own new mapping, which ReadAssays then shares with both
            // read assays.
            PIMSAssay selection = new PIMSAssay();
            container.BuildUp(selection);
            selection.Mapping = new RunTimeMapping();
            assays = ReadAssays(container, selection.Mapping);
            foreach (PIMSAssay item in assays)
            {
                // Merging the IFVT data of both assays gives the mapping one cut list that covers
                // every assay.
                selection.Mapping.MergeCutData(item.GetPropertyInstanceByCode("IFVT"), item.GetFvtData());
            }
            // The hypo start point is set last, once every cut exists, so the mapping tests can
            // expect it just above n-Butane.
            selection.FillAllCut();
            selection.SetHypoStartPoint();
            return selection;
        }
    }
}
