/*
 * Holds one assay as a list of cuts plus, for each property instance, a list of per-cut values
 * kept as text, together with CRD descriptions per cut code, and works against a RunTimeMapping
 * that supplies supported properties, a master cut list and HypoStart. Cuts arrive through
 * InsertCut or InsertCrdCut and values through InsertValue or InsertEmptyProperty, which create
 * property instances on first use from the built-in property map and settle their units. Later
 * steps rework the same collections in place: IFVT boiling points are adjusted or shown as FBP,
 * cuts are sorted by one property's values, mapping cuts and CRD data are merged in, and
 * composition is moved from hypo cuts to CRD cuts. Many methods use Mapping and UnityContainer
 * without null checks, so both must be set before those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using System.Globalization;
using BelneLia.TorroRex.Infrastructure;
using BelneLia.TorroRex.UI.Infrastructure;

namespace AFAMAssayConverter
{
    // model class for pims assay
    public class PIMSAssay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PIMSAssay"/> class.
        /// </summary>
        public PIMSAssay()
        {
        }

        /// <summary>
        /// Filled by Unity property injection when the assay is built through the container, or
        /// copied by Clone. InsertValue, InsertEmptyProperty, UpdateFBPValueByOrder,
        /// MergeCutFromMapping, KeepMaterialBalance and SetHypoStartPoint resolve the unit table or
        /// component list from it, so it must be set before they run.
        /// </summary>
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }
        /// <summary>
        /// Gets or sets the name of the assay.
        /// </summary>
        /// <value>
        /// The name of the assay.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Maps a cut code to a two-item list written by AddCrdDescription: index 0 is the
        /// description and index 1 the value text. MergeCutFromMapping reads index 0 as a new cut's
        /// CutDes, and KeepMaterialBalance reads index 1 as the component amount.
        /// </summary>
        private Dictionary<string, System.Collections.Generic.List<string>> _cRDDescription = new Dictionary<string, System.Collections.Generic.List<string>>();
        /// <summary>
        /// Gets or sets the CRD description.
        /// </summary>
        /// <value>
        /// The CRD description.
        /// </value>
        public Dictionary<string, System.Collections.Generic.List<string>> CRDDescription
        {
            get { return _cRDDescription; }
            set { _cRDDescription = value; }
        }

        /// <summary>
        /// Each key is a property instance and its value is the per-cut data. Lookups by property
        /// code scan the keys linearly and take the first match. When none matches, FirstOrDefault
        /// yields a default pair whose Key and Value are both null, and that is what the null
        /// checks across this class test.
        /// </summary>
        private Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>> _propinstances = new Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>>();
        /// <summary>
        /// Gets the property instances.
        /// </summary>
        /// <value>
        /// The property instances.
        /// </value>
        public Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>> PropertyInstances
        {
            // Read-only reference; the dictionary itself is changed in place by the methods of
            // this class.
            get { return _propinstances; }
        }

        /// <summary>
        /// Gets or sets the mapping.
        /// </summary>
        /// <value>
        /// The mapping.
        /// </value>
        public RunTimeMapping Mapping { get; set; }

        /// <summary>
        /// Cuts of this assay in display order. InsertCrdCutToCurrentAssay and ReorderCuts keep
        /// non-hypo cuts ahead of hypo cuts. The list may hold the same cut objects as Mapping.Cuts
        /// (FillAllCut, InsertCut) or new copies (MergeCutFromMapping).
        /// </summary>
        private List<PIMSCut> _cuts = new List<PIMSCut>();
        /// <summary>
        /// Gets the cuts.
        /// </summary>
        /// <value>
        /// The cuts.
        /// </value>
        public List<PIMSCut> Cuts
        {
            get { return _cuts; }
        }


        private List<PIMSProperty> _supportedProps = new List<PIMSProperty>();
        /// <summary>
        /// Gets the supported props.
        /// </summary>
        /// <value>
        /// The supported props.
        /// </value>
        public List<PIMSProperty> SupportedProps
        {
            get
            {
                // With a mapping this returns the mapping's own list, so changes to it show in the
                // mapping. Without one, a new empty list is returned on each read, and anything
                // added to it is lost.
                if (Mapping != null)
                {
                    return Mapping.SupportedProps;
                }
                return new List<PIMSProperty>();
            }
        }


        private List<PIMSPropertyInstance> _supportedPropinstances = new List<PIMSPropertyInstance>();
        /// <summary>
        /// Gets the supported propinstances.
        /// </summary>
        /// <value>
        /// The supported propinstances.
        /// </value>
        public List<PIMSPropertyInstance> SupportedPropinstances
        {
            get
            {
                // Same rule as SupportedProps: the mapping's list when a mapping exists, otherwise
                // a fresh empty list.
                if(Mapping != null)
                {
                    return Mapping.SupportedPropinstances;
                }
                return new List<PIMSPropertyInstance>();
            }
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <value>
        /// The components.
        /// </value>
        public List<string> Components
        {
            get
            {
                // Flattens every value list of the built-in component map into one new list.
                // Duplicates across lists are kept, and the result is rebuilt on each read.
                List<string> result = new List<string>();
                foreach(List<string> a in BuildInMap.dfltPIMStoHySYScompMap.Values)
                {
                    result.AddRange(a);
                }
                return result;
            }
        }

        //entrance of context change
        /// <summary>
        /// Inserts the prop.
        /// </summary>
        /// <param name="propcode">The propcode.</param>
        /// <param name="cutcode">The cutcode.</param>
        /// <param name="des">The desription.</param>
        /// <param name="proplist">The proplist.</param>
        public PIMSPropertyInstance InsertProp(string propcode, string cutcode, string des,List<PIMSProperty> proplist)
        {
            PIMSPropertyInstance pi = null;
            // Returns null when there is no mapping. Otherwise the mapping decides which instance
            // comes back; only the property code, description and property list are passed on to
            // it.
            if (Mapping != null)
            {
                pi = Mapping.InsertProp(propcode,des, proplist);
            }
            return pi;
        }

        /// <summary>
        /// Inserts the prop.
        /// </summary>
        /// <param name="propcode">The propcode.</param>
        /// <param name="des">The desription.</param>
        /// <param name="proplist">The proplist.</param>
        public void InsertProp(string propcode, string cutcode, string des, Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>> propins, List<PIMSProperty> proplist)
        {
            // Null or empty codes are ignored before the mapping is touched.
            if(string.IsNullOrEmpty(propcode))
            {
                return;
            }
            PIMSPropertyInstance pi = InsertProp(propcode, cutcode, des, proplist);
            if(pi != null)
            {
                // propins is the caller's dictionary, which need not be PropertyInstances. A key
                // with the same PropCode blocks the add, so each code appears at most once through
                // this path, and an existing key is kept rather than replaced by pi.
                var value = propins.FirstOrDefault((p) => { return string.Equals(p.Key.PropCode, propcode); });
                if(value.Key == null)
                {
                    propins.Add(pi, new List<PIMSPropCutData>());
                }
            }
        }

        public string RemovePropertyParameter(string propwithparam)
        {
            // Cuts off the '@' parameter part. The substring stops one character before the '@'
            // and is then trimmed, so for "Density @15C" the dropped character is the space and
            // the result is "Density". Text without '@' comes back unchanged.
            int index = propwithparam.IndexOf('@');
            if (index >= 0)
            {
                return propwithparam.Substring(0, index - 1).Trim();
            }
            return propwithparam;
        }

        public string GetPropertyParameter(string propwithparam)
        {
            // Returns the trimmed text after the first '@', for example "15C" for "Density @15C".
            // When there is no '@' it returns an empty string.
            int index = propwithparam.IndexOf('@');
            if(index >=0)
            {
               return propwithparam.Substring(index+1).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Inserts the cut.
        /// </summary>
        /// <param name="cutcode">The cutcode.</param>
        /// <param name="coddes">The coddes.</param>
        public void InsertCut(string cutcode,string coddes)
        {
            // The mapping is called with false as the third argument, where InsertCrdCut passes
            // true. The returned cut object is added to Cuts only if no cut with that code is
            // already there, so calling twice with one code leaves a single entry. Without a
            // mapping nothing is added.
            PIMSCut cut = null;
            if (Mapping != null)
            {
               cut = Mapping.InsertCut(cutcode, coddes,false);
            }
            if(cut != null)
            {
                var c = Cuts.FirstOrDefault((p) => { return string.Equals(p.CutCode, cutcode); });
                if(c == null)
                {
                    Cuts.Add(cut);
                }
            }
        }


        /// <summary>
        /// Inserts the CRD cut.
        /// </summary>
        /// <param name="cutcode">The cutcode.</param>
        /// <param name="coddes">The coddes.</param>
        public void InsertCrdCut(string cutcode, string coddes)
        {
            // Works like InsertCut but passes true to the mapping, and places the cut through
            // InsertCrdCutToCurrentAssay so that its position depends on IsHypo.
            PIMSCut cut = null;
            if (Mapping != null)
            {
                cut = Mapping.InsertCut(cutcode, coddes, true);
            }
            if (cut != null)
            {
                InsertCrdCutToCurrentAssay(cut);
            }
        }


        /// <summary>
        /// Inserts the CRD cut to current assay.
        /// </summary>
        /// <param name="cut">The cut.</param>
        private void InsertCrdCutToCurrentAssay(PIMSCut cut)
        {
            // Nothing happens when a cut with the same code already exists. A non-hypo cut goes
            // just before the first hypo cut, which keeps non-hypo cuts ahead: inserting non-hypo
            // C2 into [C1, H1, H2] gives [C1, C2, H1, H2]. A hypo cut, or any cut when there are
            // no hypo cuts, is appended.
            if (Cuts.FirstOrDefault((p) => { return string.Equals(p.CutCode, cut.CutCode); }) == null)
            {
                if (cut.IsHypo != true)
                {
                    int index = Cuts.FindIndex((c) => { return c.IsHypo; });
                    if (index >= 0)
                    {
                        Cuts.Insert(index, cut);
                    }
                    else
                    {
                        Cuts.Add(cut);
                    }
                }
                else
                {
                    Cuts.Add(cut);
                }
            }
        }


        /// <summary>
        /// Adds the CRD description.
        /// </summary>
        /// <param name="cutcode">The cut code.</param>
        /// <param name="coddes">The codes.</param>
        /// <param name="value">The value.</param>
        public void AddCrdDescription(string cutcode, string coddes, string value)
        {
            // Stores the pair as [description, value] and replaces any earlier pair for this cut
            // code. The mapping receives only the description, and it is used here without a null
            // check.
            if (this.CRDDescription.ContainsKey(cutcode))
            {
                this.CRDDescription[cutcode] = new System.Collections.Generic.List<string> { coddes, value };
            }
            else
            {
                this.CRDDescription.Add(cutcode, new System.Collections.Generic.List<string> { coddes, value });
            }
            this.Mapping.AddCrdDescription(cutcode, coddes);
        }

        /// <summary>
        /// Gets the CRD description.
        /// </summary>
        /// <param name="cutcode">The cutcode.</param>
        /// <returns></returns>
        public System.Collections.Generic.List<string> GetCrdDescription(string cutcode)
        {
            // Returns the stored list itself, so a caller's changes alter CRDDescription. An
            // unknown code gives a new empty list, which callers test by Count.
            if (this.CRDDescription.ContainsKey(cutcode))
            {
                return this.CRDDescription[cutcode];
            }
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Inserts the value.
        /// </summary>
        /// <param name="propcode">The propcode.</param>
        /// <param name="cutcode">The cutcode.</param>
        /// <param name="des">The desription.</param>
        /// <param name="value">The value.</param>
        public void InsertValue(string propcode, string cutcode, string des, string value)
        {
            // Finds the instance for this code in this assay, or creates it on first use from the
            // built-in property map.
            var t_propins = _propinstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propcode); });
            var propins = t_propins.Key;
            if (propins == null)
            {
                // A code that is not in the built-in map creates nothing, and the method then
                // returns at the null check below without storing the value.
                if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
                {                               
                    propins = new PIMSPropertyInstance(propcode);
                    // A map entry has the form "property name @parameter". The name part selects
                    // the supported property and the parameter part becomes Param. If the name is
                    // not supported, the call ends with no instance added.
                    string propname = RemovePropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]) ;
                    var pp = SupportedProps.FirstOrDefault((p) => { return (string.Equals(propname, p.PropName)); });
                    if (pp != null)
                    {
                        // Property is the object found in SupportedProps, so the DefParam, Unit
                        // and UnitRefs written below land on that shared object and are seen by
                        // every instance that refers to it.
                        propins.Property = pp;
                    }
                    else
                    {
                        return;
                    }

                    string paramstr = GetPropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    propins.Param = paramstr;
                    // The default parameter is set once, by the first instance that finds it
                    // empty.
                    if (string.IsNullOrEmpty(propins.Property.DefParam))
                    {
                        propins.Property.DefParam = paramstr;
                    }
                    // The instance is stored before the cut is checked, so an unknown cut code
                    // still leaves it in PropertyInstances with an empty list.
                    _propinstances.Add(propins, new List<PIMSPropCutData>());
                    
                }

            }
            else
            {
                // An existing instance keeps its Property, but its Param is refreshed from the map
                // on every call.
                if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
                {
                    string paramstr = GetPropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    propins.Param = paramstr;
                }
            }
            if (propins == null)
            {
                return;
            }
            var cut = Cuts.FirstOrDefault((p) => { return string.Equals(p.CutCode, cutcode); });
            if (cut == null)
            {
                return;
            }
            // The value is appended as given, without parsing and without looking for an earlier
            // entry for the same cut, so each call adds one entry.
            var propcutdata = new PIMSPropCutData();
            propcutdata.Cut = cut;
            propcutdata.Data = value;
            PropertyInstances[propins].Add(propcutdata);
            // Only values for hypo cuts set the unit; values for other cuts leave Unit untouched.
            if (cut.IsHypo == true)
            {
                // The unit is the last space-separated word of the description, with one pair of
                // enclosing parentheses stripped: "Density (kg/m3)" gives "kg/m3".
                string[] str = des.Split(' ');
                if (str.Count() > 0)
                {
                    string unit = str[str.Length - 1];
                    if (unit.StartsWith("(") && unit.EndsWith(")"))
                    {
                        unit = unit.Substring(1, unit.Length - 2);
                    }
                    // The property's dimension is looked up in the unit table resolved from the
                    // container. When the dimension is unknown, no unit is set.
                    var dimension = UnityContainer.Resolve<IAfamUnitTable>().FindDimension(propins.Property.Dimension);

                    //check this unit is right
                    if (dimension != null)
                    {                       
                        if (dimension.FindValue(unit) != null)
                        {
                            propins.Unit = unit;
                            propins.Property.Unit = unit;
                        }
                        else
                        {
                            // When the word is not a unit of this dimension, GuessUnit picks one
                            // from the whole description and the data value.
                            GuessUnit guess = new GuessUnit();
                            string correctunit  = guess.GuessUnitForDimension(dimension, des, propcutdata.Data);
                            propins.Unit = correctunit;
                            propins.Property.Unit = correctunit;
                            propins.Property.UnitRefs = string.Empty;
                        }
                        
                        // UnitRefs comes from the built-in unit map when the property name is
                        // listed there, and otherwise from the unit just chosen. This overrides
                        // the empty string set in the guess branch.
                        if (BuildInMap.propPIMStoHySYSunitMap.ContainsKey(propins.Property.PropName))
                        {
                            propins.Property.UnitRefs = BuildInMap.propPIMStoHySYSunitMap[propins.Property.PropName];
                        }
                        else
                        {
                            propins.Property.UnitRefs = propins.Unit;
                        }
                    }
                }
                else
                {
                    propins.Unit = string.Empty;
                    propins.Property.Unit = string.Empty;
                    propins.Property.UnitRefs = string.Empty;
                }
            }
        }

		/// <summary>
		/// Inserts the empty property.
		/// </summary>
		/// <param name="propcode">The propcode.</param>
		/// <param name="des">The des.</param>
        public void InsertEmptyProperty(string propcode, string des)
        {
            // Same lookup and creation as in InsertValue, so the instance is shared with any data
            // added later under the same code.
            var t_propins = _propinstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propcode); });
            var propins = t_propins.Key;
            if (propins == null)
            {
                if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
                {
                    propins = new PIMSPropertyInstance(propcode);
                    string propname = RemovePropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    var pp = SupportedProps.FirstOrDefault((p) => { return (string.Equals(propname, p.PropName)); });
                    if (pp != null)
                    {
                        propins.Property = pp;
                    }
                    else
                    {
                        return;
                    }

                    string paramstr = GetPropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    propins.Param = paramstr;
                    if (string.IsNullOrEmpty(propins.Property.DefParam))
                    {
                        propins.Property.DefParam = paramstr;
                    }
                    _propinstances.Add(propins, new List<PIMSPropCutData>());

                }
            }
            else
            {
                if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
                {
                    string paramstr = GetPropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    propins.Param = paramstr;
                }
            }
            if(propins != null)
            {
                // Adds one entry with null data for every cut currently in Cuts, in Cuts order.
                // Entries are appended without checking, so calling this twice for one code
                // doubles them.
                foreach(PIMSCut cut in Cuts)
                {
                    var propcutdata = new PIMSPropCutData();
                    propcutdata.Data = null;
                    propcutdata.Cut = cut;
                    PropertyInstances[propins].Add(propcutdata);
                }
                // Unlike InsertValue, the unit is resolved here regardless of cut type, using the
                // same last-word rule. GuessUnit gets an empty data string because there is no
                // value yet.
                string[] str = des.Split(' ');
                if (str.Count() <= 0)
                {
                    propins.Unit = string.Empty;
                    propins.Property.Unit = string.Empty;
                    propins.Property.UnitRefs = string.Empty;
                }
                else
                {
                    string unit = str[str.Length - 1];
                    if (unit.StartsWith("(") && unit.EndsWith(")"))
                    {
                        unit = unit.Substring(1, unit.Length - 2);
                    }
                    var dimension = UnityContainer.Resolve<IAfamUnitTable>().FindDimension(propins.Property.Dimension);

                    //check this unit is right
                    if (dimension != null)
                    {
                        if (dimension.FindValue(unit) != null)
                        {
                            propins.Unit = unit;
                            propins.Property.Unit = unit;
                        }
                        else
                        {
                            GuessUnit guess = new GuessUnit();
                            string correctunit = guess.GuessUnitForDimension(dimension, des, string.Empty);
                            propins.Unit = correctunit;
                            propins.Property.Unit = correctunit;
                            propins.Property.UnitRefs = string.Empty;
                        }
                        if (BuildInMap.propPIMStoHySYSunitMap.ContainsKey(propins.Property.PropName))
                        {
                            propins.Property.UnitRefs = BuildInMap.propPIMStoHySYSunitMap[propins.Property.PropName];
                        }
                        else
                        {
                            propins.Property.UnitRefs = propins.Unit;
                        }
                    }
                }
                // Registers the property with the mapping once it is set up here. Mapping is used
                // without a null check, so this path needs a mapping.
                Mapping.InsertProp(propcode, des, SupportedProps);
            }
        }

		/// <summary>
		/// Orders the by property data.
		/// </summary>
		/// <param name="propcode">The propcode.</param>
		/// <param name="isAscending">if set to <c>true</c> [is ascending].</param>
        public void OrderByPropertyData(string propcode, bool isAscending)
        {
            // Takes the data list of the first instance with this code. An unknown code returns
            // without changes.
            var propins = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propcode); }).Value;
            if(propins == null)
            {
                return;
            }
            // Values that do not parse with the current culture become NaN, and double.CompareTo
            // ranks NaN below every number. Non-numeric entries therefore come first when
            // ascending and last when descending; an IFVT entry stored as the text "FBP" counts as
            // non-numeric.
            Comparison<PIMSPropCutData> comparer = (x, y) => { double a; if (!double.TryParse(x.Data, out a)) { a = Double.NaN; } double b; if (!double.TryParse(y.Data, out b)) { b = Double.NaN; } return a.CompareTo(b); };
            if (isAscending)
            {
                propins.Sort(comparer);
            }
            else
            {
                // Descending order negates the same comparison rather than reversing the sorted
                // list. List.Sort is not stable, so entries that compare equal may change their
                // relative order.
                Comparison<PIMSPropCutData> descending = (x, y) => { return -comparer(x, y); };
                propins.Sort(descending);
            }
            // Cuts is reordered first. The second call reorders Mapping.Cuts and looks each cut up
            // by code in the already reordered Cuts. ExcludeOverlapCut runs after both, so its
            // duplicate check sees the new order.
            ReorderCuts(propins, Cuts);
            ReorderCuts(propins, Mapping.Cuts);
            ExcludeOverlapCut(Mapping.Cuts);
            //update property instances
            var pis = PropertyInstances.Keys.ToList();
            // Each property's data list is rebuilt in the new cut order, matching by CutCode.
            // Entries that match no cut keep their place at the front, and the matched entries are
            // appended after them.
            foreach(var pi in pis)
            {
                var reorderedpcd = new List<PIMSPropCutData>();
                foreach(var c in Cuts)
                {
                    var pcd = PropertyInstances[pi].FirstOrDefault((codata) => { return string.Equals(c.CutCode, codata.Cut.CutCode); });
                    if(pcd != null)
                    {
                        PropertyInstances[pi].Remove(pcd);
                        reorderedpcd.Add(pcd);
                    }
                }
                PropertyInstances[pi].AddRange(reorderedpcd);
            }
        }

        /// <summary>
        /// Excludes the overlap cut.
        /// </summary>
        /// <param name="targetcuts">The targetcuts.</param>
        public void ExcludeOverlapCut(List<PIMSCut> targetcuts )
        {
            // Works only on the IFVT property; without it nothing changes. Walking Cuts in order,
            // a cut whose IFVT value equals the previous cut's value is marked not included, on
            // the objects in Cuts: values 350, 400, 400 exclude the third cut.
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if(temp.Value == null)
            {
                return;
            }
            string fvt = string.Empty;
            foreach(var cut in Cuts)
            {
                foreach(var data in temp.Value)
                {
                    // fvt holds the IFVT text of the last cut visited and is compared as a string,
                    // so "400" and "400.0" count as different values.
                    if(string.Equals(cut.CutCode , data.Cut.CutCode))
                    {
                        if(string.Equals(data.Data,fvt))
                        {
                            cut.IsIncluded = false;
                            fvt = data.Data;
                            break;
                        }
                        fvt = data.Data;
                    }
                }
            }
        }
        /// <summary>
        /// Reorders the cuts.
        /// </summary>
        /// <param name="datas">The datas.</param>
        /// <param name="targetcuts">The targetcuts.</param>
        private void ReorderCuts(List<PIMSPropCutData> datas,List<PIMSCut> targetcuts)
        {
            // First collects this assay's cuts in the sorted data order and removes each of them
            // from targetcuts by code.
            List<PIMSCut> reorderedcuts = new List<PIMSCut>();
            foreach(var cutdata in datas)
            {
                var c = Cuts.Find((p) => { return string.Equals(p.CutCode, cutdata.Cut.CutCode); });
                if(c != null)
                {
                    reorderedcuts.Add(c);
                    targetcuts.RemoveAll((p) => { return string.Equals(p.CutCode, cutdata.Cut.CutCode); });
                }
            }
            // The sorted cuts are split by IsHypo: hypoFirstTempCuts receives the non-hypo ones
            // and crdTempCuts the hypo ones.
            List<PIMSCut> hypoFirstTempCuts = new List<PIMSCut>();
            List<PIMSCut> crdTempCuts = new List<PIMSCut>();
            foreach (PIMSCut item in reorderedcuts)
            {
                if (item.IsHypo == false)
                {
                    hypoFirstTempCuts.Add(item);
                }
                else
                {
                    crdTempCuts.Add(item);
                }
            }
            // The untouched non-hypo cuts are lifted out too, so the final order is sorted
            // non-hypo, then other non-hypo, then sorted hypo, then other hypo. For target [A, B,
            // H1, H2] with data order B, H2, the result is [B, A, H2, H1].
            List<PIMSCut> remainTempCuts = targetcuts.FindAll((p) => { return p.IsHypo == false; });
            foreach (PIMSCut item in remainTempCuts)
            {
                targetcuts.Remove(item);
            }

            targetcuts.InsertRange(0, hypoFirstTempCuts);
            targetcuts.InsertRange(hypoFirstTempCuts.Count(), remainTempCuts);
            targetcuts.InsertRange(hypoFirstTempCuts.Count() + remainTempCuts.Count(), crdTempCuts);
        }

        /// <summary>
        /// Gets the FVT data.
        /// </summary>
        /// <returns></returns>
        public List<PIMSPropCutData> GetFvtData()
        {
            // Returns the live IFVT data list, so a caller's edits change this assay. Without
            // IFVT, a new empty list is returned.
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if (temp.Value == null)
            {
                return new List<PIMSPropCutData>();
            }
            else
            {
                return temp.Value;
            }
        }

        /// <summary>
        /// Removes the pure component from property instance.
        /// </summary>
        /// <param name="code">The code.</param>
        public void RemovePureComponentFromPropertyInstance(string code)
        {
        }

        /// <summary>
        /// Gets the available pure component tag.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAvailablePureComponentTag()
        {
            // Delegates to the mapping with no null check, unlike GetPropertyInstanceByCode.
            return Mapping.GetAvailablePureComponentTag();
        }

        /// <summary>
        /// Gets the FVT by cut.
        /// </summary>
        /// <param name="cut">The cut.</param>
        /// <returns></returns>
        public string GetFvtByCut(PIMSCut cut)
        {
            // Gives the IFVT text for a cut matched by code. A null cut, a missing IFVT property
            // or a missing entry gives an empty string. A number within TOL of FBP is shown as
            // "FBP", so a value written by SetFBPValue reads back as that text.
            if(cut == null)
            {
                return string.Empty;
            }
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if(temp.Key == null)
            {
                return string.Empty;
            }
            else
            {
                var data = temp.Value.FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
                if(data == null)
                {
                    return string.Empty;
                }
                else
                {
                    double val;
                    if(double.TryParse(data.Data,out val))
                    {
                        if(Math.Abs(val -AFAMPreDefineValue.FBP) < AFAMPreDefineValue.TOL)
                        {
                            return "FBP";
                        }
                    }
                    return data.Data;
                }
            }
        }

        /// <summary>
        /// Inserts the FVT valule by cut.
        /// </summary>
        /// <param name="cut">The cut.</param>
        /// <param name="data">The data.</param>
        public void InsertFvtValuleByCut(PIMSCut cut, string data)
        {
            // Updates the IFVT entry for the cut's code, or appends a new one; without an IFVT
            // property it does nothing. Unlike SetPropertyDataByCut, the text is stored as given,
            // with no FBP conversion.
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if (temp.Key == null)
            {
                return;
            }
            var d = temp.Value.FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
            if (d == null)
            {
                temp.Value.Add(new PIMSPropCutData() { Cut = cut, Data = data });
            }
            else
            {
                d.Data = data;
            }
        }

        /// <param name="cut">The cut.</param>
        public void RemoveFvtValuleByCut(PIMSCut cut)
        {
            // Removes only the first IFVT entry with this cut code.
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if (temp.Key == null)
            {
                return;
            }
            var data = temp.Value.FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
            if (data != null)
            {
                temp.Value.Remove(data);
            }
        }


        /// <summary>
        /// Sets the FBP value.
        /// </summary>
        public void SetFBPValue()
        {
            // Each IFVT value that parses to more than 8000 is replaced by the FBP constant,
            // written with the invariant culture. Text values such as "FBP" do not parse and are
            // left alone.
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, "IFVT"); });
            if(temp.Value == null)
            {
                return;
            }
            foreach(var data in temp.Value)
            {
                double val;
                if (double.TryParse(data.Data, out val))
                {
                    if (val > 8000d)
                    {
                        data.Data = AFAMPreDefineValue.FBP.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the FBP value by order.
        /// </summary>
        public void UpdateFBPValueByOrder()
        {
            // Adjusts the highest IFVT value so that it stays within fixed distances of the second
            // highest. All thresholds are converted from SI into the instance's unit first.
            var temp = PropertyInstances.FirstOrDefault((p) => { return string.Equals(p.Key.PropCode, "IFVT"); });
            var proins = temp.Key;
            if (proins == null)
            {
                return;
            }
            // IFVT must have a unit; an empty unit ends the call before any value is read.
            var dimension = UnityContainer.Resolve<IAfamUnitTable>().FindDimension(proins.Property.Dimension);
           
            string unit = proins.Unit;
            if (string.IsNullOrEmpty(unit))
            {
                return;
            }
            var unitvalue = dimension.FindValue(unit);
            // Tracks the two largest numeric values and their entries in one pass. -280 is the
            // starting floor, so values at or below it are never picked, and non-numeric entries
            // are skipped.
            double[] maxs = { -280d, -280d };
            PIMSPropCutData[] pcd = { null, null };
            foreach (var data in PropertyInstances[proins])
            {
                double val;
                if (double.TryParse(data.Data, out val))
                {
                    if (val > maxs[0])
                    {
                        maxs[1] = maxs[0];
                        maxs[0] = val;
                        pcd[1] = pcd[0];
                        pcd[0] = data;
                    }
                    else if (val > maxs[1])
                    {
                        maxs[1] = val;
                        pcd[1] = data;
                    }
                }
            }
            // Only the top entry can change. With the SI unit: second 800 and top 950 set the top
            // to 900; second 900 and top 1250 set it to 1200; a second of 1160 sets it to 1260
            // whatever the top is. All other cases leave it as it is.
            double deltaSIRank1Rank2 = unitvalue.ConvertSIToThis(100d) - unitvalue.ConvertSIToThis(0d);
            double hypoStartSI = unitvalue.ConvertSIToThis(850d);
            double hypoStartSIplusBpLimit = unitvalue.ConvertSIToThis(900d);
            double hypoEndSI = unitvalue.ConvertSIToThis(1150d);
            double hypoEndSIPlusBpLimit = unitvalue.ConvertSIToThis(1200d);
            
            if (maxs[1] < hypoStartSI && maxs[0] > hypoStartSIplusBpLimit)
            {
                pcd[0].Data = hypoStartSIplusBpLimit.ToString(CultureInfo.InvariantCulture);
            }
            else if (maxs[1] >= hypoStartSI && maxs[1] < hypoEndSI && maxs[0] > hypoEndSIPlusBpLimit)
            {
                pcd[0].Data = hypoEndSIPlusBpLimit.ToString(CultureInfo.InvariantCulture);
            }
            else if (maxs[1] >= hypoEndSI)
            {            
                // The 100 K delta is converted as a difference, so units with an offset add
                // 100 C or 180 F.
                pcd[0].Data = (maxs[1] + deltaSIRank1Rank2).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the property instance by code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        public PIMSPropertyInstance GetPropertyInstanceByCode(string code)
        {
            // Reads from the mapping, not from PropertyInstances, so an instance can be found here
            // even when this assay holds no data for it. Without a mapping the result is null.
            if(Mapping != null)
            {
                return Mapping.GetPropertyInstanceByCode(code);
            }
            return null;
        }

        /// <summary>
        /// Gets the property instance by name.
        /// </summary>
        /// <param name="propname">The propname.</param>
        /// <returns></returns>
        public PIMSPropertyInstance GetPropertyInstanceByName(string propname)
        {
            // The name lookup is done by the mapping; with no mapping the result is null.
            if (Mapping != null)
            {
                return Mapping.GetPropertyInstanceByName(propname);
            }
            return null;
        }

        /// <summary>
        /// Gets all supported property name list.
        /// </summary>
        public System.Collections.Generic.List<string> GetAllSupportedPropertyNameList()
        {
            // Delegates to the mapping with no null check.
            return Mapping.GetAllSupportedPropertyNameList();
        }

        /// <summary>
        /// Clones the specified assay.
        /// </summary>
        /// <param name="assay">The assay.</param>
        public void Clone(PIMSAssay assay)
        {
            // Mapping, the container and the cut objects are shared with the source. The
            // property-instance keys, the lists and the cut-data objects are new, so a conversion
            // of the copy leaves the source's values as they are.
            Name = assay.Name;
            Mapping = assay.Mapping;
            UnityContainer = assay.UnityContainer;
            Cuts.Clear();
            Cuts.AddRange(assay.Cuts);
            foreach (var kvp in assay.PropertyInstances)
            {
                PIMSPropertyInstance pi = new PIMSPropertyInstance(kvp.Key.PropCode);
                pi.Clone(kvp.Key);
                PropertyInstances.Add(pi, kvp.Value.Select(d => { var copy = new PIMSPropCutData(); copy.Clone(d); return copy; }).ToList());
            }
            foreach(var kvp in assay.CRDDescription)
            {
                // The description lists are added as the same list objects, so they are shared
                // with the source. Cuts is cleared first but PropertyInstances and CRDDescription
                // are not, so entries already here are kept, and a CRD key that already exists
                // makes Dictionary.Add throw.
                CRDDescription.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Gets the data by prop code.
        /// </summary>
        /// <param name="propcode">The propcode.</param>
        public List<PIMSPropCutData> GetDataByPropCode(string propcode)
        {
           // Returns the live data list for the code, or null when no instance has it, since the
           // default pair's Value is null.
           return PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propcode); }).Value;
        }

		/// <summary>
		/// Merges the cut data.
		/// </summary>
		/// <param name="pi">The pi.</param>
		/// <param name="pcd">The PCD.</param>
        public void MergeCutData(PIMSPropertyInstance pi, List<PIMSPropCutData> pcd)
        {
            // The key test uses the dictionary's key equality on the instance object, not the
            // PropCode scan used elsewhere. Existing entries are kept: only data for cut codes not
            // yet present is added, and the added entries are the same objects as in pcd.
            if(PropertyInstances.ContainsKey(pi))
            {
                foreach(var data in pcd)
                {
                    if(PropertyInstances[pi].FirstOrDefault((d) => { return string.Equals(d.Cut.CutCode, data.Cut.CutCode); }) == null)
                    {
                        PropertyInstances[pi].Add(data);
                    }
                }
            }
            else
            {
                // A new instance gets its own list, holding the same data objects as pcd.
                PropertyInstances.Add(pi, new List<PIMSPropCutData>(pcd));
            }
        }

        /// <summary>
        /// Fills all cut.
        /// </summary>
        public void FillAllCut()
        {
            // Replaces Cuts with the mapping's cuts, as the same objects in the mapping's order.
            // Without a mapping, Cuts is left unchanged.
            if (Mapping != null)
            {
                Cuts.Clear();
                Cuts.AddRange(Mapping.Cuts);
            }
        }

        public void MergeCutFromMapping()
        {
            // Brings this assay's cuts in line with the mapping's included flags and fills data
            // for CRD cuts. Mapping must be set.
            foreach (var cut in Mapping.Cuts)
            {
                // Hypo cuts fall into four cases by presence in Cuts and IsIncluded. Absent and
                // excluded is skipped; present and excluded is removed; absent and included is
                // added from its CRD description; present and included has its data refreshed.
                if (cut.IsHypo == true)
                {
                    if (Cuts.Find((c)=>{return string.Equals(c.CutCode, cut.CutCode);}) == null && cut.IsIncluded == false)
                    {
                        continue;
                    }
                    //if data does not include this cut, exclude this cut
                    var cutInMappingNotExistInCuts = Cuts.Find((c) => { return c.CutCode == cut.CutCode; });
                    // Removal drops only the cut from Cuts; its data entries stay in
                    // PropertyInstances.
                    if (cutInMappingNotExistInCuts != null && cut.IsIncluded == false)
                    {
                        Cuts.Remove(cutInMappingNotExistInCuts);
                    }
                    else
                    {
                        PIMSCut toadd = null;
                        if (cutInMappingNotExistInCuts == null && cut.IsIncluded == true)
                        {
                            //if this cut is not include in Cuts, add this cut from mapping
                            toadd = new PIMSCut();
                            toadd.CutCode = cut.CutCode;
                            // A new cut is created only when a CRD description exists for the
                            // code; without one, the included cut is not added. The copy takes
                            // CutDes from description index 0 and otherwise mirrors the mapping
                            // cut.
                            if (CRDDescription.ContainsKey(cut.CutCode))
                            {
                                toadd.CutDes = CRDDescription[cut.CutCode][0];
                                toadd.CutName = cut.CutName;
                                toadd.IsHypo = cut.IsHypo;
                                toadd.IsIncluded = cut.IsIncluded;

                                InsertCrdCutToCurrentAssay(toadd);
                                //copy data to cut
                                foreach (var kvp in Mapping.PropertyInstances)
                                {
                                    var data = kvp.Value.Find((p) => { return p.Cut.CutCode == cut.CutCode; });
                                    if (data != null)
                                    {
                                        //search for property instance in currnet assay first
                                        var propertyinstance = PropertyInstances.Keys.FirstOrDefault((p) => { return p.PropCode == kvp.Key.PropCode; });
                                        //if exist
                                        if (propertyinstance != null)
                                        {
                                            var existdata = PropertyInstances[propertyinstance].FirstOrDefault((d) => { return d.Cut.CutCode == cut.CutCode; });
                                            if (existdata == null)
                                            {
                                                PropertyInstances[propertyinstance].Add(new PIMSPropCutData() { Cut = toadd, Data = data.Data });
                                            }
                                            else
                                            {
                                                existdata.Data = data.Data;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (cutInMappingNotExistInCuts != null && cut.IsIncluded == true)
                        {
                            // Here new entries refer to the mapping's cut object, while existing
                            // entries just take the mapping's value.
                            foreach (var kvp in Mapping.PropertyInstances)
                            {
                                var data = kvp.Value.Find((p) => { return p.Cut.CutCode == cut.CutCode; });
                                if (data != null)
                                {
                                    //search for property instance in currnet assay first
                                    var propertyinstance = PropertyInstances.Keys.FirstOrDefault((p) => { return p.PropCode == kvp.Key.PropCode; });
                                    //if exist
                                    if (propertyinstance != null)
                                    {
                                        var existdata = PropertyInstances[propertyinstance].FirstOrDefault((d) => { return d.Cut.CutCode == cut.CutCode; });
                                        if (existdata == null)
                                        {
                                            PropertyInstances[propertyinstance].Add(new PIMSPropCutData() { Cut = cut, Data = data.Data });
                                        }
                                        else
                                        {
                                            existdata.Data = data.Data;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-hypo cuts are only added or filled here; an excluded non-hypo cut is
                    // left in place.
                    if (cut.IsIncluded == true)
                    {
                        if (Cuts.Find((c) => { return string.Equals(c.CutCode, cut.CutCode); }) == null)
                        {
                            if (CRDDescription.ContainsKey(cut.CutCode))
                            {
                                var toadd = new PIMSCut();
                                toadd.CutCode = cut.CutCode;
                                toadd.CutDes = CRDDescription[cut.CutCode][0];
                                toadd.CutName = cut.CutName;
                                toadd.IsHypo = cut.IsHypo;
                                toadd.IsIncluded = cut.IsIncluded;
                                InsertCrdCutToCurrentAssay(toadd);
                            }
                        }
                        // For a CRD cut, the boiling point and standard liquid density come from
                        // the component found by the cut's name, not from the mapping's data.
                        if (this.CRDDescription.ContainsKey(cut.CutCode))
                        {
                            var unittable = UnityContainer.Resolve<IAfamUnitTable>();
                            var crdComponent = UnityContainer.Resolve<IAfamComponentList>().FindComponent(cut.CutName);
                            var fvt = GetPropertyInstanceByCode("IFVT");
                            // The IFVT unit is taken from the mapping's instance and used to
                            // express the boiling point. The text uses the current culture's
                            // number format.
                            IAfamUnitValue unitValue = unittable.FindDimension("Temperature").FindValue(fvt.Unit);
                            if (crdComponent.BoilingPoint.VType != AfamValueType.AfamValueTypeNotSet)
                            {
                                // Passes the mapping's cut object. InsertFvtValuleByCut matches by
                                // cut code, so it updates the entry of this assay's cut with the
                                // same code.
                                InsertFvtValuleByCut(cut, crdComponent.BoilingPoint.GetValueInUnits(unitValue).ToString());
                            }
                            var soildenty = crdComponent.GetPropertyByName("StdLiquidDensity");
                            if (soildenty != null && soildenty.VType != AfamValueType.AfamValueTypeNotSet)
                            {
                                double sg = 0;
                                PIMSPropertyInstance densityPropInstance = null;
                                // Uses the first instance whose property is named "Standard Liquid
                                // Density" and converts the density into that instance's unit.
                                // Without such an instance, no density is written.
                                foreach (var pk in this.PropertyInstances.Keys)
                                {
                                    if (string.Equals(pk.Property.PropName, "Standard Liquid Density"))
                                    {
                                        unitValue = unittable.FindDimension("Standard Density").FindValue(pk.Unit);
                                        sg = soildenty.GetValueInUnits(unitValue);
                                        densityPropInstance = pk;
                                        break;
                                    }
                                }
                                if (densityPropInstance != null)
                                {
                                    // Updates or adds the density for the cut by code; a new entry
                                    // refers to the mapping's cut.
                                    var propcutdata = PropertyInstances[densityPropInstance].FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
                                    if (propcutdata == null)
                                    {
                                        PropertyInstances[densityPropInstance].Add(new PIMSPropCutData() { Cut = cut, Data = sg.ToString() });
                                    }
                                    else
                                    {
                                        propcutdata.Data = sg.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the material balance.
        /// </summary>
        public void KeepMaterialBalance()
        {
            // Moves part of a hypo cut's composition to a CRD (non-hypo) cut whose boiling point
            // lies above the mapping's HypoStart, so the two new amounts add up to the hypo cut's
            // earlier value.
            List<PIMSCut> hypocuts = new List<PIMSCut>();
            List<PIMSCut> crdcuts = new List<PIMSCut>();
            foreach(var cut in Cuts)
            {
                if(cut.IsHypo == true)
                {
                    hypocuts.Add(cut);
                }
                else
                {
                    crdcuts.Add(cut);
                }
            }
            // The IFVT instance comes from the mapping, and its unit converts each boiling point
            // to SI for comparison with HypoStart, so IFVT must exist there.
            var fvt = GetPropertyInstanceByCode("IFVT");
            var compositionMass = GetPropertyInstanceByName("Composition(Mass)");
            var compositionVol = GetPropertyInstanceByName("Composition(Volume)");
            var test = UnityContainer.Resolve<IAfamComponentList>();
            var unittable = UnityContainer.Resolve<IAfamUnitTable>();
            var unit = unittable.FindDimension(fvt.Property.Dimension).FindValue(fvt.Unit );
            foreach(var cut in crdcuts)
            {
                double val;
                // Cuts whose IFVT is missing, non-numeric or shown as "FBP" do not parse and are
                // skipped.
                if (double.TryParse(GetFvtByCut(cut), out val))
                {
                    double valSI = unit.ConvertToSI(val);
                    //in property section
                    if (valSI > Mapping.HypoStart)
                    {
                        PIMSCut TheHypoCut = null;
                        // Walks hypo cuts in Cuts order, keeping the last one with a numeric IFVT,
                        // until one is at or above the component's boiling point. With hypo values
                        // 400, 450 and 500 K and a component at 470 K, the 500 K cut is chosen; if
                        // none reaches it, the last numeric one is used.
                        foreach (var hcut in hypocuts)
                        {
                            double hval;
                            if (double.TryParse(GetFvtByCut(hcut), out hval))
                            {
                                TheHypoCut = hcut;
                                double hvalSI = unit.ConvertToSI(hval);
                                if (valSI <= hvalSI)
                                {
                                    break;                                  
                                }
                            }
                        }
                        //found the hypo cut to be adjust
                        if (TheHypoCut != null)
                        {
                            // Mass composition is preferred. Volume is tried when no mass instance
                            // exists or the hypo cut has no mass value.
                            string compositionpropname = "Composition(Mass)";
                            string compositionstr = string.Empty;
                            var compositiontoadj = GetPropertyInstanceByName(compositionpropname);
                            if (compositiontoadj != null)
                            {
                                compositionstr = GetPropertyDataByCut(compositiontoadj.PropCode, TheHypoCut);
                            }
                            else
                            {
                                compositionpropname = "Composition(Volume)";
                                compositiontoadj = GetPropertyInstanceByName(compositionpropname);
                                if (compositiontoadj != null)
                                {
                                    compositionstr = GetPropertyDataByCut(compositiontoadj.PropCode, TheHypoCut);
                                }
                            }
                            if (string.IsNullOrEmpty(compositionstr))
                            {
                                compositionpropname = "Composition(Volume)";
                                compositiontoadj = GetPropertyInstanceByName(compositionpropname);
                                if (compositiontoadj != null)
                                {
                                    compositionstr = GetPropertyDataByCut(compositiontoadj.PropCode, TheHypoCut);
                                }
                            }
                            // Adjusts only when the hypo value exists and the CRD cut has no value
                            // of its own for this composition.
                            if (!string.IsNullOrEmpty(compositionstr) && IsNeedKeepBalance(compositionpropname, cut))
                            {
                                double composition;
                                if (double.TryParse(compositionstr, out composition))
                                {
                                    List<string> crddescript = GetCrdDescription(cut.CutCode);
                                    if (crddescript.Count >= 2)
                                    {
                                        if (!string.IsNullOrEmpty(crddescript[1]))
                                        {
                                            string propertyunit = compositiontoadj.Property.UnitRefs;
                                            var op = unittable.FindDimension(compositiontoadj.Property.Dimension);
                                            GuessUnit guess = new GuessUnit();
                                            // The amount in description index 1 is in a unit
                                            // guessed from the description text. It is converted
                                            // through SI into the property's UnitRefs unit before
                                            // the subtraction.
                                            string unitname = guess.GuessUnitForDimension(op, crddescript[0], crddescript[1]);
                                            double com;
                                            if (double.TryParse(crddescript[1], out com))
                                            {
                                                double valueSI = op.FindValue(unitname).ConvertToSI(com);
                                                com = op.FindValue(propertyunit).ConvertSIToThis(valueSI);
                                                // Example: a hypo composition of 12.5 and a
                                                // converted component amount of 2 leave 10.5 in the
                                                // hypo cut and 2 in the CRD cut. Both results are
                                                // written with the current culture's format.
                                                double newCompositionMassIntTheHypoCut = composition - com;
                                                SetPropertyDataByCut(compositiontoadj.PropCode, TheHypoCut, newCompositionMassIntTheHypoCut.ToString());
                                                SetPropertyDataByCut(compositiontoadj.PropCode, cut, com.ToString());
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Determines whether should keep balance.
        /// </summary>
        /// <param name="compositionpropname">The compositionpropname.</param>
        /// <param name="cut">The cut.</param>
        /// <returns></returns>
        public bool IsNeedKeepBalance(string compositionpropname, PIMSCut cut)
        {
            // Returns true only when the cut has no value for this property. Any text, even text
            // that is not a number, counts as present. The data is read under the code of the
            // property that has this name.
            PIMSPropertyInstance composition = GetPropertyInstanceByName(compositionpropname);
            string str = composition != null ? GetPropertyDataByCut(composition.PropCode, cut) : string.Empty;
            double val;
            if (string.IsNullOrEmpty(str) && !double.TryParse(str, out val))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the property data by cut.
        /// </summary>
        /// <param name="propertycode">The property code.</param>
        /// <param name="cut">The cut.</param>
        /// <returns></returns>
        public string GetPropertyDataByCut(string propertycode, PIMSCut cut)
        {
            // Same lookup as GetFvtByCut but for any property code; only IFVT gets the FBP display
            // rule.
            if (cut == null)
            {
                return string.Empty;
            }
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propertycode); });
            if (temp.Key == null)
            {
                return string.Empty;
            }
            else
            {
                var data = temp.Value.FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
                if (data == null)
                {
                    return string.Empty;
                }
                else
                {
                    if (string.Equals("IFVT", propertycode))
                    {
                        double val;
                        if (double.TryParse(data.Data, out val))
                        {
                            if (Math.Abs(val - AFAMPreDefineValue.FBP) < AFAMPreDefineValue.TOL)
                            {
                                return "FBP";
                            }
                        }
                    }                   
                    return data.Data;
                }
            }
        }

        /// <summary>
        /// Sets the property data by cut.
        /// </summary>
        /// <param name="propertycode">The propertycode.</param>
        /// <param name="cut">The cut.</param>
        /// <param name="val">The value.</param>
        public void SetPropertyDataByCut(string propertycode, PIMSCut cut, string val)
        {
            if (cut == null)
            {
                return ;
            }
            var temp = PropertyInstances.FirstOrDefault((pi) => { return string.Equals(pi.Key.PropCode, propertycode); });
            if (temp.Key == null)
            {
                return ;
            }
            else
            {
                // A missing entry is first created with the value, so the lines below then write
                // to that same entry.
                var data = temp.Value.FirstOrDefault((c) => { return string.Equals(c.Cut.CutCode, cut.CutCode); });
                if (data == null)
                {
                    data = new PIMSPropCutData() { Cut = cut, Data = val };
                    temp.Value.Add(data);
                }
                // For IFVT, a number within TOL of FBP is stored as the text "FBP", which later
                // does not parse as a number. SetFBPValue, by contrast, stores the numeric
                // constant.
                if (string.Equals("IFVT", propertycode))
                {
                    double bp;
                    if (double.TryParse(val, out bp))
                    {
                        if (Math.Abs(bp - AFAMPreDefineValue.FBP) < AFAMPreDefineValue.TOL)
                        {
                            data.Data = "FBP";
                            return;
                        }
                    }
                    data.Data = val;                 
                }

                else
                {
                    data.Data = val;
                }
            }
        }


        /// <summary>
        /// Sets the hypo start point.
        /// </summary>
        public void SetHypoStartPoint()
        {
            // Raises Mapping.HypoStart to the highest SI boiling point among the components of the
            // mapping's non-hypo cuts. It never lowers it: with HypoStart 400 and components at
            // 350 and 420, the result is 420.
            var componentlist = UnityContainer.Resolve<IAfamComponentList>();
            double highestbp = Mapping.HypoStart;
            foreach(var cut in Mapping.Cuts)
            {
                if(cut.IsHypo == false)
                {
                    // A cut name is tried first as a component name, then as a display name
                    // translated to a component name. Cuts that match neither, or whose boiling
                    // point is not set, are ignored.
                    var comp = componentlist.FindComponent(cut.CutName);
                    if(comp == null)
                    {
                        string componentname = componentlist.GetComponentNameByDisplayName(cut.CutName);
                        comp = componentlist.FindComponent(componentname);
                    }
                    if(comp != null)
                    {
                        if(comp.BoilingPoint.VType != AfamValueType.AfamValueTypeNotSet)
                        {
                            double bp = comp.BoilingPoint.ValueSI;
                            if(highestbp < bp)
                            {
                                highestbp = bp;
                            }
                        }
                    }
                }
            }
            Mapping.HypoStart = highestbp;
        }
    }
}
