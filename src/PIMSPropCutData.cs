namespace AFAMAssayConverter
{
    // one container to save content of one line (of one csv).
    // The line has following format
    // PropCode,CutCode,cut1, cut2, cut3 (, cut4, cut5)
    public class PIMSPropCutData
    {
        public PIMSPropCutData()
        {

        }
        // Cut Name in Tag
        public PIMSCut Cut { get; set; }
        // Value for the Cut Name
        public string Data { get; set; }

        /// <summary>
        /// Copies both fields from cutdata. Afterwards both containers point to the same PIMSCut
        /// object.
        /// </summary>
        public void Clone(PIMSPropCutData cutdata)
        {
            Cut = cutdata.Cut;
            Data = cutdata.Data;
        }
    }
}
