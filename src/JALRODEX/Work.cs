using System.Collections;

namespace JALRODEX
{
	/// <summary>
	/// An action a Transition runs with its parameters; true when it was done.
	/// </summary>
	public delegate bool Work(ArrayList array);
}
