/*
 * Holds the working mapping between assay cut codes and property codes, the property and component
 * definitions they map to, and the cut data stored for each property. InsertCut and InsertProp
 * create entries on demand and return the existing entry when a code repeats, and the two merge
 * methods fold in a mapping read from another file. New cuts are placed so that non-hypo cuts sit
 * ahead of the first hypo cut. OrderByPropertyData sorts one property's data, reorders the shared
 * cut list through ReorderCuts, and then rearranges every other property's data to follow the new
 * cut order.
 */
using BelneLia.TorroRex.UI.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AFAMAssayConverter
{
    public class RunTimeMapping
    {
        public double HypoStart = 36.044;
        /// <summary>
        /// Cut code to description. A later AddCrdDescription for the same code replaces the
        /// earlier text, and the keys are returned by GetAvailablePureComponentTag.
        /// </summary>
        private Dictionary<string, string> _cRDDescription = new Dictionary<string, string>();
        private List<PIMSCut> _cuts = new List<PIMSCut>();
        private List<PIMSPropertyInstance> _supportedPropinstances = new List<PIMSPropertyInstance>();
        private List<PIMSProperty> _SupportedProps = new List<PIMSProperty>();
        /// <summary>
        /// Cut data keyed by the property instance object. MergeCutData fills it, and the instance
        /// with code IFVT is read and written through the FVT helpers near the end of the class.
        /// </summary>
        private Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>> _propinstances = new Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>>();

        /// <summary>
        /// Seeds the property list with the built-in GC properties, then adds one non-user-defined
        /// property for each built-in property name.
        /// </summary>
        public RunTimeMapping()
        {
            //initialize a list of properties
            SupportedProps.AddRange(BuildInMap.propBuildInGCProperties);
            //add all build-in properties
            foreach (var item in BuildInMap.buildInProperty)
            {
                PIMSProperty prop = new PIMSProperty();
                
                
                prop.IsUserDefined = false;
                prop.PropName = item;
                if (BuildInMap.propPIMStoHySYSdimMap.ContainsKey(item))
                {
                    prop.Dimension = BuildInMap.propPIMStoHySYSdimMap[item];
                }
                else
                {
                    // Names with no entry in the dimension map fall back to Unitless, and they get
                    // no unit references unless the unit map has them.
                    prop.Dimension = "Unitless";
                }
                
                if (BuildInMap.propPIMStoHySYSunitMap.ContainsKey(item))
                {
                    prop.UnitRefs = BuildInMap.propPIMStoHySYSunitMap[item];
                }
                SupportedProps.Add(prop);
            }
        }
        /// <summary>
        /// Mapping between cutcode and cut description
        /// </summary>
        [XmlIgnore]
        public Dictionary<string,string> CRDDescription
        {
            get { return _cRDDescription; }
            set { _cRDDescription = value; }
        }

        /// <summary>
        /// Works as an upsert, so adding an existing cut code overwrites its description instead of
        /// throwing on a duplicate key.
        /// </summary>
        public void AddCrdDescription(string cutcode, string coddes)
        {
            if (CRDDescription.ContainsKey(cutcode))
            {
                CRDDescription[cutcode]= coddes;
            }
            else
            {
                CRDDescription.Add(cutcode, coddes);
            }            
        }

        public string GetCrdDescription(string cutcode)
        {
            if (CRDDescription.ContainsKey(cutcode))
            {
                return CRDDescription[cutcode];
            }
            // An unknown cut code yields an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// List of Cut 
        /// </summary>
        public List<PIMSCut> Cuts
        {
            get { return _cuts; }

        }

        public string TemplateFile { get; set; }

        /// <summary>
        /// insert a cut information
        /// different cuttype has different cutname
        /// </summary>
        /// <param name="cutcode"></param>
        /// <param name="coddes"></param>
        /// <returns></returns>
        public PIMSCut InsertCut(string cutcode,string coddes,bool iscrdcut=false)
        {
            // A null or empty code creates nothing and returns null, so callers must check the
            // result.
            if (string.IsNullOrEmpty(cutcode))
            {
                return null;
            }
            // A repeated code returns the cut already in the list without changing its name or
            // flags, so coddes and iscrdcut are ignored in that case.
            var query=this._cuts.FirstOrDefault(p => String.Equals(p.CutCode, cutcode));
            if (query != null)
            {
                return query;
            }
            PIMSCut cut = new PIMSCut();
            cut.CutCode = cutcode;
            cut.IsIncluded = true;
            if (BuildInMap.dfltPIMStoHySYScompMap.ContainsKey(cutcode))
            {
                
                // Takes only the first component name mapped to the code. When that list is empty
                // or its first name is empty, the description is used instead.
                foreach (var item in BuildInMap.dfltPIMStoHySYScompMap[cutcode])
                {
                    cut.CutName = item;
                    break;
                }
                if (string.IsNullOrEmpty(cut.CutName))
                {
                    cut.CutName = coddes;
                }
            }
            else if(!iscrdcut)//for normal hypo cut
            {
                cut.CutName = "Hypo " + cutcode;
                cut.IsHypo = true;
            }
            //non-hypo cuts go in front of the first hypo cut
            if (!cut.IsHypo)
            {
                // Inserting at the first hypo index places the new non-hypo cut after all existing
                // non-hypo cuts and before the hypos. With no hypo present, it is appended.
                var insertpoint = _cuts.FindIndex(c => c.IsHypo);
                if (insertpoint >= 0)
                {
                    _cuts.Insert(insertpoint, cut);
                }
                else
                {
                    _cuts.Add(cut);
                }
            }
            else
            {
                _cuts.Add(cut);
            }
            
            
            return cut;
        }

        /// <summary>
        /// supported properties
        /// </summary>
        public List<PIMSPropertyInstance> SupportedPropinstances
        {
            get { return _supportedPropinstances; }
        }
        /// <summary>
        /// Insert a property 
        /// </summary>
        /// <param name="propcode"></param>
        /// <param name="des"></param>
        /// <returns></returns>

        public PIMSPropertyInstance InsertProp(string propcode, string des, List<PIMSProperty> proplist)
        {
            // Same contract as InsertCut: null or empty returns null, and a known code returns its
            // existing instance untouched.
            if (string.IsNullOrEmpty(propcode))
            {
                return null;
            }
            var query = this.SupportedPropinstances.FirstOrDefault(p => String.Equals(p.PropCode, propcode));
            if (query != null)
            {
                return query;
            }
            //get the property with param
            //check properties
            PIMSProperty prop = null;
            // For a built-in code, the mapped text may carry a parameter after '@'. The property
            // name is the part before it, and that name is looked up in the caller's proplist
            // first so that instances share one property object.
            if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
            {
                //remvoe param
                    string propname=RemovePropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                    prop = proplist.FirstOrDefault(p => String.Equals(p.PropName, propname));
                    if(prop==null)
                    {
                        prop = new PIMSProperty();
                        
                        if (BuildInMap.dfltPIMStoHySYSpropMap.ContainsKey(propcode))
                        {
                            //remvoe param
                            prop.PropName = RemovePropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                            // The dimension is taken from the dimension map and the units from the
                            // unit map by the same name. The parameter text after '@', when
                            // present, becomes the default parameter.
                            if (BuildInMap.propPIMStoHySYSdimMap.ContainsKey(prop.PropName))
                            {
                                prop.Dimension = BuildInMap.propPIMStoHySYSdimMap[prop.PropName];
                                prop.UnitRefs = BuildInMap.propPIMStoHySYSunitMap[prop.PropName];
                                string param = GetPropertyParameter(BuildInMap.dfltPIMStoHySYSpropMap[propcode]);
                                if(!string.IsNullOrEmpty(param))
                                {
                                    prop.DefParam = param;
                                }
                            }
                            else//for unknown property
                            {
                                prop.Dimension = "Unitless";
                            }
                        }
                        // The newly built property is appended to the caller's list, so a later
                        // code that maps to the same name reuses it through the lookup above.
                        proplist.Add(prop);
                    }
            }
            else//user defined default
            {
                // Codes with no built-in mapping become user-defined, Unitless properties named
                // after the code itself. The list gets this property only when no property of that
                // name is already in it.
                prop = new PIMSProperty();
                prop.IsUserDefined = true;
                prop.PropName = propcode;
                prop.Dimension = "Unitless";
                if(proplist.FirstOrDefault(p=>String.Equals(p.PropName, prop.PropName))==null)
                {
                    proplist.Add(prop);
                }
            }
            PIMSPropertyInstance pi = new PIMSPropertyInstance(propcode);            
            pi.Property=prop;
            pi.PropCode = propcode;
            
            // Each new instance is recorded, which is what makes the duplicate check above return
            // it on the next call with this code.
            this.SupportedPropinstances.Add(pi);
            return pi;
        }

        /// <summary>
        /// Returns the name part of a mapped property text. For "Density @ 15", '@' is at index 8,
        /// Substring(0, 7) gives "Density", and the character just before '@' is dropped along with
        /// any trimmed spaces. Text without '@' is returned unchanged.
        /// </summary>
        public string RemovePropertyParameter(string propwithparam)
        {
            int indexofat = propwithparam.IndexOf('@');
            if (indexofat >= 0)
            {
                return propwithparam.Substring(0,indexofat-1).Trim() ;
            }
            else
            {
                return propwithparam;
            }
        }

        public PIMSPropertyInstance GetPropertyInstanceByCode(string code)
        {
            var query = this.SupportedPropinstances.FirstOrDefault(pi => String.Equals(pi.PropCode, code));
            return query;
        }

        public PIMSPropertyInstance GetPropertyInstanceByName(string propname)
        {
            // Matches on the name of the linked property, not the code, and returns the first
            // instance that has that name.
            var query = this.SupportedPropinstances.FirstOrDefault(pi => String.Equals(pi.Property.PropName, propname));
            return query;
        }

        /// <summary>
        /// Returns the trimmed text after the first '@'. For "Density @ 15" this is "15", and for
        /// text without '@' it is an empty string.
        /// </summary>
        public string GetPropertyParameter(string propwithparam)
        {
            int indexofat = propwithparam.IndexOf('@');
            if (indexofat >= 0)
            {
                string param = propwithparam.Substring(indexofat+1).Trim() ;
                return param;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// a list of available properties
        /// </summary>
        public List<PIMSProperty> SupportedProps
        {
            get { return _SupportedProps; }
        }

        /// <summary>
        /// merge a runtime mapping from another file (preset)
        /// </summary>
        /// <param name="rtm"></param>
        public void Merge(RunTimeMapping rtm)
        {
            //merge properties first
            foreach (var pi in rtm.SupportedPropinstances)
            {
                // Properties are merged before cuts, and instances are matched by code. An
                // existing instance keeps its object identity, so dictionary keys and other
                // references to it stay valid.
                var currentpi = this.SupportedPropinstances.FirstOrDefault(p => String.Equals(p.PropCode, pi.PropCode));
                
                //the property is exist, we update the information
                if (currentpi != null)
                {
                    //double check the property
                    var currentprop = this.SupportedProps.FirstOrDefault(prop => String.Equals(prop.PropName, pi.Property.PropName));
                    // Makes sure the incoming property's name is present in the supported list,
                    // adding the incoming property object when it is missing.
                    if (currentprop == null)
                    {
                        SupportedProps.Add(pi.Property);
                    }
                    
                    // The existing instance is passed the incoming one through Clone, and it is
                    // not replaced in the list.
                    currentpi.Clone(pi);
                }
                else//the property instance is not exist. add a new one
                {
                    // An unknown code adds the incoming instance object itself, so the two
                    // mappings then share that object.
                    SupportedPropinstances.Add(pi);
                }
            }
            //merge cuts
            foreach (var cut in rtm.Cuts)
            {
                var currentcut = this.Cuts.FirstOrDefault(c => String.Equals(c.CutCode, cut.CutCode));
                if (currentcut != null)
                {
                    // A cut already present by code has its description, name, hypo flag and
                    // include flag overwritten by the incoming values, while its position in the
                    // list is kept.
                    currentcut.CutDes = cut.CutDes;
                    currentcut.CutName = cut.CutName;
                    currentcut.IsHypo = cut.IsHypo;
                    currentcut.IsIncluded = cut.IsIncluded;
                }
                else
                {
                    // New cuts follow the same placement rule as InsertCut: hypos are appended,
                    // and non-hypos go before the first hypo or at the end when there is none.
                    if (cut.IsHypo)
                    {
                        Cuts.Add(cut);
                    }
                    else
                    {
                        //find the hypo index
                        var pindex = Cuts.FindIndex(c => c.IsHypo);
                        if (pindex >= 0)
                        {
                            Cuts.Insert(pindex, cut);
                        }
                        else
                        {
                            Cuts.Add(cut);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// merge and search if any cut need update fvt
        /// </summary>
        /// <param name="rtm"></param>
        /// <param name="needupdate"></param>
        public void MergeAndSearchNeedUpdateCut(RunTimeMapping rtm, List<PIMSCut> needupdate)
        {
            //merge properties first
            foreach (var pi in rtm.SupportedPropinstances)
            {
                var currentpi = this.SupportedPropinstances.FirstOrDefault(p => String.Equals(p.PropCode, pi.PropCode));
                
                //the property is exist, we update the information
                if (currentpi != null)
                {
                    //double check the property
                    var currentprop = this.SupportedProps.FirstOrDefault(prop => String.Equals(prop.PropName, pi.Property.PropName));
                    if (currentprop == null)
                    {
                        SupportedProps.Add(pi.Property);
                    }
                    
                    currentpi.Clone(pi);
                }
                else//the property instance is not exist. add a new one
                {
                    SupportedPropinstances.Add(pi);
                }
            }
            //merge cuts
            foreach (var cut in rtm.Cuts)
            {
                var currentcut = this.Cuts.FirstOrDefault(c => String.Equals(c.CutCode, cut.CutCode));
                if (currentcut != null)
                {
                    currentcut.CutDes = cut.CutDes;
                    // The comparison must happen before CutName is overwritten below. Only cuts
                    // already in this mapping are reported, and newly added cuts never are.
                    if(!String.Equals(currentcut.CutName,cut.CutName) && !cut.IsHypo)
                    {
                        needupdate.Add(currentcut);
                    }
                    currentcut.CutName = cut.CutName;
                    currentcut.IsHypo = cut.IsHypo;
                    currentcut.IsIncluded = cut.IsIncluded;
                }
                else
                {
                    if (cut.IsHypo)
                    {
                        Cuts.Add(cut);
                    }
                    else
                    {
                        //find the hypo index
                        var pindex = Cuts.FindIndex(c => c.IsHypo);
                        if (pindex >= 0)
                        {
                            Cuts.Insert(pindex, cut);
                        }
                        else
                        {
                            Cuts.Add(cut);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// a list of Hysys component names
        /// </summary>
        public List<string> Components
        {
            // Builds a fresh, sorted list on each call from every mapped component name plus the
            // built-in components. Repeats are kept, so a name mapped from two codes appears
            // twice.
            get
            {
                List<string> rlist = new List<string>();
                foreach (var item in BuildInMap.dfltPIMStoHySYScompMap.Values)
                {
                    rlist.AddRange(item);
                }
                rlist.AddRange(BuildInMap.buildInComponent);
                rlist.Sort();
                return rlist;
            }
        }

        /// <summary>
        /// a list of unique Hysys compoent names
        /// some cuts may map to more than one Hysys Components
        /// </summary>
        public List<string> UniqueComponents
        {
            // Entries with several names contribute only their first name and single-name entries
            // contribute their one name, so each map entry adds at most one name before the
            // built-in components are appended and the list is sorted.
            get
            {
                List<string> rlist = new List<string>();
                foreach (var item in BuildInMap.dfltPIMStoHySYScompMap.Values)
                {
                    if (item.Count > 1)
                    {
                        rlist.Add(item.First());
                    }
                    else
                    {
                        rlist.AddRange(item);
                    }
                }
                rlist.AddRange(BuildInMap.buildInComponent);
                rlist.Sort();
                return rlist;
            }
        }
        /// <summary>
        /// a dictionary of PIMS properties and dictionary of cut-data
        /// </summary>
        [XmlIgnore]
        public Dictionary<PIMSPropertyInstance, List<PIMSPropCutData>> PropertyInstances
        {
            get { return _propinstances; }

        }

        public void MergeCutData(PIMSPropertyInstance pi, List<PIMSPropCutData> pcd)
        {
            // For an existing key, only cut data whose cut code is not yet present is added, and
            // existing values are never overwritten. A new key gets a copy of the list, so later
            // changes to pcd do not reach the stored list.
            if (PropertyInstances.ContainsKey(pi))
            {
                foreach (var item in pcd)
                {
                    var matchcd=PropertyInstances[pi].FirstOrDefault(d => String.Equals(d.Cut.CutCode, item.Cut.CutCode));
                    if(matchcd==null)
                    {
                        PropertyInstances[pi].Add(item);
                    }
                }
            }
            else
            {
                PropertyInstances.Add(pi, new List<PIMSPropCutData>(pcd));
            }
        }

        /// <summary>
        /// re-order the cut by property
        /// </summary>
        /// <param name="propcode"></param>
        /// <param name="isAscending"></param>
        public void OrderByPropertyData(string propcode, bool isAscending)
        {
            // FirstOrDefault on a dictionary yields a default pair whose Value is null when no key
            // has the code, which is what the null check below relies on.
            var query=this._propinstances.FirstOrDefault(pi => String.Equals(pi.Key.PropCode, propcode));
            var cutdatas = query.Value;
            if(cutdatas==null)
            {
                return;
            }
            //order cutdata first
            Comparison<PIMSPropCutData> cpmp1 = (x, y) => {
                double cx;
                if (!double.TryParse(x.Data, out cx))
                {
                    cx = double.NaN;
                }
                double cy;
                if (!double.TryParse(y.Data, out cy))
                {
                    cy = double.NaN;
                }
                return cx.CompareTo(cy);
            };
            Comparison<PIMSPropCutData> cmpr;
            if (isAscending)
            {
                cmpr = cpmp1;
            }
            else
            {
                cmpr=(x,y)=> { return -cpmp1(x, y); };

            }
            cutdatas.Sort(cmpr
                
                );
            // Sorting the chosen property's data first gives ReorderCuts the order in which to
            // move the cuts that have data.
            ReorderCuts(cutdatas, this.Cuts);
            //apply to other properties

            foreach (var key in _propinstances.Keys.ToList())
            {

                // Each data entry whose cut is in the new cut order is pulled out and re-appended
                // in that order. For a list of cut codes B, X, A and cut order A, B, the result is
                // X, A, B, so entries for cuts not in the list stay in front.
                List<PIMSPropCutData> tem = new List<PIMSPropCutData>();
                foreach (var cut in this.Cuts)
                {
                    //reordered cut
                    var tcd = _propinstances[key].FirstOrDefault(c => String.Equals(cut.CutCode, c.Cut.CutCode));
                    if (tcd != null)
                    {
                        _propinstances[key].Remove(tcd);
                        tem.Add(tcd);
                    }
                }
                _propinstances[key].AddRange(tem);
            }
        }

        /// <summary>
        /// adjust the order of cut, make sure the higher Tbp cut is down to the end of the array
        /// we need to keep cut without cut data as the target order
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="targetcuts"></param>
        private void ReorderCuts(List<PIMSPropCutData> datas, List<PIMSCut> targetcuts)
        {
            //construct the data cut first
            List<PIMSCut> cuts = new List<PIMSCut>();

            // Collects the cuts that have data in the sorted data order and removes them from the
            // target list. Because targetcuts is the same list as Cuts, the lookup must run before
            // the removal.
            foreach (var cutdata in datas)
            {
                var cut=Cuts.Find(c => string.Equals(c.CutCode, cutdata.Cut.CutCode));
                if(cut!=null)
                {
                    cuts.Add(cut);
                }
                //just for remove
                targetcuts.Remove(cut);
            }
            // Cuts with data are split by the hypo flag while keeping their sorted order within
            // each group.
            List<PIMSCut> top= new List<PIMSCut>();
            List<PIMSCut> end = new List<PIMSCut>();
            foreach (var cut in cuts)
            {
                if (!cut.IsHypo)
                {
                    top.Add(cut);
                }
                else
                {
                    end.Add(cut);
                }
            }

            // Non-hypo cuts without data are pulled out, leaving only the hypo cuts without data
            // in the target list.
            List<PIMSCut> middle = targetcuts.FindAll(c => !c.IsHypo);
            foreach (var cut in middle)
            {
                targetcuts.Remove(cut);
            }

            //insert back
            targetcuts.InsertRange(0, top);
            targetcuts.InsertRange(top.Count(), middle);
            targetcuts.InsertRange(top.Count()+middle.Count(), end);
        }

        /// <summary>
        /// insert a CRD cut
        /// crd cut has specified cut name
        /// </summary>
        /// <param name="cutcode"></param>
        /// <param name="coddes"></param>
        public void InsertCrdCut(string cutcode, string coddes)
        {
            
           // Setting the CRD flag stops an unmapped code from becoming a hypo cut.
           InsertCut(cutcode, coddes,true);
        }

        /// <summary>
        /// insert fvt value for a given cut
        /// </summary>
        /// <param name="cut"></param>
        /// <param name="data"></param>
        public void InsertFvtValuleByCut(PIMSCut cut, string data)
        {
            // Does nothing when no instance has the code IFVT. Otherwise it updates the value for
            // the cut's code or appends a new entry linked to the given cut.
            var query = this._propinstances.FirstOrDefault(pi => String.Equals(pi.Key.PropCode, "IFVT"));
            var cutdatas = query.Value;
            if(cutdatas==null)
            {
                return;
            }
            var query2 = cutdatas.FirstOrDefault(c => String.Equals(c.Cut.CutCode, cut.CutCode));
            if (query2 == null)
            {
                cutdatas.Add(new PIMSPropCutData() { Cut=cut, Data=data});
            }
            else
            {
                query2.Data = data;
            }
            return;
            
        }

        public List<string> GetAvailablePureComponentTag()
        {
            return (CRDDescription.Keys).ToList();
        }

        public string GetFvtByCut(PIMSCut cut)
        {
            if(cut==null)
            {
                return string.Empty;
            }
            var query = this._propinstances.FirstOrDefault(pi => String.Equals(pi.Key.PropCode, "IFVT"));
            var cutdatas = query.Value;
            if (cutdatas == null)
            {
                return string.Empty;
            }
            var query2 = cutdatas.FirstOrDefault(c => String.Equals(c.Cut.CutCode, cut.CutCode));
            if (query2 == null)
            {
                return string.Empty;
            }
            double fvt;
            // A value within TOL of the predefined FBP value is shown as the label "FBP". Any
            // other value, including one that does not parse, is returned as stored.
            if (double.TryParse(query2.Data, out fvt) && Math.Abs(fvt - AFAMPreDefineValue.FBP) < AFAMPreDefineValue.TOL)
            {
                return "FBP";
            }
            return query2.Data;
        }

        public List<string> GetAllSupportedPropertyNameList()
        {
            List<string> rlist = new List<string>();
            foreach (var item in this.SupportedProps)
            {
                rlist.Add(item.PropName);
            }
            return rlist;
        }

        public void RemoveCutByCode(string code)
        {
            // The cut is also removed from every property's data, so no stored data keeps pointing
            // at a cut that is no longer in the list.
            this.Cuts.RemoveAll(th=>String.Equals(th.CutCode,code));
            foreach (var item in this._propinstances)
            {
                item.Value.RemoveAll(cd => String.Equals(cd.Cut.CutCode, code));
            }
        }

        public void SetPropertyInclude(string code, bool isinclude)
        {
            var query=this._supportedPropinstances.FirstOrDefault(p => String.Equals(p.PropCode, code));
            // Only user-defined properties can be switched on or off. Built-in ones and unknown
            // codes are left unchanged without error.
            if(query!=null && query.Property.IsUserDefined)
            {
                query.IsIncluded = isinclude;
            }
        }
    }
}
