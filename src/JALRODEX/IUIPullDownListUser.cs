namespace JALRODEX
{
	/// <summary>
	/// The list a UIPullDownList filters and sorts: it gets the chosen filter or sort index.
	/// </summary>
	public interface IUIPullDownListUser
	{
		void OnFilter(int index);

		void OnSort(int index);
	}
}
