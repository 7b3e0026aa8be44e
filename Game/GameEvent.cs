/*
 * Broadcasts match data to the other clients in the Photon room as raised events: a round record
 * serialized to JSON bytes under code 0, and a gem id string under code 1, both sent reliably.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Tool;
using UnityEngine.UI;

public class GameEvent : Photon.PunBehaviour
{
		
		public static GameEvent Instance;

		// Use this for initialization

		void Awake ()
		{
			
				// Only the first instance to wake becomes Instance; any later one keeps its own
				// handlers but is not reachable through Instance.
				if (Instance == null) {
						Instance = this;
				}
		}

		void OnEnable ()
		{
				// Paired with the removal in OnDisable, so a disabled object stops receiving
				// events and is never subscribed twice.
				PhotonNetwork.OnEventCall += this.OnEvent;
		}

		void OnDisable ()
		{
				PhotonNetwork.OnEventCall -= this.OnEvent;
		}

		public void DoRaiseEvent (List<RecordPlayers> GetPlayers)
		{
				RecordInfo Record = new RecordInfo ();
				Record.room_id = PhotonNetwork.room.Name;
				Record.round = 1;
				Record.players = GetPlayers.ToArray ();

				byte[] MassageLog = Tool.ToJsonByte (Record);

				PhotonNetwork.RaiseEvent (0, MassageLog, true,null);
		}

		// Update is called once per frame
		void Update ()
		{
				if (Input.GetKeyDown (KeyCode.Q)) {

						DoUseGEMEvent ("c1020");
				}

		}

		public void DoUseGEMEvent (string gemID)
		{
				PhotonNetwork.RaiseEvent (1, gemID, true, null);
		}

		private void OnEvent (byte eventCode, object content, int senderID)
		{
		}
}
