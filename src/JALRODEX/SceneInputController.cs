/*
 * Persistent singleton that runs queued input commands in order, once per frame. A command leaves
 * the queue only when its Execute returns true. A false result keeps it at the head and blocks
 * every command behind it. While the wait timer is active and not yet over, the pass stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	public class SceneInputController : MonoBehaviour
	{
		private static SceneInputController _instance = null;
		private Timer _waitTimer = new Timer();
		private Queue<InputCommand> _commands = new Queue<InputCommand>();

		public static SceneInputController Instance
		{
			get { return _instance; }
		}

		public void StartWaitTimer(float waitTime)
		{
			_waitTimer.SetTimer(waitTime);
			_waitTimer.Update();
		}

		public void AddCommand(InputCommand command)
		{
			_commands.Enqueue(command);
		}

		// Use this for initialization
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
			_instance = this;
		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			_waitTimer.Update();
			// The count is taken before the loop, so commands added during this pass wait behind
			// the earlier ones. A failing head is retried at most that many times in one frame.
			int commandCount = _commands.Count;
			for (int i = 0; i < commandCount; ++i)
			{
				if (_waitTimer.IsActive && !_waitTimer.IsTimeOver())
					break;

				InputCommand cmd = _commands.Peek();
				bool isSucceeded = cmd.Execute();
				if (isSucceeded)
					_commands.Dequeue();
			}
		}
	}
}
