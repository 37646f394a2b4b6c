/*
 * Exposes fixed property-name strings, one read-only property per name, each returning its own
 * name as text.
 */
namespace AFAMAssayConverter
{
	public class AFAMMapCompItemPropNames
	{
		public string PimsTag { get { return "PimsTag"; } }
		public string IsHypo { get { return "IsHypo"; } }
		public string ComponentName { get { return "ComponentName"; } }
		public string ComponentNames { get { return "ComponentNames"; } }
		public string FVT { get { return "FVT"; } }
	}
}
