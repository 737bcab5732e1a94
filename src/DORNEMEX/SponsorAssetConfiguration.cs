namespace DORNEMEX {
	// this data structure is the meta mapping from sponsors to the basenames associtated with their art
	public class SponsorAssetConfiguration
	{
		/// <summary>
		/// One primary art locator and any number of secondary art locators for a sponsor.
		/// </summary>
		public SponsorAssetLocator primary;
		public SponsorAssetLocator[] secondary;
	}
	
	public class SponsorAssetLocator
	{
		/// <summary>
		/// The base name and level are used together to find the sponsor's art.
		/// </summary>
		public string base_name;
		public int level;
		
		public SponsorAssetLocator(string base_name, int level)
		{
			this.base_name = base_name;
			this.level = level;
		}
	}
}
