/// <summary>
/// Round-trips state as a plain object: Get returns it, and Set takes it back and reports success.
/// </summary>
public interface ISerializableScenarioObject
{
	object Get();
	bool Set(object o);
}
