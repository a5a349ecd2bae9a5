using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Runs the queued lobby tutorial steps in order, as SceneInputController does for scene
	/// commands; nothing runs while a tutorial request is with the server.
	/// </summary>
	public class TutorialInputController : MonoBehaviour
	{
		private static TutorialInputController _instance;
		private Queue<TutorialInputCommand> _commands = new Queue<TutorialInputCommand>();

		public bool isServerConnecting;
		public int NowGoingTutoIndex;

		public static TutorialInputController Instance { get { return _instance; } }

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void AddCommand(TutorialInputCommand command)
		{
			_commands.Enqueue(command);
		}

		public void RemoveCommands()
		{
			_commands.Clear();
		}

		// A tutorial is going on while steps are left.
		public bool CheckTutorialing()
		{
			return _commands.Count > 0;
		}

		void Update()
		{
			if (!isServerConnecting && _commands.Count > 0 && _commands.Peek().Execute())
			{
				_commands.Dequeue();
			}
		}
	}
}
