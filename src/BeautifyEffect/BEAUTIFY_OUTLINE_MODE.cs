/*
 * Two outline modes, Depth and Sobel, stored as ints 0 and 1.
 */
namespace BeautifyEffect
{
	public enum BEAUTIFY_OUTLINE_MODE : int
	{
		Depth = 0,
		Sobel = 1,
	}
}
