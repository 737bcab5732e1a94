/*
 * Preset levels spaced by ten, with Custom set apart at 999.
 */
namespace BeautifyEffect
{
	public enum BEAUTIFY_PRESET : int
	{
		Soft = 10,
		Medium = 20,
		Strong = 30,
		Exaggerated = 40,
		Custom = 999,
	}
}
