/// <summary>
/// Casts save data to T, returning false with save left null when data is null or another type.
/// </summary>
public class GameStateSaveableUtils
{
	public static bool PrepareDataForLoad<T>( object data, out T save ) where T : class
	{
		save = null;
		if ( data == null )
		{
			return false;
		}
		
		if ( data is T )
		{
			save = (T)data;
		}
		else
		{
			return false;
		}
		return true;
	}
}
