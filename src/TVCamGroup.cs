/// <summary>
/// Internal TV camera groups: two pit groups, then three track groups.
/// </summary>
internal enum TVCamGroup : int
{
	TV_PIT1 = 0,
	TV_PIT2 = 1,
	TV_TRACK1 = 2,
	TV_TRACK2 = 3,
	TV_TRACK3 = 4,
}
