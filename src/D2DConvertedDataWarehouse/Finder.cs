/*
 * Maps a track name to a new instance of that track's ID2DConvertedTrackData, comparing names
 * ordinally and ignoring case. GetTrackData tests the known names one at a time in order and
 * returns at the first match. An unknown name is logged and asserted, and the method then returns
 * null.
 */
using System;

using DORNEMEX.GameState;
using UnityEngine;

namespace D2DConvertedDataWarehouse
{
	using StringComparison = System.StringComparison;

	public class Finder
	{
		/// <summary>
		/// The literal is the receiver at every call site, so a null trackname reaches
		/// String.Equals as the argument and yields false instead of throwing.
		/// </summary>
		private static bool case_insensitive_equal(string a, string b)
		{
			return a.Equals(b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Keys such as "Dover_Downs" must match including the underscore. Case never matters:
		/// "KENTUCKY" returns new Kentucky(), and "MidOhio" matches the "midohio" entry.
		/// </summary>
		public static ID2DConvertedTrackData GetTrackData(string trackname)
		{
			if( case_insensitive_equal("Atlanta", trackname) ) return new Atlanta();
			if( case_insensitive_equal("Bristol", trackname) ) return new Bristol();
			if( case_insensitive_equal("California", trackname) ) return new California();
			if( case_insensitive_equal("Charlotte", trackname) ) return new Charlotte();
			if( case_insensitive_equal("CanadianTire", trackname) ) return new CanadianTire();
			if( case_insensitive_equal("Chicagoland", trackname) ) return new Chicagoland();
			if( case_insensitive_equal("Darlington", trackname) ) return new Darlington();
			if( case_insensitive_equal("Daytona", trackname) ) return new Daytona();
			if( case_insensitive_equal("Dover_Downs", trackname) ) return new Dover_Downs();
			if( case_insensitive_equal("Eldora", trackname) ) return new Eldora();
			if( case_insensitive_equal("Gateway", trackname) ) return new Gateway();
			if( case_insensitive_equal("indianapolis", trackname) ) return new Indianapolis();
			if( case_insensitive_equal("Iowa", trackname) ) return new Iowa();
			if( case_insensitive_equal("Kansas_City", trackname) ) return new Kansas_City();
			if( case_insensitive_equal("Kentucky", trackname) ) return new Kentucky();
			if( case_insensitive_equal("Las_Vegas", trackname) ) return new Las_Vegas();
			if( case_insensitive_equal("Martinsville", trackname) ) return new Martinsville();
			if( case_insensitive_equal("Miami", trackname) ) return new Miami();
			if( case_insensitive_equal("Michigan", trackname) ) return new Michigan();
			if( case_insensitive_equal("midohio", trackname) ) return new MidOhio();
			if( case_insensitive_equal("New_Hampshire", trackname) ) return new New_Hampshire();
			if( case_insensitive_equal("North_Carolina", trackname) ) return new North_Carolina();
			if( case_insensitive_equal("Phoenix", trackname) ) return new Phoenix();
			if( case_insensitive_equal("Pocono", trackname) ) return new Pocono();
			if( case_insensitive_equal("Richmond", trackname) ) return new Richmond();
			if( case_insensitive_equal("RoadAmerica", trackname) ) return new RoadAmerica();
			if( case_insensitive_equal("Sears_Point", trackname) ) return new Sears_Point();
			if( case_insensitive_equal("Talladega", trackname) ) return new Talladega();
			if( case_insensitive_equal("Texas", trackname) ) return new Texas();
			if( case_insensitive_equal("Watkins_Glen", trackname) ) return new Watkins_Glen();

			// Reached for null, empty or unlisted names; a null name is concatenated as an empty
			// string in the message. Callers must be ready for the null that ends this method.
			Debug.Log("can't find type for " + trackname);
			DORNEMEXDebug.Assert(false);
			return null;
		}
	}
}
