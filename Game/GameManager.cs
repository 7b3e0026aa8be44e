/*
 * Runs one networked match of a hidden-role card game over Photon, on every client. waitPlayerList
 * spawns this client's player object, and the master client adds AI seats until the room is full.
 * It then places every seat around the table relative to the local player, and the master shuffles
 * and deals by RPC. Turns move by NextPlayerTurn on one client, followed by the NextPlayer and
 * StatusGaming RPCs to all. Each card effect is a chain of RPCs: the affected human client acts
 * through MyCard, while the master client acts for AI seats through Server_Player. Shared counters
 * such as isSkillOKnum, isOKBigPanic, WhisperSum, KeepPlayerIndex and PanicCard grow with each RPC
 * until they reach a player count, which fires the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using EZCameraShake;

/// <summary>
/// Needs a PhotonView on the same GameObject, because Awake fetches it and every RPC in this class
/// is sent and received through it.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first GameManager that wakes; a later instance leaves it unchanged.
    /// </summary>
    public static GameManager Instance;

    public GameObject GameTips;
    public Animator CardAnim;
    public Animator Judgement_Anim;
    public Animator SkillBar;
    public PhotonView photonView;
    public Camera BGCamera;
    /// <summary>
    /// waitPlayerList blocks until its Count equals the room's PlayerCount and then MaxPlayers.
    /// Every per-seat lookup below scans it, matching Server_Player.PlayerID.
    /// </summary>
    [HideInInspector] public List<GameObject> PlayerList = new List<GameObject>();
    public CanvasMask _CanvasMask;

    public Text PlayerID_te;
    public Text GameStatus_txt;

    public GameObject yourTurn;

    public GameObject StartPanel;

    public GameObject endPanel;

    public GameObject ShowCardPanel;
    public GameObject PanicUI;
    public GameObject DevilsDealBoxUI;
    public GameObject Operatingtips;

    public GameObject FinishAnim_Panel;
    public GameObject ShowCardUI;

    /// <summary>
    /// Set to Gaming by the StatusGaming RPC and to EndGame by the three ending paths: judgment,
    /// witch escape and accusing the witch.
    /// </summary>
    [HideInInspector] public GameStatus status;
    /// <summary>
    /// Which ending was reached; it is handed to EndPanel.EndingTheGame together with the winning
    /// seat.
    /// </summary>
    [HideInInspector] public WinKind winKind;
    /// <summary>
    /// waitChangeCard waits for this flag before adding the swapped card; this class only reads it.
    /// </summary>
    [HideInInspector] public bool DevilsDealChangeFinsh;
    /// <summary>
    /// Set true in NextPlayer only on the client whose human seat has the turn and has at least one
    /// playable card.
    /// </summary>
    [HideInInspector] public bool CanShowCards;
    /// <summary>
    /// The accuser's seat, taken from the Allegations RPC. Once the card is revealed, its client
    /// (or the master for an AI accuser) advances the turn, and it is passed as the winner when the
    /// card is the witch.
    /// </summary>
    [HideInInspector] public int AllegationsStartPlayer;
    /// <summary>
    /// The seat that played Devil's Deal; waitChangeCard uses it to pick which client must end the
    /// turn.
    /// </summary>
    [HideInInspector] public int DevilsDealStartPlayer;
    /// <summary>
    /// This client's swap partner for Devil's Deal. On the starter's client it ends as the selected
    /// seat; on the chosen client it is the starter.
    /// </summary>
    [HideInInspector] public int DevilsDealPlayerID;
    /// <summary>
    /// The seat that played Judgment; AnimJudgmentWin passes it, not the judged seat, to
    /// EndingTheGame.
    /// </summary>
    [HideInInspector] public int JudgmentStartPlayer;
    /// <summary>
    /// The seat whose turn it is, in the range 1 to PlayerList.Count. Each client holds its own
    /// copy, which the NextPlayer RPC overwrites with the sender's value.
    /// </summary>
    [HideInInspector] public int NowPlayer;
    /// <summary>
    /// Votes to play again; SendMasterKeepGame reloads the scene once this reaches MaxPlayers.
    /// </summary>
    [HideInInspector] public int KeepPlayerIndex;
    /// <summary>
    /// How many Panic cards the collecting seat still expects. WaitPanic sets it to MaxPlayers, and
    /// each seat that sends CardType.None lowers it by one.
    /// </summary>
    [HideInInspector] public int PanicCard;
    /// <summary>
    /// Whisper completions counted by WhisperReturnFirstPlayer; WhisperSendPlayerPanicEnd resets it
    /// to 0.
    /// </summary>
    [HideInInspector] public int WhisperSum;

    /// <summary>
    /// Chosen by the master in waitPlayerList and copied to the other clients by
    /// SendRandomAiPlayerNameIndex.
    /// </summary>
    [HideInInspector] public int RandomAiPlayerNameIndex;

    /// <summary>
    /// Local position of the seat the camera turns toward. It is left unchanged when StartRotate
    /// finds no matching seat.
    /// </summary>
    private Vector3 AnimTarget;
    private string AllegationsPlayerName;
    /// <summary>
    /// Filled only on the master client, from CardGroup, then grown and reordered by Shuffle before
    /// dealing.
    /// </summary>
    private List<int> StartGroup = new List<int>();
    /// <summary>
    /// Draw pile for the random extra cards; Shuffle removes each card it takes, so none is drawn
    /// twice.
    /// </summary>
    private List<int> RandomGroup = new List<int>();
    /// <summary>
    /// End-of-match records, cleared in Start. Once the list has one entry per connected human
    /// (PlayerCount), it is raised as a single event.
    /// </summary>
    private List<RecordPlayers> _recordPlayers = new List<RecordPlayers>();

    public Transform PlayerParent;
    /// <summary>
    /// Seat anchors. Index 0 is always the local player; other seats start at the index from
    /// StartPlayerSet and go up by one per seat.
    /// </summary>
    public Transform[] PlayerTransform;
    public Text[] StatusInfo;

    //skillbar
    private int isSkillOKnum;
    /// <summary>
    /// Acknowledgements of the BigPanicReturnFirstPlayer RPC. Only the master's count matters,
    /// since that RPC targets the master client.
    /// </summary>
    private int isOKBigPanic;

    private void Awake()
    {
        //設單例
        if (Instance == null)
            Instance = this;
        // Cached before Start runs, because every photonView.RPC call below goes through this
        // reference.
        photonView = gameObject.GetComponent<PhotonView>();
        // Stops the current background track; waitPlayerList starts MUSIC_GAME once all seats
        // exist.
        AudioManager.Manager._backgroundMusic.Stop();
    }

    void Start()
    {
        Debug.Log("Game is ready!");
        // Reads the RoomVoice room property, so the room must already be joined when this scene
        // starts.
        JoinTheVoiceRoom();
        StartCoroutine(waitPlayerList());
        // Counts matches played in this session. The ending coroutines compare it with the
        // GameTimes room property to hide the Yes/No buttons until the last match.
        GamePlayerScore.Instance.ThisGameTimes++;
        Debug.Log("ThisGame" + GamePlayerScore.Instance.ThisGameTimes);
        PlayerID_te.text = PhotonNetwork.player.NickName;
        GamePlayerScore.Instance.IamMS = false;
        // A reloaded scene starts with no end records, so EndRecord counts only this match's
        // reports.
        _recordPlayers.Clear();
    }

    IEnumerator waitPlayerList()
    {
        // Waits a fixed two seconds before spawning the local player object.
        yield return new WaitForSeconds(2);
        // PhotonNetwork.Instantiate creates the object on every client. isMine is set only on this
        // client's copy, which is how later code tells the local seat apart.
        GameObject player = PhotonNetwork.Instantiate("Server_Player", new Vector3(0, 0, 0), Quaternion.identity, 0);
        player.GetComponent<Server_Player>().isMine = true;
        // Waits until every connected human's player object is in PlayerList.
        yield return new WaitUntil(() => PlayerList.Count == PhotonNetwork.room.PlayerCount);
        if (PhotonNetwork.player.IsMasterClient)
        {
            // The integer overload of Random.Range excludes its upper bound, so the index is 0 to
            // 18.
            RandomAiPlayerNameIndex = UnityEngine.Random.Range(0, 19);
            photonView.RPC("SendRandomAiPlayerNameIndex", PhotonTargets.Others, RandomAiPlayerNameIndex);

            // One AI per empty slot. PlayerCount counts only connected players, so with MaxPlayers
            // 5 and 3 humans this spawns 2 AI seats.
            for (int i = 0; i < PhotonNetwork.room.MaxPlayers - PhotonNetwork.room.PlayerCount; i++)
            {
                GameObject go = PhotonNetwork.Instantiate("AIPlayer", new Vector3(0, 0, 0), Quaternion.identity, 0);
                // The AI flag is set after a 0.1 second wait, and only on this client's copy of
                // the AI object.
                yield return new WaitForSeconds(0.1f);
                go.GetComponent<Server_Player>().isAIPlayer = true;
            }
        }
        // Now waits for the AI objects as well, until the table is full.
        yield return new WaitUntil(() => PlayerList.Count == PhotonNetwork.room.MaxPlayers);
        yield return new WaitForSeconds(1);
        _CanvasMask.IsStart = true;

        AudioManager.Manager.ChangeBGMusic("MUSIC_GAME");

        // First PlayerTransform index for the seat after the local one: 4 for three players, 3 for
        // four, 2 for five or six. PlayerTransform must reach that index plus the other seats, for
        // example index 5 with four players.
        int PlayerIndex = StartPlayerSet(PhotonNetwork.room.MaxPlayers);
        // ID of the seat that follows the local player, wrapping from PlayerList.Count back to 1.
        int PlayerNext = StartSetPlayer(PhotonNetwork.player.ID);

        // The local seat always goes to PlayerTransform[0]. Each other entry of the outer loop
        // triggers one full scan for PlayerNext, so the Count-1 scans place seats local+1, local+2
        // and so on around the table. Example with four players and local ID 2: seats 3, 4 and 1
        // take indices 3, 4 and 5. Once PlayerNext wraps to the local ID it never matches again,
        // because of the isMine check.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                PlayerList[i].transform.position = PlayerTransform[0].position;
                PlayerList[i].transform.rotation = PlayerTransform[0].rotation;

                PlayerList[i].GetComponent<Server_Player>().setPlayerStartTransform(PlayerTransform[0]);
            }
            else
            {
                for (int j = 0; j < PlayerList.Count; j++)
                {
                    if (PlayerList[j].GetComponent<Server_Player>().PlayerID == PlayerNext && PlayerList[j].GetComponent<Server_Player>().isMine == false)
                    {
                        PlayerList[j].transform.position = PlayerTransform[PlayerIndex].position;
                        PlayerList[j].transform.rotation = PlayerTransform[PlayerIndex].rotation;

                        PlayerList[j].GetComponent<Server_Player>().setPlayerStartTransform(PlayerTransform[PlayerIndex]);
                        // Advancing inside the inner scan lets one pass place several seats when
                        // the list order allows; later passes then find nothing left to place.
                        PlayerNext = StartSetPlayer(PlayerNext);
                        PlayerIndex++;
                    }
                }
            }
        }
        // Only the master deals, and only after every human has sent SendSkillisOK.
        if (PhotonNetwork.player.IsMasterClient)
        {
            yield return new WaitUntil(() => isSkillOKnum == PhotonNetwork.room.PlayerCount);
            //關閉房間
            PhotonNetwork.room.IsVisible = false;
            // The starting card set depends on the RoomType room property, which is unboxed
            // directly as an int.
            StartGroup = CardGroup.Instance.getStartGroup((int)PhotonNetwork.room.CustomProperties["RoomType"]);
            RandomGroup = CardGroup.Instance.getRandomGroup();
            // Shuffle sends the dealt cards to every client by RPC, including the master itself.
            Shuffle();
        }

        //等待遊戲開始
        yield return new WaitUntil(() => isSkillOKnum == PhotonNetwork.room.PlayerCount);

        // Every client waits on the same counter before it runs GetTheCard on every seat except
        // its own.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().isMine == false)
            {
                PlayerList[i].GetComponent<Server_Player>().GetTheCard();
            }
        }
    }

    /// <summary>
    /// Maps the player count to the first non-local seat index; any count other than 3 to 6 gives
    /// 1.
    /// </summary>
    private int StartPlayerSet(int PlayerNum)
    {
        switch(PlayerNum)
        {
            case 3:
                return 4;
            case 4:
                return 3;
            case 5:
                return 2;
            case 6:
                return 2;
        }
        return 1;
    }

    /// <summary>
    /// Next seat ID with wrap-around. With 4 seats, 2 gives 3 and 4 gives 1; any ID at or above
    /// PlayerList.Count gives 1.
    /// </summary>
    private int StartSetPlayer(int Id)
    {
        int NextSet = Id;
        if (NextSet < PlayerList.Count)
        {
            NextSet++;
            return NextSet;
        }
        return 1;
    }

    void JoinTheVoiceRoom()
    {
        // Called with an empty array and null before the audio group is set from the room
        // property.
        PhotonVoiceNetwork.Client.ChangeAudioGroups(new Byte[] { }, null);
        int Voicenum = (int)PhotonNetwork.room.CustomProperties["RoomVoice"];
        // The int from RoomVoice is narrowed to a byte, so only its low 8 bits select the global
        // audio group.
        PhotonVoiceNetwork.Client.GlobalAudioGroup = (byte)Voicenum;
    }

    /// <summary>
    /// 洗牌並配發卡牌給玩家
    /// </summary>
    public void Shuffle()
    {
        // Moves RoomRandomCards cards, picked at random, from RandomGroup to StartGroup without
        // replacement. This needs RoomRandomCards to be no larger than RandomGroup.Count.
        for (int i = 0; i < (int)PhotonNetwork.room.CustomProperties["RoomRandomCards"]; i++)
        {
            int RandomIndex = UnityEngine.Random.Range(0, RandomGroup.Count);
            StartGroup.Add(RandomGroup[RandomIndex]);
            RandomGroup.RemoveAt(RandomIndex);
        }
        // Fisher–Yates shuffle: each position swaps with a random index from itself to the end, so
        // every order of StartGroup is equally likely.
        for (int storeIndex = 0; storeIndex < StartGroup.Count; storeIndex++)
        {
            int tempint = StartGroup[storeIndex];

            int randomIndex = UnityEngine.Random.Range(storeIndex, StartGroup.Count);

            StartGroup[storeIndex] = StartGroup[randomIndex];
            StartGroup[randomIndex] = tempint;
        }
        // Deals contiguous blocks of Count / MaxPlayers cards, with seat i taking block i. With 17
        // cards and 4 seats, each seat gets 4 (indices 0–3, 4–7, 8–11, 12–15), and index 16 is not
        // dealt.
        for (int i = 1; i <= PhotonNetwork.room.MaxPlayers; i++)
        {
            int sendCards = (StartGroup.Count / PhotonNetwork.room.MaxPlayers);
            List<object> cards = new List<object>();
            for (int j = (i - 1) * sendCards; j < sendCards * i; j++)
            {
                // The seat dealt TheBegin becomes NowPlayer on every client through
                // SendStartPlayer, before its hand RPC is sent.
                if (StartGroup[j] == (int)CardType.TheBegin)
                    photonView.RPC("SendStartPlayer", PhotonTargets.All, i);
                cards.Add(StartGroup[j]);
            }
            photonView.RPC("SendStartPlayerCards", PhotonTargets.All, cards.ToArray(), i);
        }
    }

    /// <summary>
    /// 會變動的NowPlayer
    /// </summary>
    public void NextPlayerTurn()
    {
        // Advances NowPlayer around the table: with 5 seats, 3 becomes 4 and 5 becomes 1.
        if (NowPlayer < PlayerList.Count)
            NowPlayer++;
        else
            NowPlayer = 1;
    }

    /// <summary>
    /// Uses this client's own Photon ID, not NowPlayer, so it returns the seat after the local
    /// player, for example 4 gives 1 with 4 seats. Whisper uses it to pick whom to draw from.
    /// </summary>
    public int NextPlayer()
    {
        int index = PhotonNetwork.player.ID;
        if (index < PlayerList.Count)
        {
            index++;
            return index;
        }
        return 1;
    }

    /// <summary>
    /// The seat before the local player, wrapping 1 to PlayerList.Count. BigPanic uses it so each
    /// client pulls cards from its upper neighbour.
    /// </summary>
    public int UpPlayer()
    {
        int index = PhotonNetwork.player.ID;
        if (index == 1)
        {
            return PlayerList.Count;
        }
        index--;
        return index;
    }

    /// <summary>
    /// PanicTurnPlayer
    /// </summary>
    List<int> PanicReturnPList(int StartPlayerID, int Sum)
    {
        // Lists Sum consecutive seat IDs from StartPlayerID with wrap-around. Starting at 3 with
        // Sum 4 and 4 seats gives 3, 4, 1, 2. A start above Count makes the first entry 1.
        List<int> PanicList = new List<int>();
        int i = StartPlayerID;

        for (int a = 0; a < Sum; a++)
        {
            if (i <= PlayerList.Count)
            {
                PanicList.Add(i);
                i++;
            }
            else
            {
                i = 1;
                PanicList.Add(i);
                i++;
            }
        }
        return PanicList;
    }


    /// <summary>
    /// Pads or truncates the collected cards to exactly one per seat, filling gaps with
    /// CardType.None. With 4 seats and 3 cards, one seat receives None. Each entry is unboxed as
    /// int, so the list must hold boxed ints.
    /// </summary>
    List<int> PanicShuffle(List<object> Cards)
    {
        List<int> list = new List<int>();
        list.Clear();
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (i < Cards.Count)
            {
                list.Add((int)Cards[i]);
            }
            else if (i >= Cards.Count)
            {
                list.Add((int)CardType.None);
            }
        }
        // Same Fisher–Yates pass as in Shuffle, so which seat receives the None slot is random.
        for (int i = 0; i < list.Count; i++)
        {
            int temp = list[i];
            int randomIndex = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
        return list;
    }

    //--------------- PunRPC function ---------------
    #region

    [PunRPC]
    void SendRandomAiPlayerNameIndex(int NameIndex, PhotonMessageInfo info)
    {
        // Non-master clients receive the master's random AI name index here.
        RandomAiPlayerNameIndex = NameIndex;
    }

    [PunRPC]
    void SendSkillisOK(PhotonMessageInfo info)
    {
        // Runs on every client that receives it. Both waits in waitPlayerList compare this against
        // the room's PlayerCount.
        isSkillOKnum++;
    }

    [PunRPC]
    void SendStartPlayerCards(object[] Cards, int playerID, PhotonMessageInfo info)
    {
        // Each client keeps its own seat's hand in DealController. For every other seat, AI or
        // remote human, it appends the cards to that object's AiCards.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                DealController.Instance.StartCards = Cards;
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isMine == false)
            {
                PlayerList[i].GetComponent<Server_Player>().AiCards.AddRange(Cards);
            }
        }
    }

    [PunRPC]
    void SendStartPlayer(int StartPlayerID, PhotonMessageInfo info)
    {
        // Sets the first turn to the seat holding TheBegin; no turn is started here.
        NowPlayer = StartPlayerID;
    }

    //當輪到別人出牌時，等別人出牌結束所要做的動作
    [PunRPC]
    void SendEndShowCards(int PlayerID, PhotonMessageInfo info)
    {
        // Plays the card animation and hides the timer for the seat that finished.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == PlayerID)
            {
                server_Player.ServerPlayerAnim("playcard");
                server_Player.PlayerTime.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// only for your next player
    /// </summary>
    IEnumerator WaitNextPlayer(int _playerID)
    {
        // Auto-pass for a human with nothing playable. After four seconds it advances the turn
        // from this client's NowPlayer and announces it to all.
        yield return new WaitForSeconds(4);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == _playerID)
            {
                server_Player.ServerPlayerAnim("playcard");
            }
        }
        NextPlayerTurn();
        // Reports this client's own ID as finished; NextPlayer only runs this coroutine on the
        // client whose ID matches the turn.
        photonView.RPC("SendEndShowCards", PhotonTargets.All, PhotonNetwork.player.ID);
        photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
        photonView.RPC("StatusGaming", PhotonTargets.All);
    }

    IEnumerator AIWaitNextPlayer(Server_Player AiPlayer)
    {
        // Same four-second pass for an AI seat whose hand and covered cards are both empty.
        yield return new WaitForSeconds(4);
        AiPlayer.ServerPlayerAnim("playcard");
        NextPlayerTurn();
        photonView.RPC("SendEndShowCards", PhotonTargets.All, AiPlayer.PlayerID);
        photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
        photonView.RPC("StatusGaming", PhotonTargets.All);
    }

    [PunRPC]
    void NextPlayer(int PlayerID, PhotonMessageInfo info)
    {
        NowPlayer = PlayerID;
        // Ends false when the seat to move is a human and stays true for an AI seat. The first
        // branch below handles human turns, and the else branch handles AI turns.
        bool isPlayerTurn = true;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == NowPlayer && !PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                isPlayerTurn = false;
            }
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == NowPlayer)
            {
                // Every client starts the on-screen timer for the seat that now has the turn.
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTime();
            }
        }

        if (!isPlayerTurn)
        {
            // Only the client that owns the human seat acts; the others just turn their camera
            // toward it.
            if (PhotonNetwork.player.ID == PlayerID)
            {
                // With no playable card, the turn passes automatically after the delay in
                // WaitNextPlayer.
                if (!MyCard.Instance.CheckMyCard())
                {
                    NowPlayer = PlayerID;
                    StartCoroutine(WaitNextPlayer(PlayerID));
                }
                else
                {
                    ShowCardPanel.SetActive(true);
                    StartCoroutine(AnimyourTurn(PlayerID));
                    CanShowCards = true;
                }
            }
            else
            {
                NowPlayer = PlayerID;
                ShowCardRotation(PlayerID);
            }
        }
        else
        {
            // On an AI turn, this branch runs on every client that receives the RPC, not only the
            // master.
            ShowCardRotation(PlayerID);
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().PlayerID == NowPlayer && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    // An AI with any card, in hand or covered, plays through AIPlayer; one with
                    // none passes after four seconds.
                    if (PlayerList[i].GetComponent<Server_Player>().AiCards.Count + PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count != 0)
                    {
                        PlayerList[i].GetComponent<Server_Player>().AIPlayer();
                    }
                    else
                    {
                        StartCoroutine(AIWaitNextPlayer(PlayerList[i].GetComponent<Server_Player>()));
                    }
                }
            }
        }
    }

    IEnumerator AnimyourTurn(int PlayerID)
    {
        // Pulls the camera back in 0.01 steps of z, tilting 0.15° up and widening FOV by 0.1 each
        // step, until z is at or below 0. From z 0.15 this takes 15 steps: −2.25° of pitch and
        // +1.5 of FOV. WaitForSeconds lasts at least a frame, so the speed depends on frame rate.
        while (BGCamera.transform.localPosition.z > 0)
        {
            BGCamera.transform.localPosition += new Vector3(0, 0, -0.01f);
            BGCamera.transform.eulerAngles += new Vector3(-0.15f, 0, 0);
            BGCamera.fieldOfView += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.2f);
        // Holds until any card-info animation is 95% through, so the turn banner does not overlap
        // it.
        if (ShowCardInfo.Instance.gameObject.activeSelf)
            yield return new WaitUntil(() => ShowCardInfo.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95);
        TimeManager.manager.Countdown();
        yourTurn.SetActive(true);
        // Card selection opens once the turn banner is 10% through its animation.
        yield return new WaitUntil(() => yourTurn.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1);
        NowPlayer = PlayerID;
        MyCard.Instance.SelectCards();
    }

    [PunRPC]
    void StatusGaming(PhotonMessageInfo info)
    {
        status = GameStatus.Gaming;
        // Always sent right after NextPlayer, so each client refreshes its player-type state for
        // the new turn.
        MyCard.Instance.SelectPlayerType();
    }

    /// <summary>
    /// 按按鈕後 送事件 + 卡片物件
    /// </summary>
    [PunRPC]
    void ShowCardToPanel(int SpriteIndex, int toPlayer, int SendID, PhotonMessageInfo info)
    {
        // Each receiving client rebroadcasts its own hand and covered counts, so every seat
        // display is refreshed after a card is shown.
        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        SelectUIT_txt(SpriteIndex);
        ShowCardInfo.Instance.SelectGameStatusInfo(SendID, toPlayer, (CardType)SpriteIndex);
        AudioManager.Manager.PlaySoundEffect("AUDIO_SHOW_Card");
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // Matches only the local seat, and only when this client did not play the card; the
            // player who sent it sees no popup from this path.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID != SendID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                ShowCardInfo.Instance.ShowCard(SendID, toPlayer, (CardType)SpriteIndex);
                SelectServer_Player(SendID, SpriteIndex);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // The master also broadcasts the counts of an AI that played the card, since no
                // human client owns that hand.
                photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
            }
        }
    }

    /// <summary>
    /// MS call all client reload scene
    /// </summary>
    [PunRPC]
    void SendMasterKeepGame(PhotonMessageInfo info)
    {
        // Any client that receives a vote counts it; the reload RPC is sent from there to
        // everyone.
        KeepPlayerIndex++;

        // The AI seats agree once, with the first vote.
        if (KeepPlayerIndex == 1)
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                KeepPlayerIndex++;
            }
        }
        // Example with 4 seats and 2 AI: the first vote makes the count 1 plus 2 AI, which is 3;
        // the second vote reaches 4 and reloads the scene.
        if (KeepPlayerIndex >= PhotonNetwork.room.MaxPlayers)
        {
            photonView.RPC("AllPlayerReloadScene", PhotonTargets.All);
        }
    }

    [PunRPC]
    void SendAllJudgmentWin(int SendID, PhotonMessageInfo info)
    {
        StartCoroutine(AnimJudgmentWin(SendID));
    }

    /// <summary>
    /// Runs on every client. The Fail child of FinishAnim_Panel must have a Text as its first child
    /// and an Animator.
    /// </summary>
    IEnumerator AnimJudgmentWin(int PlayerID)
    {
        SkillBar.SetTrigger("Barrun");
        FinishAnim_Panel.SetActive(true);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == PlayerID)
            {
                // Shows the nickname of the seat given by the RPC; if no seat matches, the label
                // keeps its previous text.
                FinishAnim_Panel.transform.Find("Fail").GetChild(0).GetComponent<Text>().text = "玩家 " + server_Player.PlayerNickname + " 是女巫脫逃失敗";
            }
        }
        FinishAnim_Panel.transform.Find("Fail").gameObject.SetActive(true);
        AudioManager.Manager.PlaySoundEffect("AUDIO_WITCH_LOSE");
        // The end panel opens once the failure animation is 15% through.
        yield return new WaitUntil(() => FinishAnim_Panel.transform.Find("Fail").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15);
        status = GameStatus.EndGame;
        winKind = WinKind.JudgmentWin;
        endPanel.SetActive(true);
        // Before the session's last match, the Yes/No buttons are hidden.
        if (GamePlayerScore.Instance.ThisGameTimes < (int)PhotonNetwork.room.CustomProperties["GameTimes"])
        {
            EndPanel.Instance.Yes_btn.gameObject.SetActive(false);
            EndPanel.Instance.No_btn.gameObject.SetActive(false);
        }
        // Credits the seat that played Judgment, not the seat named in the banner.
        EndPanel.Instance.EndingTheGame(JudgmentStartPlayer, winKind);

    }

    [PunRPC]
    void SendAllWitchWin(int SendID, PhotonMessageInfo info)
    {
        StartCoroutine(AnimWitchWin(SendID));
    }

    /// <summary>
    /// Same sequence as AnimJudgmentWin, but with the Success child and WitchWin, and it credits
    /// the escaping seat itself.
    /// </summary>
    IEnumerator AnimWitchWin(int PlayerID)
    {
        SkillBar.SetTrigger("Barrun");
        FinishAnim_Panel.SetActive(true);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == PlayerID)
            {
                FinishAnim_Panel.transform.Find("Success").GetChild(0).GetComponent<Text>().text = "玩家 " + server_Player.PlayerNickname + " 是女巫成功脫逃";
            }
        }
        FinishAnim_Panel.SetActive(true);
        FinishAnim_Panel.transform.Find("Success").gameObject.SetActive(true);
        AudioManager.Manager.PlaySoundEffect("AUDIO_WITCH_WIN");
        yield return new WaitUntil(() => FinishAnim_Panel.transform.Find("Success").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15);
        status = GameStatus.EndGame;
        winKind = WinKind.WitchWin;
        endPanel.SetActive(true);
        if (GamePlayerScore.Instance.ThisGameTimes < (int)PhotonNetwork.room.CustomProperties["GameTimes"])
        {
            EndPanel.Instance.Yes_btn.gameObject.SetActive(false);
            EndPanel.Instance.No_btn.gameObject.SetActive(false);
        }
        EndPanel.Instance.EndingTheGame(PlayerID, winKind);
    }

    [PunRPC]
    void AllPlayerReloadScene(PhotonMessageInfo info)
    {
        // Reloads the game scene on every client; Start then runs again and increments
        // ThisGameTimes.
        PhotonNetwork.LoadLevel("GameUI");
    }

    [PunRPC]
    void AllPlayerRemoveRoom(PhotonMessageInfo info)
    {
        // LeaveRoom is asynchronous, so the menu scene loads only after inRoom turns false.
        PhotonNetwork.LeaveRoom();
        StartCoroutine(RemoveRoom());
    }

    IEnumerator RemoveRoom()
    {
        yield return new WaitUntil(() => PhotonNetwork.inRoom == false);
        PhotonNetwork.LoadLevel("MainUI");
    }


    [PunRPC]
    void SelectPlayerCards(int SendID, int PlayerCardsCount, int PlayerCoverCards, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == SendID)
            {
                // Updates only the card-count display for one seat on this client.
                server_Player.SetPlayerCardsList(PlayerCardsCount, PlayerCoverCards);
            }
        }
    }

    /// <summary>
    /// 當非輪到你出牌時，執行鏡頭轉向出牌玩家的動作
    /// </summary>
    public void ShowCardRotation(int _playerID)
    {
        // Every client calls this for the acting seat, so all cameras face whoever moves.
        StartCoroutine(StartRotate(_playerID));
    }

    IEnumerator StartRotate(int _playerID)
    {
        // A one-second delay lets the previous move's animations start first.
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == _playerID)
            {
                // Uses the seat's local position, compared with the camera parent's local position
                // below, so both must share a parent space for the angle to be right.
                AnimTarget = server_Player.transform.localPosition;
                server_Player.ServerPlayerAnim("thinking");
            }
        }
        // Target yaw is the Y Euler angle of the direction from the camera rig to the seat, in the
        // range 0 to 360.
        Vector3 relativePos = AnimTarget - BGCamera.transform.parent.transform.localPosition;
        Quaternion Rotation = Quaternion.LookRotation(relativePos);
        Vector3 Angles = Rotation.eulerAngles;
        float anglesY = Angles.y;
        float CamY = BGCamera.transform.parent.localEulerAngles.y;

        // Same pull-back as AnimyourTurn, so the camera always leaves z 0 before it turns.
        while (BGCamera.transform.localPosition.z > 0)
        {
            BGCamera.transform.localPosition += new Vector3(0, 0, -0.01f);
            BGCamera.transform.eulerAngles += new Vector3(-0.15f, 0, 0);
            BGCamera.fieldOfView += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }

        // Turns 1° per step toward the target without wrapping. Going from 30° to 90° takes 60
        // steps, and the scene and dust turn 0.5° and 0.85° per step, that is 30° and 51°. From
        // 350° to 10° the else branch below counts down through 340 steps.
        if (CamY < anglesY)
        {
            // This loop reads the parent's actual angle, while the descending loop below tests
            // CamY.
            while (BGCamera.transform.parent.localEulerAngles.y < anglesY)
            {
                CamY += 1;
                RotateBGCam.Instance.rotX = CamY;
                RotateBGCam.Instance.rotScene = RotateBGCam.Instance.Scene_Center.transform.localEulerAngles.y + 0.5f;
                RotateBGCam.Instance.rotDust = RotateBGCam.Instance.BG_dust.transform.localEulerAngles.y + 0.85f;
                BGCamera.transform.parent.eulerAngles = new Vector3(0, CamY, 0);
                RotateBGCam.Instance.Scene_Center.transform.eulerAngles = new Vector3(0, RotateBGCam.Instance.rotScene, 0);
                RotateBGCam.Instance.BG_dust.transform.eulerAngles = new Vector3(0, RotateBGCam.Instance.rotDust, 0);
                yield return new WaitForSeconds(0.01f);
            }
            // Pushes back in until z reaches 0.15, undoing the pitch and FOV changes from the
            // pull-back.
            while (BGCamera.transform.localPosition.z < 0.15)
            {
                BGCamera.transform.localPosition += new Vector3(0, 0, 0.01f);
                BGCamera.transform.eulerAngles += new Vector3(0.15f, 0, 0);
                BGCamera.fieldOfView -= 0.1f;
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            while (CamY > anglesY)
            {
                CamY -= 1;
                RotateBGCam.Instance.rotX = CamY;
                RotateBGCam.Instance.rotScene = RotateBGCam.Instance.Scene_Center.transform.localEulerAngles.y - 0.5f;
                RotateBGCam.Instance.rotDust = RotateBGCam.Instance.BG_dust.transform.localEulerAngles.y - 0.85f;
                BGCamera.transform.parent.eulerAngles = new Vector3(0, CamY, 0);
                RotateBGCam.Instance.Scene_Center.transform.eulerAngles = new Vector3(0, RotateBGCam.Instance.rotScene, 0);
                RotateBGCam.Instance.BG_dust.transform.eulerAngles = new Vector3(0, RotateBGCam.Instance.rotDust, 0);
                yield return new WaitForSeconds(0.01f);
            }
            while (BGCamera.transform.localPosition.z < 0.15)
            {
                BGCamera.transform.localPosition += new Vector3(0, 0, 0.01f);
                BGCamera.transform.eulerAngles += new Vector3(0.15f, 0, 0);
                BGCamera.fieldOfView -= 0.1f;
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    [PunRPC]
    void Allegations(int PlayerID, int SendID, PhotonMessageInfo info)
    {
        // Every client records the accuser, so whichever client owns that seat can end the turn
        // once the card is revealed.
        AllegationsStartPlayer = SendID;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // The accused human's own client chooses which card to reveal.
                MyCard.Instance.AllegationsCards();
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // For an accused AI, only the master client acts.
                PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
            }
        }
    }

    [PunRPC]
    void AllegationsToALL(int PlayerID, int _CardType, PhotonMessageInfo info)
    {
        StartCoroutine(Allegations(PlayerID, _CardType));
    }

    /// <summary>
    /// Runs on every client after the accused seat reveals its card type.
    /// </summary>
    IEnumerator Allegations(int PlayerID, int _CardType)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID)
            {
                AllegationsPlayerName = PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
        // A one-second pause before the result is shown.
        yield return new WaitForSeconds(1f);
        // Each branch except Witch shows a tip naming the accused, with shake and sound. A Witch
        // reveal ends the match instead.
        if (_CardType == (int)CardType.WitchControl)
        {
            Operatingtips.SetActive(true);
            Operatingtips.transform.GetChild(0).GetComponent<Text>().text = AllegationsPlayerName + " 是魔僕!";
            MyCard.Instance.PublicCardAnim("AllegationsStart");
            CameraShaker.Instance.ShakeOnce(0.08f, 6, 0.1f, 1f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_BE_ACCUSED");
        }
        else if (_CardType == (int)CardType.Villager)
        {
            Operatingtips.SetActive(true);
            Operatingtips.transform.GetChild(0).GetComponent<Text>().text = AllegationsPlayerName + " 是鄉民!";
            MyCard.Instance.PublicCardAnim("AllegationsStart");
            CameraShaker.Instance.ShakeOnce(0.08f, 6, 0.1f, 1f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_BE_ACCUSED");
        }
        else if (_CardType == (int)CardType.Witch)
        {
            // Status is set to EndGame before the animation, so the turn is not passed below.
            status = GameStatus.EndGame;
            winKind = WinKind.AllegationsWin;
            SkillBar.SetTrigger("Barrun");
            FinishAnim_Panel.SetActive(true);
            FinishAnim_Panel.transform.Find("Fail").GetChild(0).GetComponent<Text>().text = "玩家 " + AllegationsPlayerName + " 是女巫脫逃失敗";
            FinishAnim_Panel.transform.Find("Fail").gameObject.SetActive(true);
            AudioManager.Manager.PlaySoundEffect("AUDIO_WITCH_LOSE");
            yield return new WaitUntil(() => FinishAnim_Panel.transform.Find("Fail").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15);
            endPanel.SetActive(true);
            if (GamePlayerScore.Instance.ThisGameTimes < (int)PhotonNetwork.room.CustomProperties["GameTimes"])
            {
                EndPanel.Instance.Yes_btn.gameObject.SetActive(false);
                EndPanel.Instance.No_btn.gameObject.SetActive(false);
            }
            // The accuser is credited with the AllegationsWin.
            EndPanel.Instance.EndingTheGame(AllegationsStartPlayer, winKind);
        }
        else if (_CardType == (int)CardType.Devil)
        {
            // Devil also adds a gem line to the card info, then shows the same text as the default
            // branch.
            ShowCardInfo.Instance.AddGemInfo("<color=#c54fb3> 使用易容女巫</color>");
            Operatingtips.SetActive(true);
            Operatingtips.transform.GetChild(0).GetComponent<Text>().text = AllegationsPlayerName + " 沒有腳色卡!";
            MyCard.Instance.PublicCardAnim("AllegationsStart");
            CameraShaker.Instance.ShakeOnce(0.08f, 6, 0.1f, 1f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_BE_ACCUSED");
        }
        else
        {
            Operatingtips.SetActive(true);
            Operatingtips.transform.GetChild(0).GetComponent<Text>().text = AllegationsPlayerName + " 沒有腳色卡!";
            MyCard.Instance.PublicCardAnim("AllegationsStart");
            CameraShaker.Instance.ShakeOnce(0.08f, 6, 0.1f, 1f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_BE_ACCUSED");
        }


        // Only the accuser's client (or the master when the accuser is an AI) advances the turn,
        // which keeps NextPlayer from being sent twice.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (_CardType != (int)CardType.Witch)
            {
                // SelectPlayer is cleared so the next targeted card starts with no seat chosen.
                if (PlayerList[i].GetComponent<Server_Player>().PlayerID == AllegationsStartPlayer && PlayerList[i].GetComponent<Server_Player>().isMine)
                {
                    NextPlayerTurn();
                    photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                    photonView.RPC("StatusGaming", PhotonTargets.All);
                    RotateBGCam.Instance.SelectPlayer = 0;
                }
                else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == AllegationsStartPlayer && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
                {
                    NextPlayerTurn();
                    photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                    photonView.RPC("StatusGaming", PhotonTargets.All);
                    RotateBGCam.Instance.SelectPlayer = 0;
                }
            }
        }
    }

    [PunRPC]
    void WitchTemptation(int PlayerID, int SendID, PhotonMessageInfo info)
    {
        Debug.Log("WitchTemptaion ToPlayer:" + PlayerID + " SendID" + SendID);
        // Every client records the tempted seat before the loop.
        Cardeffect_WitchT.Instance.WitchT_PlayerID = PlayerID;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendID)
            {
                // The seat that played the card gets the double-length timer on every client.
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTwoTime();
            }
            // When the target is this client's own seat, MyCard handles it. The inner loop calls
            // the handler once for each entry whose ID equals SendID.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                for (int j = 0; j < PlayerList.Count; j++)
                {
                    if (PlayerList[j].GetComponent<Server_Player>().PlayerID == SendID)
                    {
                        // This checks the target seat object's own AI flag and picks the AI or
                        // human handler accordingly.
                        if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                        {
                            MyCard.Instance.WitchTemptationToAI(SendID);
                        }
                        else
                        {
                            MyCard.Instance.WitchTemptationCards(SendID);
                        }

                    }
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // For an AI target, the master sends back only its uncovered AiCards; covered
                // cards are not included.
                List<object> cards = new List<object>();
                for (int j = 0; j < PlayerList[i].GetComponent<Server_Player>().AiCards.Count; j++)
                {
                    cards.Add(PlayerList[i].GetComponent<Server_Player>().AiCards[j]);
                }
                photonView.RPC("WitchTemptationReturnToPlayer", PhotonTargets.All, SendID, cards.ToArray());
            }
        }

    }

    [PunRPC]
    void WitchTemptationReturnToPlayer(int ToPlayerID, object[] data, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // The human who played Temptation sees the target's cards and the effect timer
                // starts.
                Cardeffect_WitchT.Instance.FlipCard(data);
                TimeManager.manager.Effect_bool = true;
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // For an AI player of Temptation, the master stores the returned hand and runs
                // AIKeepPlayer.
                PlayerList[i].GetComponent<Server_Player>().tmpSendCards.Clear();
                PlayerList[i].GetComponent<Server_Player>().tmpSendCards.AddRange(data);
                PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
            }
        }
    }

    [PunRPC]
    void WitchTemptationPlayerCover(int PlayerID, int CardNumber, PhotonMessageInfo info)
    {
        // Clears the chosen seat first, so later targeted cards start with no selection.
        RotateBGCam.Instance.SelectPlayer = 0;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                MyCard.Instance.WitchTemptationCoverCards(CardNumber);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // Index CardNumber moves from the AI's hand to its covered pile; an out-of-range
                // index is ignored.
                if (CardNumber >= 0 && CardNumber < PlayerList[i].GetComponent<Server_Player>().AiCards.Count)
                {
                    PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Add(PlayerList[i].GetComponent<Server_Player>().AiCards[CardNumber]);
                    PlayerList[i].GetComponent<Server_Player>().AiCards.RemoveAt(CardNumber);
                }
            }
        }

        // Every client rebroadcasts its own counts after the cover, and the master also sends
        // every AI seat's counts.
        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if(PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
                }
            }
        }
    }

    [PunRPC]
    void Panic(int SendID, PhotonMessageInfo info)
    {
        StartCoroutine(WaitPanic(SendID));
    }

    IEnumerator WaitPanic(int sendID)
    {
        // Waits half a second, then for any card-info animation to reach 95%, before starting the
        // Panic UI.
        yield return new WaitForSeconds(0.5f);
        //等待技能卡片訊息結束
        if (ShowCardInfo.Instance.gameObject.activeSelf)
            yield return new WaitUntil(() => ShowCardInfo.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95);
        // The effect timer runs only for a client that still has cards, in hand or covered.
        if (MyCard.Instance.MyCards.Count != 0 || MyCard.Instance.CoverCards.Count != 0)
        {
            TimeManager.manager.Effect_bool = true;
        }
        // The collecting seat expects one card per seat at first; seats that send None lower this.
        PanicCard = PhotonNetwork.room.MaxPlayers;
        Cardeffect_Panic.Instance.PanicPlayerID = sendID;
        MyCard.Instance.PanicAllCards();
        ShowCardPanel.SetActive(false);
        PanicUI.SetActive(true);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // The master runs AIKeepPlayer for every AI seat so they also contribute a card.
            if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
            }
        }
    }

    [PunRPC]
    void PanicSendCardToFirstPlayer(int playerID, CardType cardType, int SendID, PhotonMessageInfo info)
    {
        // Every client records which seat has handed in a card, for the face-down display.
        Cardeffect_Panic.Instance.TurnCards.Add(SendID);
        PanicCards.Instance.SelectPrefabTurnCards();
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // Only the collecting seat's client, or the master for an AI collector, counts the
            // incoming card.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                if (cardType != CardType.None)
                {
                    Cardeffect_Panic.Instance.PanicCardList.Add((int)cardType);
                }
                else
                {
                    PanicCard--;
                }
                // The shuffle starts once the real cards received match the expected count. With 4
                // seats where one sends None, PanicCard drops to 3 and the third real card
                // triggers it.
                if (Cardeffect_Panic.Instance.PanicCardList.Count >= PanicCard)
                {
                    photonView.RPC("PanicStartShuffle", PhotonTargets.All);
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.isMasterClient)
            {
                if (cardType != CardType.None)
                {
                    Cardeffect_Panic.Instance.PanicCardList.Add((int)cardType);
                }
                else
                {
                    PanicCard--;
                }
                if (Cardeffect_Panic.Instance.PanicCardList.Count >= PanicCard)
                {
                    photonView.RPC("PanicStartShuffle", PhotonTargets.All);
                }
            }
        }
    }

    [PunRPC]
    void PanicStartShuffle()
    {
        PanicCards.Instance.PublicAnimShuffle();
    }

    public void PanicEndShuffle(int playerID)
    {
        // Called on the collecting client. The collected cards are padded to one per seat and
        // shuffled.
        List<int> ReturnCardss = PanicShuffle(Cardeffect_Panic.Instance.PanicCardList);
        // Deals from the collector around the table: with 4 seats and collector 3, the order is 3,
        // 4, 1, 2.
        List<int> ReturnPlayer = PanicReturnPList(playerID, PlayerList.Count);
        for (int i = 0; i < ReturnPlayer.Count; i++)
        {
            // Each seat gets exactly one entry, which may be None.
            photonView.RPC("NewPanicSendSelectCards", PhotonTargets.All, ReturnPlayer[i], ReturnCardss[i]);
        }
        // Sent after every card RPC, so the end handler runs after the cards arrive.
        photonView.RPC("PanicSendPlayerPanicEnd", PhotonTargets.All, playerID);
    }

    [PunRPC]
    void NewPanicSendSelectCards(int playerID, int _cardType, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // A seat dealt None gets a tip and no card.
                if (_cardType != (int)CardType.None)
                {
                    // The card sprite is indexed by the card-type value, so CardSprite and
                    // CardSprite_Big must have an entry for every type dealt here.
                    GameObject temp = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
                    temp.GetComponent<Card>().card_s.sprite = DealController.Instance.CardSprite[_cardType];
                    temp.GetComponent<Card>().card_b.sprite = DealController.Instance.CardSprite_Big[_cardType];
                    // SetCardInfo gets GetCardsCount() - 1, read before AddCard runs.
                    temp.GetComponent<Card>().SetCardInfo(MyCard.Instance.GetCardsCount() - 1, (CardType)_cardType);
                    MyCard.Instance.AddCard(temp);
                }
                else
                {
                    GameTips.gameObject.SetActive(true);
                    GameTips.GetComponent<Text>().text = "有玩家沒牌可出，洗勻發回後，此回合您沒配到牌。";
                    GameTips.GetComponent<Animator>().SetTrigger("close");
                }

            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient && _cardType != (int)CardType.None)
            {
                // The master adds the card to an AI hand unless it is None.
                PlayerList[i].GetComponent<Server_Player>().AiCards.Add(_cardType);
            }
        }
    }

    [PunRPC]
    void PanicSendSelectCards(int playerID, object[] data, PhotonMessageInfo info)
    {
        // Only the client whose ID is named updates its Panic card sprites.
        if (PhotonNetwork.player.ID == playerID)
        {
            Cardeffect_Panic.Instance.SetCardSprite(data);
        }
    }

    [PunRPC]
    void PanicSendPlayerPanicEnd(int playerID, PhotonMessageInfo info)
    {
        ShowCardPanel.SetActive(true);
        // Every client clears the collected cards, so the next Panic starts from empty.
        Cardeffect_Panic.Instance.PanicCardList.Clear();
        // Every client broadcasts its own counts, and the master also sends every AI's counts.
        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
                }
            }
        }
        // Only the seat that started Panic, or the master for an AI starter, advances the turn.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                NextPlayerTurn();
                photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                photonView.RPC("StatusGaming", PhotonTargets.All);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == playerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.isMasterClient)
            {
                NextPlayerTurn();
                photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                photonView.RPC("StatusGaming", PhotonTargets.All);
            }
        }
    }

    /// <summary>
    /// 選誰中了大恐慌
    /// </summary>
    /// <param name="SendID">使用大恐慌的人</param>
    [PunRPC]
    void BigPanic(int SendID, PhotonMessageInfo info)
    {
        // Runs on every client.
        ShowCardInfo.Instance.AddGemInfo("<color=#c54fb3> 使用大恐慌</color>");
        // Each client resets its counter, but only the master's is used, since acknowledgements
        // target the master.
        isOKBigPanic = 0;
        // Each human client asks its upper neighbour to hand over its cards.
        photonView.RPC("BigPanicUpPlayer", PhotonTargets.All, UpPlayer(), PhotonNetwork.player.ID);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // Every seat is put into Big Panic state, and the master triggers AI play for each AI
            // seat.
            PlayerList[i].GetComponent<Server_Player>().SetBigPanic();
            if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                PlayerList[i].GetComponent<Server_Player>().AIBigPanicPlay();
            }
        }
    }

    /// <summary>
    /// 所有人選誰是上家
    /// </summary>
    [PunRPC]
    void BigPanicUpPlayer(int UpPlayerID, int SendID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == UpPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // A human upper neighbour hands its cards to SendID through MyCard.
                MyCard.Instance.BigPanic(SendID);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == UpPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // An AI upper neighbour hands over both its hand and its covered cards, all in one
                // array.
                List<object> cards = new List<object>();
                for (int j = 0; j < PlayerList[i].GetComponent<Server_Player>().AiCards.Count; j++)
                {
                    cards.Add(PlayerList[i].GetComponent<Server_Player>().AiCards[j]);
                }
                for (int j = 0; j < PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count; j++)
                {
                    cards.Add(PlayerList[i].GetComponent<Server_Player>().AiCoverCards[j]);
                }
                // The upper neighbour's ID is sent as the third argument.
                photonView.RPC("BigPanicReturnToPlayer", PhotonTargets.All, SendID, cards.ToArray(), UpPlayerID);
            }
        }
    }

    [PunRPC]
    void BigPanicReturnToPlayer(int ToPlayerID, object[] data, int SendID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // The receiving human's incoming cards replace DealController.StartCards; they are
                // added later, in BigPanicEnd.
                if (data.Length != 0)
                {
                    DealController.Instance.StartCards = new object[0];
                    DealController.Instance.StartCards = data;
                    // Every receiving client acknowledges the master, whether or not it got cards.
                    photonView.RPC("BigPanicReturnFirstPlayer", PhotonTargets.MasterClient);
                }
                else
                {
                    // An empty transfer still acknowledges, so the master's count can still reach
                    // the seat total.
                    DealController.Instance.StartCards = new object[0];
                    photonView.RPC("BigPanicReturnFirstPlayer", PhotonTargets.MasterClient);
                    GameTips.gameObject.SetActive(true);
                    GameTips.GetComponent<Text>().text = "您的上家沒手牌";
                    GameTips.GetComponent<Animator>().SetTrigger("close");
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // An AI receiver's cards are kept in tmpSendCards on the master until
                // AIBigPanicCards runs.
                if (data.Length != 0)
                {
                    PlayerList[i].GetComponent<Server_Player>().tmpSendCards.Clear();
                    PlayerList[i].GetComponent<Server_Player>().tmpSendCards.AddRange(data);
                    photonView.RPC("BigPanicReturnFirstPlayer", PhotonTargets.MasterClient);
                }
                else
                {
                    PlayerList[i].GetComponent<Server_Player>().tmpSendCards.Clear();
                    photonView.RPC("BigPanicReturnFirstPlayer", PhotonTargets.MasterClient);
                }
            }
        }
    }

    [PunRPC]
    void BigPanicReturnFirstPlayer(PhotonMessageInfo info)
    {
        // Counts every seat, AI included, since the master acknowledges for AI receivers too.
        isOKBigPanic++;
        // Fires once every seat has acknowledged; another acknowledgement past the total is not
        // checked.
        if (isOKBigPanic == PlayerList.Count)
        {
            // Passes the master's ID, so the master client is the one that advances the turn after
            // Big Panic.
            photonView.RPC("BigPanicEnd", PhotonTargets.All, PhotonNetwork.masterClient.ID);
        }
    }

    [PunRPC]
    void BigPanicEnd(int playerID, PhotonMessageInfo info)
    {
        // The master first applies the stored transfers to each AI seat.
        if (PhotonNetwork.player.IsMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    PlayerList[i].GetComponent<Server_Player>().AIBigPanicCards();
                }
            }
        }
        // Every client adds its received cards before the delay.
        MyCard.Instance.BigPanicEndAddCards();
        StartCoroutine(WaitBigPanic(playerID));
    }

    IEnumerator WaitBigPanic(int playerID)
    {
        // A five-second wait before counts are refreshed and the turn moves on.
        yield return new WaitForSeconds(5f);

        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
                }
            }
        }
        // Only the master, whose ID was passed in, advances the turn.
        if (PhotonNetwork.player.ID == playerID)
        {
            NextPlayerTurn();
            photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
            photonView.RPC("StatusGaming", PhotonTargets.All);
        }
    }

    [PunRPC]
    void Whisper(int SendID, PhotonMessageInfo info)
    {
        TimeManager.manager.Effect_bool = true;
        // The effect's owner is taken from the RPC's sender, not from the SendID argument.
        Cardeffect_Whisper.Instance.Whisper_PlayerID = info.sender.ID;
        // Each human client asks the seat after it for that seat's hand.
        photonView.RPC("WhisperNextPlayer", PhotonTargets.All, NextPlayer(), PhotonNetwork.player.ID);
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // The master starts the whisper draw for every AI seat.
            if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                PlayerList[i].GetComponent<Server_Player>().AIWhisperPlay();
            }
        }
    }

    [PunRPC]
    void WhisperNextPlayer(int OtherPlayerID, int SendID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == OtherPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // A human next seat offers its hand to the asking client through MyCard.
                MyCard.Instance.WhisperCards(SendID);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == OtherPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // An AI next seat offers only its uncovered AiCards.
                List<object> cards = new List<object>();
                for (int j = 0; j < PlayerList[i].GetComponent<Server_Player>().AiCards.Count; j++)
                {
                    cards.Add(PlayerList[i].GetComponent<Server_Player>().AiCards[j]);
                }
                photonView.RPC("WhisperReturnToPlayer", PhotonTargets.All, SendID, cards.ToArray(), OtherPlayerID);
            }
        }
    }

    [PunRPC]
    void WhisperReturnToPlayer(int ToPlayerID, object[] data, int SendID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                if (data.Length != 0)
                {
                    // The asking human sees the offered cards and records which seat will lose the
                    // one it takes.
                    Cardeffect_Whisper.Instance.SetCardSprite(data);
                    Cardeffect_Whisper.Instance.setWhisperLosePlayerID(SendID);
                }
                else
                {
                    // With nothing to draw, the asker stops its timer and reports done at once.
                    TimeManager.manager.StopEffectCD();
                    photonView.RPC("WhisperReturnFirstPlayer", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_PlayerID);
                    GameTips.gameObject.SetActive(true);
                    GameTips.GetComponent<Text>().text = "您的下家沒手牌，因此不用抽牌。";
                    GameTips.GetComponent<Animator>().SetTrigger("close");
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ToPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                if (data.Length != 0)
                {
                    PlayerList[i].GetComponent<Server_Player>().tmpSendCards.Clear();
                    PlayerList[i].GetComponent<Server_Player>().tmpSendCards.AddRange(data);
                    PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
                }
                else
                {
                    // An AI asker with nothing to draw reports done, and its draw index is reset
                    // to 0.
                    photonView.RPC("WhisperReturnFirstPlayer", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_PlayerID);
                    PlayerList[i].GetComponent<Server_Player>().AIWhisperGetTheCardNumber = 0;
                }
            }
        }
    }

    [PunRPC]
    void WhisperPlayerLoseCard(int LosePlayerID, int CardNumber, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == LosePlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // The losing human removes the card at CardNumber, using MyCard's ordering.
                MyCard.Instance.LoseCard(MyCard.Instance.GetMyCards(CardNumber));
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == LosePlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // For an AI, an index outside AiCards is ignored.
                if (CardNumber >= 0 && CardNumber < PlayerList[i].GetComponent<Server_Player>().AiCards.Count)
                {
                    PlayerList[i].GetComponent<Server_Player>().AiCards.RemoveAt(CardNumber);
                }
            }
        }
    }

    [PunRPC]
    void WhisperReturnFirstPlayer(int FirstPlayerID, PhotonMessageInfo info)
    {
        // Every client counts completions, so the waiting text shows progress everywhere.
        WhisperSum++;
        if (Cardeffect_Whisper.Instance.Wait_txt.activeSelf)
        {
            // The total shown is MaxPlayers, which equals PlayerList.Count once waitPlayerList has
            // finished.
            Cardeffect_Whisper.Instance.Wait_txt.GetComponent<TextMeshPro>().text = "等待其餘玩家 " + WhisperSum + "/" + PhotonNetwork.room.MaxPlayers + "...";
        }
        // Only the owner's client, once every seat has reported, broadcasts the end.
        if (PhotonNetwork.player.ID == FirstPlayerID && WhisperSum == PlayerList.Count)
        {
            photonView.RPC("WhisperSendPlayerPanicEnd", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_PlayerID);
        }
    }

    [PunRPC]
    void WhisperSendPlayerPanicEnd(int playerID, PhotonMessageInfo info)
    {
        // The master first adds each AI's drawn card.
        if (PhotonNetwork.player.IsMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    PlayerList[i].GetComponent<Server_Player>().AIaddWhisperCard();
                }
            }
        }
        MyCard.Instance.WhisperEndAddCards();
        Cardeffect_Whisper.Instance.EndSetting();
        // Reset on every client, so the next Whisper count starts from 0.
        WhisperSum = 0;
        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
                }
            }
        }
        // The Whisper owner advances the turn after every count update has been sent.
        if (PhotonNetwork.player.ID == playerID)
        {
            WhisperSum = 0;
            NextPlayerTurn();
            photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
            photonView.RPC("StatusGaming", PhotonTargets.All);
        }
    }

    [PunRPC]
    void DevilsDeal(int PlayerID, int SendID, PhotonMessageInfo info)
    {
        // Every client records the starter for waitChangeCard.
        DevilsDealStartPlayer = SendID;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // This is overwritten below when a target seat was already selected.
                DevilsDealPlayerID = PlayerID;
                TimeManager.manager.Effect_bool = true;
                // If a seat was chosen before the card was played, the swap starts at once;
                // otherwise seat-selection mode opens for this card.
                if (RotateBGCam.Instance.SelectPlayer != 0)
                {
                    MyCard.Instance.DevilsDealAllCards();
                    photonView.RPC("DevilsDealChangePlayer", PhotonTargets.All, RotateBGCam.Instance.SelectPlayer, SendID);
                    DevilsDealPlayerID = RotateBGCam.Instance.SelectPlayer;
                }
                else
                {
                    RotateBGCam.Instance.CoverCardsSelectPlayer = true;
                    RotateBGCam.Instance.CoverCardis = CardType.DevilsDeal;
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                // Each AI involved records its partner. This runs on every client, not only the
                // master.
                PlayerList[i].GetComponent<Server_Player>().AIDevilsPlayer = SendID;
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                PlayerList[i].GetComponent<Server_Player>().AIDevilsPlayer = PlayerID;
            }
            // Both swapping seats get the double-length timer on every client.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendID)
            {
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTwoTime();
            }
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID)
            {
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTwoTime();
            }
        }
    }

    [PunRPC]
    void DevilsDealChangePlayer(int ChangePlayerID, int SendID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // The chosen human client records the starter as its partner and opens its hand for
            // the swap.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ChangePlayerID && PlayerList[i].GetComponent<Server_Player>().isMine && PhotonNetwork.player.ID == ChangePlayerID)
            {
                TimeManager.manager.Effect_bool = true;
                MyCard.Instance.DevilsDealAllCards();
                DevilsDealPlayerID = SendID;
            }
            // An AI target runs AIKeepPlayer on every client that receives this RPC.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == ChangePlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
            }
        }
    }

    [PunRPC]
    void DevilsDealChangeCard(int PlayerID, int cardType, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                // The client owning the receiving seat waits in waitChangeCard to apply the
                // incoming card.
                if (PhotonNetwork.player.ID == PlayerID)
                {
                    MyCard.Instance.DevilsDealGetTheCardType = cardType;
                    StartCoroutine(waitChangeCard());
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer && PhotonNetwork.player.IsMasterClient)
            {
                // For an AI receiver, the master stores the type and runs the AI's own wait
                // coroutine.
                PlayerList[i].GetComponent<Server_Player>().DevilsDealGetTheCardType = cardType;
                StartCoroutine(PlayerList[i].GetComponent<Server_Player>().AIwaitChangeCard());
            }
        }
    }

    IEnumerator waitChangeCard()
    {
        // Holds until the incoming type is set and the finish flag is true, then waits two more
        // seconds.
        yield return new WaitUntil(() => MyCard.Instance.DevilsDealGetTheCardType != null && DevilsDealChangeFinsh == true);
        yield return new WaitForSeconds(2f);
        MyCard.Instance.DevilsDealAddCards();
        // Runs on the receiving client. It sends the end with target 1 when the starter is an AI
        // or has otherIsAiPlayer set, and with the starter's ID when the starter is this client's
        // own seat. For any other starter it sends nothing.
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == DevilsDealStartPlayer && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                photonView.RPC("DevilsDealChangeEnd", PhotonTargets.All, 1);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == DevilsDealStartPlayer && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                photonView.RPC("DevilsDealChangeEnd", PhotonTargets.All, DevilsDealStartPlayer);
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == DevilsDealStartPlayer && PlayerList[i].GetComponent<Server_Player>().otherIsAiPlayer)
            {
                photonView.RPC("DevilsDealChangeEnd", PhotonTargets.All, 1);
            }
        }
    }

    [PunRPC]
    void DevilsDealChangeEnd(int playerID, PhotonMessageInfo info)
    {
        // Only the client whose Photon ID matches advances the turn; ID 1 covers the AI case.
        if (PhotonNetwork.player.ID == playerID)
        {
            NextPlayerTurn();
            photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
            photonView.RPC("StatusGaming", PhotonTargets.All);
        }
        photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCard.Instance.MyCards.Count, MyCard.Instance.CoverCards.Count);
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
                {
                    photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerList[i].GetComponent<Server_Player>().PlayerID, PlayerList[i].GetComponent<Server_Player>().AiCards.Count, PlayerList[i].GetComponent<Server_Player>().AiCoverCards.Count);
                }
            }
        }
        // Every client clears the selection and restores the card panel.
        RotateBGCam.Instance.SelectPlayer = 0;
        ShowCardPanel.SetActive(true);
        DevilsDealBoxUI.SetActive(false);

    }

    [PunRPC]
    void Judgment(int PlayerID, PhotonMessageInfo info)
    {
        if (PhotonNetwork.player.ID == PlayerID)
        {
            // Only the user's client proceeds: it judges a seat chosen beforehand, or opens
            // selection mode for Judgment.
            if (RotateBGCam.Instance.SelectPlayer != 0)
            {
                photonView.RPC("JudgmentThePlayer", PhotonTargets.All, RotateBGCam.Instance.SelectPlayer, PlayerID);
            }
            else
            {
                RotateBGCam.Instance.CoverCardsSelectPlayer = true;
                RotateBGCam.Instance.CoverCardis = CardType.Judgment;
            }
        }
    }

    [PunRPC]
    void JudgmentThePlayer(int JudgmentPlayerID, int SendID, PhotonMessageInfo info)
    {
        // The judgment animation plays on every client while the judged seat responds.
        StartCoroutine(PlayJudgmentAnim());
        JudgmentStartPlayer = SendID;
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // A judged AI runs AIKeepPlayer on every client; a judged human opens its own hand on
            // its own client.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == JudgmentPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTwoTime();
                PlayerList[i].GetComponent<Server_Player>().AIKeepPlayer();
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == JudgmentPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                PlayerList[i].GetComponent<Server_Player>().StartShowCardTwoTime();
                ShowCardPanel.SetActive(true);
                MyCard.Instance.JudgmentAllCards();
                TimeManager.manager.Effect_bool = true;
            }
        }
    }

    IEnumerator PlayJudgmentAnim()
    {
        if (ShowCardInfo.Instance.gameObject.activeSelf)
            yield return new WaitUntil(() => ShowCardInfo.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95);
        AudioManager.Manager.PlaySoundEffect("AUDIO_JUDGE");
        Judgement_Anim.gameObject.SetActive(true);
        // The camera shakes at 35% of the judgment animation, and the object is hidden once its
        // normalized time passes 1.
        yield return new WaitUntil(() => Judgement_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.35);
        CameraShaker.Instance.ShakeOnce(0.08f, 6, 0.1f, 1f);
        yield return new WaitUntil(() => Judgement_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
        Judgement_Anim.gameObject.SetActive(false);
    }

    [PunRPC]
    void JudgmentEnd(int JStartPlayerID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // The turn is advanced by the Judgment player's own client, or by the master when that
            // player is an AI.
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == JStartPlayerID && PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    NextPlayerTurn();
                    photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                    photonView.RPC("StatusGaming", PhotonTargets.All);
                }
            }
            else if (PlayerList[i].GetComponent<Server_Player>().PlayerID == JStartPlayerID && PlayerList[i].GetComponent<Server_Player>().isMine)
            {
                NextPlayerTurn();
                photonView.RPC("NextPlayer", PhotonTargets.All, NowPlayer);
                photonView.RPC("StatusGaming", PhotonTargets.All);
            }
        }
        // Every client clears the selected seat after a judgment.
        RotateBGCam.Instance.SelectPlayer = 0;
    }

    [PunRPC]
    void EndRecord(string player_id, int role, string gemList, int score, PhotonMessageInfo info)
    {
        RecordPlayers _recordPlayer = new RecordPlayers();
        _recordPlayer.player_id = player_id;
        _recordPlayer.role = role;
        // gemList must be a JSON form of RecordGemList.
        _recordPlayer.gem = JsonUtility.FromJson<RecordGemList>(gemList);
        _recordPlayer.score = score;
        _recordPlayers.Add(_recordPlayer);
        // Raises the event once the list size equals the connected human count. Two reports from
        // the same sender are counted separately.
        if (_recordPlayers.Count == PhotonNetwork.room.PlayerCount)
        {
            GameEvent.Instance.DoRaiseEvent(_recordPlayers);
        }
    }

    #endregion

    /// <summary>
    /// Updates the seat that played a card, as seen by other clients.
    /// </summary>
    void SelectServer_Player(int DealPlayer, int SpriteIndex)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            Server_Player server_Player = PlayerList[i].GetComponent<Server_Player>();
            if (server_Player.PlayerID == DealPlayer)
            {
                // The seat must have a child named servent, since its active state is read
                // directly. While that child is inactive, the seat's status is set from the card,
                // and the play animation is skipped for WitchControl.
                if (!server_Player.transform.Find("servent").gameObject.activeSelf)
                {
                    server_Player.SetPlayerStatus((CardType)SpriteIndex);
                    if (SpriteIndex != (int)CardType.WitchControl)
                    {
                        server_Player.ServerPlayerAnim("playcard");
                    }
                }
                else
                {
                    server_Player.ServerPlayerAnim("playcard");
                }
            }
        }

    }

    /// <summary>
    /// Sets a one-character label for the played card type; any other type leaves the label
    /// unchanged.
    /// </summary>
    void SelectUIT_txt(int SpriteIndex)
    {
        switch (SpriteIndex)
        {
            case (int)CardType.Witch:
                GameStatus_txt.text = "巫";
                break;
            case (int)CardType.WitchControl:
                GameStatus_txt.text = "僕";
                break;
            case (int)CardType.Allegations:
                GameStatus_txt.text = "控";
                break;
            case (int)CardType.WitchTemptation:
                GameStatus_txt.text = "誘";
                break;
            case (int)CardType.Panic:
                GameStatus_txt.text = "恐";
                break;
            case (int)CardType.Whisper:
                GameStatus_txt.text = "竊";
                break;
            case (int)CardType.IdentityConversion:
                GameStatus_txt.text = "易";
                break;
            case (int)CardType.Judgment:
                GameStatus_txt.text = "判";
                break;
        }
    }

    void Request(string request)
    {
    }

    /// <summary>
    /// True if any non-null gem slot with this index has a count other than 0; the loop checks
    /// every slot.
    /// </summary>
    public bool IsUseGem(int GemIndex)
    {
        bool Used = false;
        for (int i = 0; i < GameSkillManager.Manager.UseGemList.Length; i++)
        {
            if (GameSkillManager.Manager.UseGemList[i] != null && GameSkillManager.Manager.UseGemList[i].GemChildIndex == GemIndex && GameSkillManager.Manager.UseGemList[i]._GemCount != 0)
            {
                Used = true;
            }
        }
        return Used;
    }

    /// <summary>
    /// Uses only the first slot with this index, whatever its count; IsUseGem is the check for a
    /// usable gem.
    /// </summary>
    public void UseGemAnim(int GemIndex)
    {
        for (int i = 0; i < GameSkillManager.Manager.UseGemList.Length; i++)
        {
            if (GameSkillManager.Manager.UseGemList[i] != null && GameSkillManager.Manager.UseGemList[i].GemChildIndex == GemIndex)
            {
                GameSkillManager.Manager.UseGemList[i].Propused.gameObject.SetActive(true);
                AudioManager.Manager.PlaySoundEffect("AUDIO_USE_GEMS");
                GameSkillManager.Manager.UseGemList[i].UseGem();
                break;
            }
        }
    }

    /// <summary>
    /// Hides one seat's timer on every client, without changing the turn.
    /// </summary>
    [PunRPC]
    void ClosePlayerTime(int SendPlayerID, PhotonMessageInfo info)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].GetComponent<Server_Player>().PlayerID == SendPlayerID)
            {
                PlayerList[i].GetComponent<Server_Player>().PlayerTime.gameObject.SetActive(false);
            }
        }
    }
}
