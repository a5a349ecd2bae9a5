/*
 * Declares an empty class with a parameterless constructor that does nothing.
 */
using UnityEngine;
using JALRODEX;

namespace JALRODEX{
	public class EmojiUI
	{
		public EmojiUI()
		{

		}
	}
}
