// Stand-in for the game's REST server: heroes, items, costumes, shop, purchases and mail.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		private void RegisterLobby()
		{
		}

		private void RegisterOther()
		{
		}
	}
}
