/*
 * Decodes lobby messages that arrive over TCP, working from one static byte buffer. Ready
 * allocates the buffer at the given size, whatever fills it reaches it through Buffer, and Analyze
 * reads the command as a UInt16 at offset 2 and calls the matching handler. Cleanup drops the
 * buffer. Most handlers read the total length as a UInt16 at offset 0 and deserialize a BSON body
 * that starts at TCPProtocol.HEADER_LENGTH. They then pass the result to the team battle room
 * popup or to the PvP part of LobbyManager.
 */
using UnityEngine;

namespace JALRODEX
{
	public static class TCPLobbyAnalyzer
	{
		/// <summary>
		/// Shared by every handler. It is replaced on each Ready call and set to null by Cleanup,
		/// so Analyze may only run between those two calls.
		/// </summary>
		static byte[] _buffer;
		public static byte[] Buffer{ get{ return _buffer; } }

		public static bool Ready( int bufferSize )
		{
			_buffer = new byte[bufferSize];
			if( _buffer == null )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false only for EvtStart, EvtPvPStart and EvtPvPCountDown. Every other command
		/// returns true, including one not listed in the switch, which runs no handler.
		/// </summary>
		public static bool Analyze()
		{
			bool bUsed = true;
			TCPLobbyProtocol.Command command = (TCPLobbyProtocol.Command)BitConverterEx.ToUInt16( _buffer, 2 );
			switch( command )
			{
			case TCPLobbyProtocol.Command.ResJoin:
				OnResJoin();
				break;
			case TCPLobbyProtocol.Command.ResTeamJoin:
				OnResTeamJoin();
				break;
			case TCPLobbyProtocol.Command.ResPvPJoin:
				OnResPvPJoin();
				break;
			case TCPLobbyProtocol.Command.ResPvPReady:
				OnResPvPReady();
				break;
			case TCPLobbyProtocol.Command.EvtJoin:
				OnEvtJoin();
				break;
			case TCPLobbyProtocol.Command.EvtReady:
				OnEvtReady();
				break;
			case TCPLobbyProtocol.Command.EvtStart:
				bUsed = false;
				OnEvtStart();
				break;
			case TCPLobbyProtocol.Command.EvtPvPStart:
				bUsed = false;
				OnEvtPvPStart();
				break;
			case TCPLobbyProtocol.Command.EvtPvPCountDown:
				bUsed = false;
				OnEvtPvPCountDown();
				break;
			case TCPLobbyProtocol.Command.EvtOut:
				OnEvtOut();
				break;
			case TCPLobbyProtocol.Command.EvtShare:
				OnEvtShare();
				break;
			}

			return bUsed;
		}

		public static void Cleanup()
		{
			_buffer = null;
		}

		static void OnResJoin()
		{
			// The length at offset 0 includes the header. The BSON body therefore begins right
			// after the header and is that length minus HEADER_LENGTH bytes long.
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.ResJoin res = BsonHelper.Deserialize<TCPLobbyProtocol.ResJoin>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );

			// Builds and activates the room popup only if none exists yet; a popup that is already
			// open is left as it is.
			if( UITeamBattleRoomPopup.Instance == null )
			{
				PopupControl.Instance.PopupCreation( "TeamBattleRoomPopup" );
				UITeamBattleRoomPopup.Instance.Activate( res.data.roomId, res.data.chapterIndex, res.data.stageIndex );
			}
		}

		static void OnResTeamJoin()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.ResJoin res = BsonHelper.Deserialize<TCPLobbyProtocol.ResJoin>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );
			// Every failure branch shows a popup, disconnects the TCP connection and shows the
			// indicator. Fail types 400, 2 and 3 share a single-button popup with one message, and
			// any other type gets a popup whose callback is ClosePopup.
			if( res.fail != null )
			{
				if( res.fail.type == 400 ||
					res.fail.type == 2 ||
					res.fail.type == 3 )
				{
					PopupControl.Instance.CommonPopupCreation( "CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null );
					CommonPopup.Instance.SetText( Tables.Instance.GetString( 26010 ) );
					TCPNetwork.Instance.Disconnect( true );
					UIIndicator.Instance.Show( string.Empty );
				}
				else
				{
					PopupControl.Instance.CommonPopupCreation( "CommonPopup", CommonPopup.CommonPopupState.SINGLE, ClosePopup, null, null );
					CommonPopup.Instance.SetTextToType( Tables.Instance.GetString( 1003 ), Tables.Instance.GetString( 26701 ), Tables.Instance.GetString( 1000 ), string.Empty, string.Empty );
					TCPNetwork.Instance.Disconnect( true );
					UIIndicator.Instance.Show( string.Empty );
				}

				return;
			} 
			else
			{
				// On success it takes the same path as OnResJoin.
				if( UITeamBattleRoomPopup.Instance == null )
				{
					PopupControl.Instance.PopupCreation( "TeamBattleRoomPopup" );
					UITeamBattleRoomPopup.Instance.Activate( res.data.roomId, res.data.chapterIndex, res.data.stageIndex );
				}
				return;
			}
		}

		/// <summary>
		/// Close callback for the failure popup in OnResTeamJoin.
		/// </summary>
		static void ClosePopup()
		{
			CommonPopup.Instance.DestroyPopup();
		}

		static void OnResPvPJoin()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.ResPvPJoin res = BsonHelper.Deserialize<TCPLobbyProtocol.ResPvPJoin>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );

			// Passes only the data part of the response to the PvP handler.
			LobbyManager.Instance.PvP.OnResPvPJoin( res.data );
		}

		static void OnResReady()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.EvtReady res = BsonHelper.Deserialize<TCPLobbyProtocol.EvtReady>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );

			UITeamBattleRoomPopup.Instance.OnEvtReady( res.sessId, res.isReady );
		}

		static void OnResPvPReady()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.EvtPvPReady res = BsonHelper.Deserialize<TCPLobbyProtocol.EvtPvPReady>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );
		}

		static void OnEvtJoin()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.EvtJoin res = BsonHelper.Deserialize<TCPLobbyProtocol.EvtJoin>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );
		}

		static void OnEvtReady()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.EvtReady res = BsonHelper.Deserialize<TCPLobbyProtocol.EvtReady>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );
			UITeamBattleRoomPopup.Instance.OnEvtReady( res.sessId, res.isReady );
		}

		static void OnEvtPvPCountDown()
		{
			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			TCPLobbyProtocol.EvtPvPCountDown res = BsonHelper.Deserialize<TCPLobbyProtocol.EvtPvPCountDown>( _buffer, TCPProtocol.HEADER_LENGTH, bsonLength - TCPProtocol.HEADER_LENGTH );
			// Forwards the session id and both players' values and session ids unchanged.
			LobbyManager.Instance.PvP.OnEvtPvPCountDown( res.sessId, res.player1, res.player1SessId, res.player2, res.player2SessId );
		}

		/// <summary>
		/// There is no body to parse; the popup reacts to the command alone.
		/// </summary>
		static void OnEvtStart()
		{
			UITeamBattleRoomPopup.Instance.OnEvtStart();
		}

		static void OnEvtPvPStart()
		{
			LobbyManager.Instance.PvP.OnEvtPvPStart();
		}

		static void OnEvtOut()
		{
			// This event carries no BSON: the leaving session id is a raw int placed right after
			// the header.
			int sessId = BitConverterEx.ToInt( _buffer, TCPProtocol.HEADER_LENGTH );
			UITeamBattleRoomPopup.Instance.OnEvtOut( sessId );
		}

		static void OnEvtShare()
		{
			// The first body byte is a result code, and any nonzero value drops the event. When it
			// is zero, the BSON starts one byte later, so both the offset and the length shift by
			// 1.
			byte result = _buffer[TCPProtocol.HEADER_LENGTH];
			if( result != 0 )
			{
				return;
			}

			int bsonLength = BitConverterEx.ToUInt16( _buffer, 0 );
			NetworkPlayerInfo people = BsonHelper.Deserialize<NetworkPlayerInfo>( _buffer, TCPProtocol.HEADER_LENGTH + 1, bsonLength - TCPProtocol.HEADER_LENGTH - 1 );
			UITeamBattleRoomPopup.Instance.OnEvtShareCharacterChanged( people );
		}
	}
}
