/*
 * Holds the fixed lookup tables that tie PIMS property and component codes to HySYS names, units
 * and dimensions, along with lists of built-in property names, component names and GC sub-property
 * names. Every table is a public static field filled once by the static constructor, so the whole
 * program shares one set and reads it as ready-made data. A property code is resolved in two
 * steps: dfltPIMStoHySYSpropMap turns the code into a name, and that name then keys
 * propPIMStoHySYSunitMap and propPIMStoHySYSdimMap. Composition data takes its own path:
 * propBuildInGCProperties names the composition properties, and pimsPureCompentPropertyMap lists
 * each one's sub-properties under the same name.
 */
using System;
using System.Collections.Generic;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Has only static members, so an instance carries no data and every read goes through the type
    /// name.
    /// </summary>
    public class BuildInMap
    {
        /// <summary>
        /// Maps a short PIMS component code to a list of HySYS component names, because one code
        /// can have more than one accepted name.
        /// </summary>
        public static Dictionary<string, List<string>> dfltPIMStoHySYScompMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// Maps a PIMS property code to a HySYS property name. The mapping is many-to-one, so a
        /// name can come back from several codes.
        /// </summary>
        public static Dictionary<string, string> dfltPIMStoHySYSpropMap = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by HySYS property name, not by PIMS code. A code must first pass through
        /// dfltPIMStoHySYSpropMap; for example, "ISUL" gives "Sulfur Content", which gives "%".
        /// </summary>
        public static Dictionary<string, string> propPIMStoHySYSunitMap = new Dictionary<string, string>();
        /// <summary>
        /// Same keying as the unit map. For example, "IRVP" gives "Reid Vapour Pressure", which
        /// gives dimension "Pressure", while the unit map gives "kPa" for that name.
        /// </summary>
        public static Dictionary<string, string> propPIMStoHySYSdimMap = new Dictionary<string, string>();
        /// <summary>
        /// Describes the composition properties. Each PropName is also a key of
        /// pimsPureCompentPropertyMap, which holds that property's sub-property names.
        /// </summary>
        public static List<PIMSProperty> propBuildInGCProperties = new List<PIMSProperty>();
        public static List<string> gcPropertyParameter = new List<string>();  // a built-in-gc-property is often calculated using multiple sub-GC-properties such as Assay - Aromatics Wt Pct Calced = Pi C6 22DMB Wt Pct + Pi C6 23DMB Wt Pct + Pi C6 2MP Wt Pct + Pi C6 3MP Wt Pct + and so on
        /// <summary>
        /// Keyed by a composition property name; each value lists the GC sub-property names in
        /// either "Wt Pct" or "Vol Pct" form.
        /// </summary>
        public static Dictionary<string, List<string>> pimsPureCompentPropertyMap = new Dictionary<string, List<string>> ();


        public static List<string> buildInProperty = new List<string>();  // the build-in-properties are the properties defined by assay engineering and supported by PIMS
        public static List<string> buildInComponent = new List<string> ();  // the build-in-components are the components defined by assay engineering and supported by PIMS

        /// <summary>
        /// Runs once, before the first use of any static member, so every table is complete before
        /// it is read. Dictionary.Add throws on a repeated key, and an exception here makes every
        /// later access to the type fail with TypeInitializationException. Any new entry therefore
        /// needs a key that is not already present.
        /// </summary>
        static BuildInMap()
        {
            // The build in PIMS properties represent all the properties defined as part of the PIMS assay methodology, each of these properties has a built-in bahaviour and calculation routine in PIMS
            // these properties could be a user defined property in AFAM if one of the following applies :
            // (1) AFAM user define one property with name being the same as one of following
            // (2) AFAM user define one property with name of following string as an alias.

            buildInProperty.Add("Hydrogen");
            // Every name in this list is also a key in both propPIMStoHySYSunitMap and
            // propPIMStoHySYSdimMap, so looking up its unit or dimension cannot miss.
            buildInProperty.Add("Cetane Number");
            buildInProperty.Add("Composition(Mass)");
            buildInProperty.Add("Composition(Volume)");
            buildInProperty.Add("Standard Liquid Density");
            buildInProperty.Add("Boiling Temperature");
            buildInProperty.Add("Molecular Weight");
            buildInProperty.Add("Acidity");
            buildInProperty.Add("Aniline Point");
            buildInProperty.Add("Assay - Aromatics Vol Pct");
            buildInProperty.Add("Assay - Aromatics Wt Pct");
            buildInProperty.Add("Asphaltene Content");
            buildInProperty.Add("Basic Nitrogen Content");
            buildInProperty.Add("C to H Ratio");
            buildInProperty.Add("Cloud Point");
            buildInProperty.Add("Conradson Carbon Content");
            buildInProperty.Add("Copper Content");
            buildInProperty.Add("Flash Point");
            buildInProperty.Add("Freeze Point");
            buildInProperty.Add("MON (Clear)");
            buildInProperty.Add("MON (Leaded)");
            buildInProperty.Add("Assay - Naphthenes Vol Pct");
            buildInProperty.Add("Assay - Naphthenes Wt Pct");
            buildInProperty.Add("Nickel Content");
            buildInProperty.Add("Nitrogen Content");
            buildInProperty.Add("Assay - Olefins Vol Pct");
            buildInProperty.Add("Assay - Olefins Wt Pct");
            buildInProperty.Add("Assay - Paraffins Vol Pct");
            buildInProperty.Add("Assay - Paraffins Wt Pct");
            buildInProperty.Add("Pour Point");
            buildInProperty.Add("Refractive Index");
            buildInProperty.Add("Reid Vapour Pressure");
            buildInProperty.Add("RON (Clear)");
            buildInProperty.Add("RON (Leaded)");
            buildInProperty.Add("Smoke Point");
            buildInProperty.Add("Sulfur Content");
            buildInProperty.Add("Mercaptan Sulfur Content");
            buildInProperty.Add("Sodium Content");
            buildInProperty.Add("True Vapour Pressure");
            buildInProperty.Add("Vanadium Content");
            buildInProperty.Add("Iron Content");
            buildInProperty.Add("Luminometer Number");
            buildInProperty.Add("C5 Mass");
            buildInProperty.Add("C5 Vol");
            buildInProperty.Add("Viscosity");
            buildInProperty.Add("Wax Content");
            buildInProperty.Add("Watson K");
            buildInProperty.Add("Cetane Index");

            // These names are stored exactly as written. None of them appears among the names in
            // dfltPIMStoHySYScompMap, so that map cannot resolve them.
            buildInComponent.Add("22-Mbutane");
            buildInComponent.Add("23-Mbutane");
            buildInComponent.Add("2-Mpentane");
            buildInComponent.Add("3-Mpentane");
            buildInComponent.Add("Mcyclopentan");
            buildInComponent.Add("Cyclohexane");
            buildInComponent.Add("24-Mpentane");
            buildInComponent.Add("22-Mpentane");
            buildInComponent.Add("223-Mbutane");
            buildInComponent.Add("33-Mpentane");
            buildInComponent.Add("2-Mhexane");
            buildInComponent.Add("3-Mhexane");

            // Each value list is a new instance, so changing one code's list does not affect any
            // other code.
            dfltPIMStoHySYScompMap.Add("NIT", new List<string>() { "Nitrogen" });
            dfltPIMStoHySYScompMap.Add("0CO", new List<string>() { "CO" });
            dfltPIMStoHySYScompMap.Add("OXY", new List<string>() { "Oxygen" });
            dfltPIMStoHySYScompMap.Add("CO2", new List<string>() { "CO2" });
            dfltPIMStoHySYScompMap.Add("H2S", new List<string>() { "H2S" });
            dfltPIMStoHySYScompMap.Add("HYL", new List<string>() { "Hydrogen" });
            dfltPIMStoHySYScompMap.Add("NC1", new List<string>() { "Methane" });
            dfltPIMStoHySYScompMap.Add("C2E", new List<string>() { "Ethylene" });
            dfltPIMStoHySYScompMap.Add("NC2", new List<string>() { "Ethane" });
            dfltPIMStoHySYScompMap.Add("NC3", new List<string>() { "Propane" });
            dfltPIMStoHySYScompMap.Add("C3E", new List<string>() { "Propene" });
            dfltPIMStoHySYScompMap.Add("NC4", new List<string>() { "n-Butane" });
            // One code carries two names, as "IC5" and "H2O" do below. Going from a name back to a
            // code therefore means searching inside every list, because the names are not keys.
            dfltPIMStoHySYScompMap.Add("IC4", new List<string>() { "i-Butane","Isobutane" });
            dfltPIMStoHySYScompMap.Add("I4E", new List<string>() { "i-Butene" });
            dfltPIMStoHySYScompMap.Add("1C4", new List<string>() { "1-Butene" });
            dfltPIMStoHySYScompMap.Add("13B", new List<string>() { "13-Butadiene" });
            dfltPIMStoHySYScompMap.Add("TRB", new List<string>() { "tr2-Butene" });
            dfltPIMStoHySYScompMap.Add("CIS", new List<string>() { "cis2-Butene" });
            dfltPIMStoHySYScompMap.Add("2M1", new List<string>() { "2M-1-butene" });
            dfltPIMStoHySYScompMap.Add("3M1", new List<string>() { "3M-1-butene" });
            dfltPIMStoHySYScompMap.Add("2M2", new List<string>() { "2M-2-butene" });
            dfltPIMStoHySYScompMap.Add("2M3", new List<string>() { "2M-13-C4==" });
            dfltPIMStoHySYScompMap.Add("NC5", new List<string>() { "n-Pentane" });
            dfltPIMStoHySYScompMap.Add("IC5", new List<string>() { "i-Pentane","Isopentane" });
            dfltPIMStoHySYScompMap.Add("C5E", new List<string>() { "1-Pentene" });
            dfltPIMStoHySYScompMap.Add("TC5", new List<string>() { "tr2-Pentene" });
            dfltPIMStoHySYScompMap.Add("CC5", new List<string>() { "cis2-Pentene" });
            dfltPIMStoHySYScompMap.Add("5CC", new List<string>() { "Cyclopentane" });
            dfltPIMStoHySYScompMap.Add("CY5", new List<string>() { "Cyclopentene" });
            dfltPIMStoHySYScompMap.Add("BNZ", new List<string>() { "Benzene" });
            dfltPIMStoHySYScompMap.Add("TOL", new List<string>() { "Toluene" });
            dfltPIMStoHySYScompMap.Add("ETH", new List<string>() { "Ethanol" });
            dfltPIMStoHySYScompMap.Add("MTB", new List<string>() { "MTBE" });
            dfltPIMStoHySYScompMap.Add("ETB", new List<string>() { "ETBE" });
            dfltPIMStoHySYScompMap.Add("NH3", new List<string>() { "Ammonia" });
            dfltPIMStoHySYScompMap.Add("22M", new List<string>() { "22-Mpropane" });
            dfltPIMStoHySYScompMap.Add("33M", new List<string>() { "33M-1-butene" });
            // Here the code string also appears as one of its own names, as it does for "CO2" and
            // "H2S".
            dfltPIMStoHySYScompMap.Add("H2O", new List<string>() { "H2O","Water" });

            // "WBAL" and "DBAL" both give "Composition(Mass)", so reversing this map is ambiguous:
            // that name leads back to two codes.
            dfltPIMStoHySYSpropMap.Add("WBAL", "Composition(Mass)");
            dfltPIMStoHySYSpropMap.Add("VBAL", "Composition(Volume)");
            dfltPIMStoHySYSpropMap.Add("DBAL", "Composition(Mass)");
            // "ISPG" and "IDEN" likewise share the target "Standard Liquid Density".
            dfltPIMStoHySYSpropMap.Add("ISPG", "Standard Liquid Density");
            dfltPIMStoHySYSpropMap.Add("IDEN", "Standard Liquid Density");
            dfltPIMStoHySYSpropMap.Add("IFVT", "Boiling Temperature");
            dfltPIMStoHySYSpropMap.Add("IMWT", "Molecular Weight");
            dfltPIMStoHySYSpropMap.Add("IACD", "Acidity");
            dfltPIMStoHySYSpropMap.Add("IANI", "Aniline Point");
            dfltPIMStoHySYSpropMap.Add("IARO", "Assay - Aromatics Vol Pct");
            dfltPIMStoHySYSpropMap.Add("IARW", "Assay - Aromatics Wt Pct");
            dfltPIMStoHySYSpropMap.Add("IASP", "Asphaltene Content");
            dfltPIMStoHySYSpropMap.Add("IBNT", "Basic Nitrogen Content");
            dfltPIMStoHySYSpropMap.Add("ICTH", "C to H Ratio");
            dfltPIMStoHySYSpropMap.Add("ICLD", "Cloud Point");
            dfltPIMStoHySYSpropMap.Add("ICON", "Conradson Carbon Content");
            dfltPIMStoHySYSpropMap.Add("ICOP", "Copper Content");
            dfltPIMStoHySYSpropMap.Add("IFLS", "Flash Point");
            dfltPIMStoHySYSpropMap.Add("IFRZ", "Freeze Point");
            dfltPIMStoHySYSpropMap.Add("IMON", "MON (Clear)");
            dfltPIMStoHySYSpropMap.Add("IMOL", "MON (Leaded)");
            dfltPIMStoHySYSpropMap.Add("INAP", "Assay - Naphthenes Vol Pct");
            dfltPIMStoHySYSpropMap.Add("INPW", "Assay - Naphthenes Wt Pct");
            dfltPIMStoHySYSpropMap.Add("INIK", "Nickel Content");
            dfltPIMStoHySYSpropMap.Add("ITNT", "Nitrogen Content");
            dfltPIMStoHySYSpropMap.Add("IOLF", "Assay - Olefins Vol Pct");
            dfltPIMStoHySYSpropMap.Add("IOLW", "Assay - Olefins Wt Pct");
            dfltPIMStoHySYSpropMap.Add("IPAR", "Assay - Paraffins Vol Pct");
            dfltPIMStoHySYSpropMap.Add("IPRW", "Assay - Paraffins Wt Pct");
            dfltPIMStoHySYSpropMap.Add("IPOR", "Pour Point");
            dfltPIMStoHySYSpropMap.Add("IREF", "Refractive Index");
            dfltPIMStoHySYSpropMap.Add("IRVP", "Reid Vapour Pressure");
            dfltPIMStoHySYSpropMap.Add("IRON", "RON (Clear)");
            dfltPIMStoHySYSpropMap.Add("IROL", "RON (Leaded)");
            dfltPIMStoHySYSpropMap.Add("ISMK", "Smoke Point");
            dfltPIMStoHySYSpropMap.Add("ISUL", "Sulfur Content");
            dfltPIMStoHySYSpropMap.Add("IMER", "Mercaptan Sulfur Content");
            dfltPIMStoHySYSpropMap.Add("ISDM", "Sodium Content");
            dfltPIMStoHySYSpropMap.Add("ITVP", "True Vapour Pressure");
            dfltPIMStoHySYSpropMap.Add("IVAN", "Vanadium Content");
            dfltPIMStoHySYSpropMap.Add("IIRN", "Iron Content");
            dfltPIMStoHySYSpropMap.Add("ILUM", "Luminometer Number");
            dfltPIMStoHySYSpropMap.Add("IC5W", "C5 Mass");
            dfltPIMStoHySYSpropMap.Add("IC5V", "C5 Vol");
            // The viscosity codes give names with a temperature suffix. Those exact strings are
            // not keys in the unit or dimension maps, which hold only "Viscosity", so indexing
            // those maps with, for example, "Viscosity @ 38C" throws KeyNotFoundException.
            dfltPIMStoHySYSpropMap.Add("IV38", "Viscosity @ 38C");
            dfltPIMStoHySYSpropMap.Add("IV50", "Viscosity @ 50C");
            dfltPIMStoHySYSpropMap.Add("IV60", "Viscosity @ 60C");
            dfltPIMStoHySYSpropMap.Add("IV99", "Viscosity @ 100C");
            dfltPIMStoHySYSpropMap.Add("IWAX", "Wax Content");
            dfltPIMStoHySYSpropMap.Add("IWKW", "Watson K");
            dfltPIMStoHySYSpropMap.Add("ICTI", "Cetane Index");

            // A second code for "C to H Ratio", giving the same name as "ICTH".
            dfltPIMStoHySYSpropMap.Add("ICHR", "C to H Ratio");

            // Composition is stored as "fract." even though its dimension is "Percent". A value in
            // the "Percent" dimension can carry "%", "ppm" or "fract.", the same three strings
            // that GuessUnitForDimension returns for that dimension.
            propPIMStoHySYSunitMap.Add("Composition(Mass)", "fract.");
            propPIMStoHySYSunitMap.Add("Composition(Volume)", "fract.");
            propPIMStoHySYSunitMap.Add("Standard Liquid Density", "kg/m3");
            propPIMStoHySYSunitMap.Add("Boiling Temperature", "K");
            // An empty unit marks a unitless property. Each property with an empty unit here has
            // dimension "Unitless" in propPIMStoHySYSdimMap, and each "Unitless" property there
            // has an empty unit here.
            propPIMStoHySYSunitMap.Add("Molecular Weight", string.Empty);
            propPIMStoHySYSunitMap.Add("Acidity", "mg KOH/g");
            propPIMStoHySYSunitMap.Add("Aniline Point", "K");
            propPIMStoHySYSunitMap.Add("Assay - Aromatics Vol Pct", "%");
            propPIMStoHySYSunitMap.Add("Assay - Aromatics Wt Pct", "%");
            propPIMStoHySYSunitMap.Add("Asphaltene Content", "%");
            // The dimension for this name is "Percent" while its unit is "ppm". The metal contents
            // below follow the same pairing.
            propPIMStoHySYSunitMap.Add("Basic Nitrogen Content", "ppm");
            propPIMStoHySYSunitMap.Add("C to H Ratio", string.Empty);
            propPIMStoHySYSunitMap.Add("Cloud Point", "K");
            propPIMStoHySYSunitMap.Add("Conradson Carbon Content", "%");
            propPIMStoHySYSunitMap.Add("Copper Content", "ppm");
            propPIMStoHySYSunitMap.Add("Flash Point", "K");
            propPIMStoHySYSunitMap.Add("Freeze Point", "K");
            propPIMStoHySYSunitMap.Add("MON (Clear)", string.Empty);
            propPIMStoHySYSunitMap.Add("MON (Leaded)", string.Empty);
            propPIMStoHySYSunitMap.Add("Assay - Naphthenes Vol Pct", "%");
            propPIMStoHySYSunitMap.Add("Assay - Naphthenes Wt Pct", "%");
            propPIMStoHySYSunitMap.Add("Nickel Content", "ppm");
            propPIMStoHySYSunitMap.Add("Nitrogen Content", "ppm");
            propPIMStoHySYSunitMap.Add("Assay - Olefins Vol Pct", "%");
            propPIMStoHySYSunitMap.Add("Assay - Olefins Wt Pct", "%");
            propPIMStoHySYSunitMap.Add("Assay - Paraffins Vol Pct", "%");
            propPIMStoHySYSunitMap.Add("Assay - Paraffins Wt Pct", "%");
            propPIMStoHySYSunitMap.Add("Pour Point", "K");
            propPIMStoHySYSunitMap.Add("Refractive Index", string.Empty);
            propPIMStoHySYSunitMap.Add("Reid Vapour Pressure", "kPa");
            propPIMStoHySYSunitMap.Add("RON (Clear)", string.Empty);
            propPIMStoHySYSunitMap.Add("RON (Leaded)", string.Empty);
            propPIMStoHySYSunitMap.Add("Smoke Point", "mm");
            propPIMStoHySYSunitMap.Add("Sulfur Content", "%");
            propPIMStoHySYSunitMap.Add("Mercaptan Sulfur Content", "%");
            propPIMStoHySYSunitMap.Add("Sodium Content", "%");
            propPIMStoHySYSunitMap.Add("True Vapour Pressure", "kPa");
            propPIMStoHySYSunitMap.Add("Vanadium Content", "ppm");
            propPIMStoHySYSunitMap.Add("Iron Content", "ppm");
            propPIMStoHySYSunitMap.Add("Luminometer Number", string.Empty);
            propPIMStoHySYSunitMap.Add("C5 Mass", "%");
            propPIMStoHySYSunitMap.Add("C5 Vol", "%");
            propPIMStoHySYSunitMap.Add("Viscosity", "cSt");
            propPIMStoHySYSunitMap.Add("Wax Content", "%");
            propPIMStoHySYSunitMap.Add("Watson K", string.Empty);
            propPIMStoHySYSunitMap.Add("Cetane Index", string.Empty);

            // Uses "C", while every other temperature entry in this map uses "K". This name has no
            // entry in propPIMStoHySYSdimMap and is not in buildInProperty.
            propPIMStoHySYSunitMap.Add("Centroid Boiling Temperature", "C");
            // "Hydrogen" and "Cetane Number" are in buildInProperty, but no code in
            // dfltPIMStoHySYSpropMap gives either name. These two can only be reached by name.
            propPIMStoHySYSunitMap.Add("Hydrogen", "%");
            propPIMStoHySYSunitMap.Add("Cetane Number", string.Empty);

            // Keys match the property names used in the unit map, except "Centroid Boiling
            // Temperature", which appears only there.
            propPIMStoHySYSdimMap.Add("Composition(Mass)", "Percent");
            propPIMStoHySYSdimMap.Add("Composition(Volume)", "Percent");
            propPIMStoHySYSdimMap.Add("Standard Liquid Density", "Standard Density");
            propPIMStoHySYSdimMap.Add("Boiling Temperature", "Temperature");
            propPIMStoHySYSdimMap.Add("Molecular Weight", "Unitless");
            propPIMStoHySYSdimMap.Add("Acidity", "Acidity");
            propPIMStoHySYSdimMap.Add("Hydrogen", "Percent");
            propPIMStoHySYSdimMap.Add("Aniline Point", "Temperature");
            propPIMStoHySYSdimMap.Add("Assay - Aromatics Vol Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Aromatics Wt Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Asphaltene Content", "Percent");
            propPIMStoHySYSdimMap.Add("Basic Nitrogen Content", "Percent");
            propPIMStoHySYSdimMap.Add("C to H Ratio", "Unitless");
            propPIMStoHySYSdimMap.Add("Cloud Point", "Temperature");
            propPIMStoHySYSdimMap.Add("Conradson Carbon Content", "Percent");
            propPIMStoHySYSdimMap.Add("Copper Content", "Percent");
            propPIMStoHySYSdimMap.Add("Flash Point", "Temperature");
            propPIMStoHySYSdimMap.Add("Freeze Point", "Temperature");
            propPIMStoHySYSdimMap.Add("MON (Clear)", "Unitless");
            propPIMStoHySYSdimMap.Add("MON (Leaded)", "Unitless");
            propPIMStoHySYSdimMap.Add("Assay - Naphthenes Vol Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Naphthenes Wt Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Nickel Content", "Percent");
            propPIMStoHySYSdimMap.Add("Nitrogen Content", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Olefins Vol Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Olefins Wt Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Paraffins Vol Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Assay - Paraffins Wt Pct", "Percent");
            propPIMStoHySYSdimMap.Add("Pour Point", "Temperature");
            propPIMStoHySYSdimMap.Add("Refractive Index", "Unitless");
            propPIMStoHySYSdimMap.Add("Reid Vapour Pressure", "Pressure");
            propPIMStoHySYSdimMap.Add("RON (Clear)", "Unitless");
            propPIMStoHySYSdimMap.Add("RON (Leaded)", "Unitless");
            propPIMStoHySYSdimMap.Add("Smoke Point", "Length");
            propPIMStoHySYSdimMap.Add("Sulfur Content", "Percent");
            propPIMStoHySYSdimMap.Add("Mercaptan Sulfur Content", "Percent");
            propPIMStoHySYSdimMap.Add("Sodium Content", "Percent");
            propPIMStoHySYSdimMap.Add("True Vapour Pressure", "Pressure");
            propPIMStoHySYSdimMap.Add("Vanadium Content", "Percent");
            propPIMStoHySYSdimMap.Add("Iron Content", "Percent");
            propPIMStoHySYSdimMap.Add("Luminometer Number", "Unitless");
            propPIMStoHySYSdimMap.Add("C5 Mass", "Percent");
            propPIMStoHySYSdimMap.Add("C5 Vol", "Percent");
            // Viscosity is the only entry in the "Kinematic Visc." dimension, and its unit is
            // "cSt".
            propPIMStoHySYSdimMap.Add("Viscosity", "Kinematic Visc.");
            propPIMStoHySYSdimMap.Add("Wax Content", "Percent");
            propPIMStoHySYSdimMap.Add("Watson K", "Unitless");
            propPIMStoHySYSdimMap.Add("Cetane Index", "Unitless");
            propPIMStoHySYSdimMap.Add("Cetane Number", "Unitless");
            

            // "Viscosity" is the only property parameter registered in this list.
            gcPropertyParameter.Add("Viscosity");
            //72 built-in pure component properties, the 12 defined in buildInComponent are also included
            //added PIMS CPLX properties.  C11+ GC sub-properties needed to support C12+ properties.

            propBuildInGCProperties.Add(new PIMSProperty { PropName = "MassComposition", Unit = "%", Dimension = "Percent",
                DefParam = "Pi C6 22DMB Wt Pct", UnitRefs = "%"});
            // Each PIMSProperty's DefParam is the first entry of the list stored under its
            // PropName. For example, "Pi C6 22DMB Vol Pct" heads VolumeCompParam, and "Pi C6 22DMB
            // Wt Pct" heads MassCompParam.
            propBuildInGCProperties.Add(new PIMSProperty { PropName = "VolumeComposition", Unit = "%", Dimension = "Percent",
                DefParam = "Pi C6 22DMB Vol Pct", UnitRefs = "%"});

            // Every entry ends in "Wt Pct", and the list keeps the order written here.
            List<string> MassCompParam = new List<string>
            {
                "Pi C6 22DMB Wt Pct", "Pi C6 23DMB Wt Pct", "Pi C6 2MP Wt Pct", "Pi C6 3MP Wt Pct",
                "Pi C7 22-mPentane Wt Pct", "Pi C7 24-mPentane Wt Pct", "Pi C7 223-mButane Wt Pct", "Pi C7 33-mPentane Wt Pct",
                "Pi C7 23-mPentane Wt Pct", "Pi C7 2-mHexane Wt Pct", "Pi C7 3-mHexane Wt Pct", "Pi C7 3-ePentane Wt Pct",
                "Pi C6 Wt Pct", "Pi C7 Wt Pct", "Pi C8 Wt Pct", "Pi C9 Wt Pct", "Pi C10 Wt Pct", "Pi C11 Wt Pct",
                "Pn C6 Hexane Wt Pct", "Pn C7 Heptane Wt Pct", "Pn C8 Octane Wt Pct", "Pn C9 Nonane Wt Pct", "Pn C10 Decane Wt Pct",
                "On C9 Wt Pct", "On C10 Wt Pct", "On C11 Wt Pct",
                "A C6 Benzene Wt Pct", "A C7 Toluene Wt Pct", "A C8 m-Xylene Wt Pct", "A C8 o-Xylene Wt Pct", "A C8 p-Xylene Wt Pct", "A C8 EthBenz Wt Pct",
                "N C6 cyc-C5 Wt Pct", "A C8 Wt Pct", "A C9 Wt Pct", "A C10 Wt Pct", "A C11 Wt Pct",
                "N C6 Wt Pct", "N C7 Wt Pct", "N C8 Wt Pct", "N C9 Wt Pct", "N C10 Wt Pct", "N C11 Wt Pct",
                "Oi C6 Wt Pct", "Oi C7 Wt Pct", "Oi C8 Wt Pct", "Oi C9 Wt Pct", "Oi C10 Wt Pct", "Oi C11 Wt Pct",
                "N C6 cyc-C6 Wt Pct", "N C7 cyc-C5 Wt Pct", "N C7 cyc-C6 Wt Pct", "N C8 cyc-C5 Wt Pct", "N C8 cyc-C6 Wt Pct",
                "N C9 cyc-C5 Wt Pct", "N C9 cyc-C6 Wt Pct", "N C10 cyc-C5 Wt Pct", "N C10 cyc-C6 Wt Pct", "N C11 cyc-C5 Wt Pct", "N C11 cyc-C6 Wt Pct",
                "Pn C12+ Wt Pct", "Pi C12+ Wt Pct", "On C12+ Wt Pct", "Oi C12+ Wt Pct", "N C12+ Wt Pct", "A C12+ Wt Pct",
                "A Wt Pct", "ON Wt Pct", "NP Wt Pct", "Oi Wt Pct", "On Wt Pct", "Pn Wt Pct"
            };
            // The key equals the first PIMSProperty's PropName, so a caller can go from a
            // propBuildInGCProperties entry to its sub-property list.
            pimsPureCompentPropertyMap.Add("MassComposition", MassCompParam);


            // Mirrors MassCompParam entry for entry, with "Vol Pct" in place of "Wt Pct". Index i
            // in one list therefore names the same item as index i in the other.
            List<string> VolumeCompParam = new List<string>
            {
                "Pi C6 22DMB Vol Pct", "Pi C6 23DMB Vol Pct", "Pi C6 2MP Vol Pct", "Pi C6 3MP Vol Pct",
                "Pi C7 22-mPentane Vol Pct", "Pi C7 24-mPentane Vol Pct", "Pi C7 223-mButane Vol Pct", "Pi C7 33-mPentane Vol Pct",
                "Pi C7 23-mPentane Vol Pct", "Pi C7 2-mHexane Vol Pct", "Pi C7 3-mHexane Vol Pct", "Pi C7 3-ePentane Vol Pct",
                "Pi C6 Vol Pct", "Pi C7 Vol Pct", "Pi C8 Vol Pct", "Pi C9 Vol Pct", "Pi C10 Vol Pct", "Pi C11 Vol Pct",
                "Pn C6 Hexane Vol Pct", "Pn C7 Heptane Vol Pct", "Pn C8 Octane Vol Pct", "Pn C9 Nonane Vol Pct", "Pn C10 Decane Vol Pct",
                "On C9 Vol Pct", "On C10 Vol Pct", "On C11 Vol Pct",
                "A C6 Benzene Vol Pct", "A C7 Toluene Vol Pct", "A C8 m-Xylene Vol Pct", "A C8 o-Xylene Vol Pct", "A C8 p-Xylene Vol Pct", "A C8 EthBenz Vol Pct",
                "N C6 cyc-C5 Vol Pct", "A C8 Vol Pct", "A C9 Vol Pct", "A C10 Vol Pct", "A C11 Vol Pct",
                "N C6 Vol Pct", "N C7 Vol Pct", "N C8 Vol Pct", "N C9 Vol Pct", "N C10 Vol Pct", "N C11 Vol Pct",
                "Oi C6 Vol Pct", "Oi C7 Vol Pct", "Oi C8 Vol Pct", "Oi C9 Vol Pct", "Oi C10 Vol Pct", "Oi C11 Vol Pct",
                "N C6 cyc-C6 Vol Pct", "N C7 cyc-C5 Vol Pct", "N C7 cyc-C6 Vol Pct", "N C8 cyc-C5 Vol Pct", "N C8 cyc-C6 Vol Pct",
                "N C9 cyc-C5 Vol Pct", "N C9 cyc-C6 Vol Pct", "N C10 cyc-C5 Vol Pct", "N C10 cyc-C6 Vol Pct", "N C11 cyc-C5 Vol Pct", "N C11 cyc-C6 Vol Pct",
                "Pn C12+ Vol Pct", "Pi C12+ Vol Pct", "On C12+ Vol Pct", "Oi C12+ Vol Pct", "N C12+ Vol Pct", "A C12+ Vol Pct",
                "A Vol Pct", "ON Vol Pct", "NP Vol Pct", "Oi Vol Pct", "On Vol Pct", "Pn Vol Pct"
            };
            // The last step of the constructor; after it, both composition names resolve to their
            // sub-property lists.
            pimsPureCompentPropertyMap.Add("VolumeComposition", VolumeCompParam);
        }



    }
}
