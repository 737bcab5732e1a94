/// <summary>
/// Controller and save-version prompt kinds, with NONE as the zero default.
/// </summary>
public enum UserControllerPromptType : int
{
	NONE = 0,
	CONTROLLER = 1,
	USER = 2,
	SAVE_VERSION_MISMATCH = 3,
	SAVE_VERSION_MISMATCH_CONFIRM = 4,
}
