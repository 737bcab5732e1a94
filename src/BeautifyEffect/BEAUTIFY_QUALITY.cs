/*
 * Three quality levels, from BestQuality at 0 to Basic at 2.
 */
namespace BeautifyEffect
{
	public enum BEAUTIFY_QUALITY : int
	{
		BestQuality = 0,
		BestPerformance = 1,
		Basic = 2,
	}
}
