namespace AFAMAssayConverter
{
    /// <summary>
    /// One property row of an assay. Both constructors start it as included, so it is used until
    /// the caller clears IsIncluded.
    /// </summary>
    public class PIMSPropertyInstance
    {
        public PIMSPropertyInstance()
        {
            IsIncluded = true;
        }

        public PIMSPropertyInstance(string tag)
        {
            PropCode = tag;
            IsIncluded = true;
        }

        // PIMS Property Name
        public PIMSProperty Property { get; set; }
        // Property is inluded or not
        public bool IsIncluded { get; set; }
        // PIMS Propertyunit
        public string Unit { get; set; }
        // PIMS Property Value for FOA Base Oil
        public string Param { get; set; }
        // PIMS Property Tag
        public string PropCode { get; set; }

        /// <summary>
        /// Overwrites every field with the values from source. Property is a reference type, so
        /// both instances then share one PIMSProperty object.
        /// </summary>
        public void Clone(PIMSPropertyInstance source)
        {
            Param = source.Param;
            PropCode = source.PropCode;
            Property = source.Property;
            Unit = source.Unit;
            IsIncluded = source.IsIncluded;
        }
    }

}
