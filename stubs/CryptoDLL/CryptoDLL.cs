// Stand-in for the native voice chat library. No voice is captured or played here: the chat
// channel is kept, and nobody is ever talking.

public static class CryptoDLL
{
	public const int MAX_USERS = 64;

	/// <summary>Talking level per multiplayer index; 0 is silent.</summary>
	public class ChatActivity
	{
		public int[] activity = new int[MAX_USERS];
	}

	public class ChatEnvironment
	{
		public ChatEnvironment(int c) { }
	}

	private static ChatEnvironment s_env;

	public static void UpdateChatEnvironment(ChatEnvironment env)
	{
		s_env = env;
	}

	/// <summary>Fills the activity of every user; false while no chat channel is set.</summary>
	public static bool GetChatActivity(ChatActivity a)
	{
		if (s_env == null) return false;
		for (int i = 0; i < a.activity.Length; ++i) a.activity[i] = 0;
		return true;
	}
}
