namespace AFAMAssayConverter
{
    public class PIMSCut
    {
        /// <summary>
        /// A new cut starts included and not hypo until the caller changes either flag.
        /// </summary>
        public PIMSCut()
        {
            IsIncluded = true;
        }
        // Cut code
        public string CutCode { get; set; }
        // Cut description
        public string CutDes { get; set; }
        // Cut name
        public string CutName { get; set; }
        // Flag is Hypo assay or not
        public bool IsHypo { get; set; }
        // flag if the cut is inclduded or not
        public bool IsIncluded { get; set; }

    }
}
