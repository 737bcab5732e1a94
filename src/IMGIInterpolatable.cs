/// <summary>
/// Generic blend contract: combines this value with b at parameter interp_t and returns the result
/// as a T.
/// </summary>
internal interface IMGIInterpolatable<T>
{
	T Interpolate(T b, float interp_t);
}
