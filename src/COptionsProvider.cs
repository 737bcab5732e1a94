/*
 * The Set methods store values in three separate dictionaries under an index-and-item key, and the
 * interface getters look up the same key. When a key is missing, a getter returns the
 * current_value the caller passed in.
 */
using System.Collections.Generic;

/// <summary>
/// Options the physics library asks for by item name, per controller, per player or for the game.
/// An item never set answers with the library's current value.
/// </summary>
public class COptionsProvider : NHostData.IOptionsProvider
{
	Dictionary<string, float> m_controller_real = new Dictionary<string, float>();
	Dictionary<string, bool> m_controller_bool = new Dictionary<string, bool>();
	Dictionary<string, bool> m_player_bool = new Dictionary<string, bool>();

	/// <summary>
	/// For example, key(1, "steering_range") gives "1/steering_range". Controller and player keys
	/// share this format but live in separate dictionaries, so they never collide.
	/// </summary>
	static string key(int idx, string item) { return idx + "/" + item; }

	static T get<T>(Dictionary<string, T> d, string k, T current_value)
	{
		T v;
		// A key that was never set returns current_value unchanged.
		return d.TryGetValue(k, out v) ? v : current_value;
	}

	/// <summary>
	/// Setting the same index and item again overwrites the earlier value.
	/// </summary>
	public void SetControllerReal(int controller_idx, string item, float v) { m_controller_real[key(controller_idx, item)] = v; }
	public void SetControllerBool(int controller_idx, string item, bool v) { m_controller_bool[key(controller_idx, item)] = v; }
	public void SetPlayerBool(int player_idx, string item, bool v) { m_player_bool[key(player_idx, item)] = v; }

	float NHostData.IOptionsProvider.GetControllerReal(int controller_idx, string item, float current_value) { return get(m_controller_real, key(controller_idx, item), current_value); }
	bool NHostData.IOptionsProvider.GetControllerBool(int controller_idx, string item, bool current_value) { return get(m_controller_bool, key(controller_idx, item), current_value); }
	bool NHostData.IOptionsProvider.GetPlayerBool(int player_idx, string item, bool current_value) { return get(m_player_bool, key(player_idx, item), current_value); }
	/// <summary>
	/// Game-wide items are never stored, so the item name is ignored and the caller's value is
	/// always returned.
	/// </summary>
	bool NHostData.IOptionsProvider.GetGameBool(string item, bool current_value) { return current_value; }
}
