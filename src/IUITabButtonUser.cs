/// <summary>
/// The page behind a tab button, told when its tab is pressed.
/// </summary>
public interface IUITabButtonUser
{
	void OnTabButton(UITabButton tabButton);
}
