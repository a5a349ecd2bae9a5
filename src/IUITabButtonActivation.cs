/// <summary>
/// A tab page told when its tab becomes the active one and when it stops being it.
/// </summary>
public interface IUITabButtonActivation
{
	void OnActivate(UITabButton tabButton);

	void OnDeactivate(UITabButton tabButton);
}
