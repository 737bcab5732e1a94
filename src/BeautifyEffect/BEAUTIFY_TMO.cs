/*
 * Two modes, Linear at 0 and ACES at 10, values between unused.
 */
namespace BeautifyEffect
{
	public enum BEAUTIFY_TMO : int
	{
		Linear = 0,
		ACES = 10,
	}
}
