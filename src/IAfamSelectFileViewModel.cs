/*
 * Declares a view-model contract exposing one readable, writable PIMSAssay.
 */
namespace AFAMAssayConverter
{
    public interface IAfamSelectFileViewModel
    {
        PIMSAssay PimsAssay { get; set; }

    }
}
