/// <summary>
/// Two-way save contract: hand out an opaque save object, and later take one back, reporting
/// whether it loaded.
/// </summary>
public interface IGameStateSaveable
{
	object GetSaveData();
	bool NotifyLoad(object data);
}
