/*
 * Command naming the input suppressor a standard screen should remove.
 */
namespace DORNEMEX.UI.Screens
{
	public class	StandardEnableInputCommand : StandardScreenCommand
	{
		public string name;
		
		public	StandardEnableInputCommand(string n)
		{
			name = n;
		}
	}
}
