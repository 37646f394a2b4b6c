namespace AFAMAssayConverter
{
    /// <summary>
    /// Describes one property definition. All values are kept as the strings supplied, and nothing
    /// here parses or checks them.
    /// </summary>
    public class PIMSProperty
    {
        public PIMSProperty()
        {

        }

        // Flag the property is pre-defined or user-defined
        public bool IsUserDefined { get; set; }
        // Property Full Name
        public string PropDes { get; set; }
        // Property Tag
        public string PropName { get; set; }
        // PIMS Property Dimensions
        public string Dimension { get; set; }
        // PIMS Property Units
        public string Unit { get; set; }
        // PIMS Property Values for Oils
        public string DefParam { get; set; }
        public string UnitRefs { get; set; }
    }

}
