/*
 * Keeps a static first-in, first-out list of pending network requests. Add appends a request
 * unless an identical one is already queued. RunRequest acts only on the front entry and leaves it
 * in the list, and CompleteReq removes a finished entry so the next one can run. A web request
 * only sets a retry flag on HttpManager, while a socket request parses its stored text as JSON and
 * emits it on the "data" event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JALRODEX;

namespace JALRODEX
{
		public static class NetManager
		{

				public enum NetRequestType
				{
						Unknown = 0,
						Web = 1,
						/// <summary>
						/// Socket takes the value 2 and Length takes 3.
						/// </summary>
						Socket,
						Length,
				}
				public enum NetRequestSubType
				{
						Unknown = -1,
						ReqJoin = 0,
						ReqReady = 3,
						ReqTeamJoin = 7,
						/// <summary>
						/// Takes the value 8, one after ReqTeamJoin.
						/// </summary>
						ReqOpenBattleRoomPopup,

				}


				public static string RequestHash = string.Empty;
				public static List<NetRequest> requestList = new List<NetRequest>();
				/// <summary>
				/// A request counts as queued when one with the same type, subtype and
				/// request text is already in the list.
				/// </summary>
				private static bool CheckExistRequest (NetRequest req)
				{
						// requestHash is not compared, so two requests that differ only in hash
						// count as duplicates.
						foreach (NetRequest r in requestList) {
								if (r.type == req.type && r.subType == req.subType && r.request == req.request)
										return true;
						}
						return false;
				}
				public static void Add (NetRequestType _type, string _reqString, NetRequestSubType _subType = NetRequestSubType.Unknown, string _hashKey = "")
				{
						NetRequest req = new NetRequest ();
						req.type = _type;
						req.subType = _subType;
						req.request = _reqString;
						req.requestHash = _hashKey;

						if (CheckExistRequest (req) == false) {
								Debug.Log ("Add Request !");
								requestList.Add (req);
						}
				}
				public static void RunRequest ()
				{		
						Debug.Log ("Request Count :");
						if (requestList.Count > 0) {
								// Only index 0 is handled, and it stays queued until CompleteReq
								// removes it, so a second call sends the same request again.
								NetRequest req = requestList [0];

								UIIndicator.Instance.Show (IndicatorState.Loading);

								// 2. Send Request
								if (req.type == NetRequestType.Web)
										HttpManager.Instance._retryConnect = true;
								else if (req.type == NetRequestType.Socket) {
										Debug.Log (req.request);
										SocketNetwork.Instance.Emit (JSONObject.Create (req.request), "data");
								}
						}
				}


				public static void CompleteReq (string req = "", NetRequestSubType _subType = NetRequestSubType.Unknown)
				{
						RequestHash = string.Empty;

						int count = requestList.Count;
						int targetIdx = -1;
						// Removes the first entry, in list order, whose text equals req or whose
						// subtype equals _subType. If both defaults are left, the first entry with
						// empty text or an Unknown subtype is removed.
						for (int i = 0; i < count; i++) {
								if (requestList [i].request == req) {
										targetIdx = i;
										break;
								}

								if (requestList [i].subType == _subType) {
										targetIdx = i;
										break;
								}
						}

						if (targetIdx != -1) {
								requestList.RemoveAt (targetIdx);
						}
				}

				public static void ClearAll ()
				{
						requestList.Clear ();
						RequestHash = string.Empty;
				}


				public class NetRequest
				{
						public NetRequestType type;
						public NetRequestSubType subType;
						public string requestHash = string.Empty;
						public string request = string.Empty;
				}

		}
}
