/*
 * Drives one seat at the game table: its name label, role badge, card backs, voice icon and turn
 * countdown, and, when the seat is an AI, its hidden hand and every move it makes. After network
 * instantiation a coroutine waits for GameManager.Instance, registers the seat in PlayerList and
 * assigns PlayerID and a display name. AI turns start at AIPlayer, which picks a cover card first
 * and otherwise a hand card, then goes through ShowAI to broadcast the effect or pass the turn.
 * Answers to other seats' cards start at AIKeepPlayer, which branches on the current
 * GameStatus_txt text once a random delay has passed. All game actions go out as RPCs on
 * GameManager.Instance.photonView to all clients. The AI lists and the scratch fields below are
 * shared between these routines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;
using LitJson;

public class Server_Player : MonoBehaviour
{
    /// <summary>
    /// Played by state name in ServerPlayerAnim, but only while its GameObject is active.
    /// </summary>
    public Animator PlayerAnim;
    public Animator ServentAnim;
    public TextMesh PlayerName;
    /// <summary>
    /// Shown by Update only while the voice speaker is playing and the voice client has joined. It
    /// is always hidden for AI seats.
    /// </summary>
    public GameObject SpeakerGameObject;              //Gif
    /// <summary>
    /// Card-back slots in seat order. Hand cards fill the first slots and cover cards follow them,
    /// so slot i stands for the i-th card of that sequence.
    /// </summary>
    public GameObject[] PlayerCardsList;
    public GameObject[] PlayerStatus;                 //0隠秘　１仆
    /// <summary>
    /// The countdown label. Whether its GameObject is active decides if Update ticks the timer.
    /// </summary>
    public TextMesh PlayerTime;
    /// <summary>
    /// TimeFire1 goes with the full countdown and TimeFire2 with the half countdown; each start
    /// method turns both off before it turns one back on.
    /// </summary>
    public GameObject TimeFire1;
    public GameObject TimeFire2;
    /// <summary>
    /// Seconds in the current countdown, taken from the room's "RoomTime" property, or half of it.
    /// </summary>
    private int GameTime;
    /// <summary>
    /// timer_f adds up frame time in seconds, and timer_i is that value cut to whole seconds for
    /// the label.
    /// </summary>
    private float timer_f = 0;
    private int timer_i = 0;

    [HideInInspector]
    public bool isMine;                              //是否是本人
    [HideInInspector]
    public bool isAIPlayer;
    [HideInInspector]
    public bool otherIsAiPlayer = false;             //其他人士Ａｉ玩家的話判断
    /// <summary>
    /// A human seat takes the Photon sender ID. An AI seat takes PlayerList.Count right after it
    /// adds itself. DownPlayer and AIBigPanicPlay count seats from 1 to PlayerList.Count and wrap
    /// at both ends.
    /// </summary>
    public int PlayerID;
    /// <summary>
    /// Starts at 4 on instantiation and is then replaced by SetPlayerCardsList. AI target picks
    /// read it to find seats that hold at least one hand card.
    /// </summary>
    public int PlayerMyCards;
    public int PlayerCoverCards;
    [HideInInspector]
    public string PlayerNickname;
    [SerializeField]
    private PhotonVoiceSpeaker speaker;              //網路聲音控制項目
    private Transform StartTrans;

    //AI
    [HideInInspector]
    public List<object> AiCards = new List<object>();                          //所有手牌
    [HideInInspector]
    public List<object> AiCoverCards = new List<object>();                     //所有隱蔽
    [HideInInspector]
    public int AIDevilsPlayer;                                                 //交易時指定的人
    /// <summary>
    /// Scratch list of seats that can be targeted. Every AiPlay path clears it before the coroutine
    /// ends.
    /// </summary>
    private List<Server_Player> tmpPlayers = new List<Server_Player>();        //暫存
    /// <summary>
    /// Scratch list of hand card values the AI may play. It is cleared after each hand play.
    /// </summary>
    private List<int> tmpCard = new List<int>();
    //魔女誘惑
    public List<object> tmpSendCards = new List<object>();
    /// <summary>
    /// Holds indices into tmpSendCards in the temptation answer, but card values in the judgment
    /// answer.
    /// </summary>
    private List<object> tmpSelectCards = new List<object>();
    //恐慌
    [HideInInspector]
    public object DevilsDealGetTheCardType;
    [HideInInspector]
    public bool DevilsDealChangeFinsh = false;
    //針鼠
    [HideInInspector]
    public int AIWhisperGetTheCardNumber;
    //AIName
    private JsonData _jsondata;

    /// <summary>
    /// Parses the nickname list in Awake so it is ready before WaitGameManager reads it for an AI
    /// seat.
    /// </summary>
    private void Awake()
    {
        _jsondata = JsonMapper.ToObject(Resources.Load<TextAsset>("Nickname").text);
    }
    /// <summary>
    /// PUN calls this when the object is created over the network. The card count is set at once,
    /// while the registration coroutine may resume later.
    /// </summary>
    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        StartCoroutine(WaitGameManager(info.sender.ID,info.sender.NickName));
        PlayerMyCards = 4;
    }
    public void setPlayerStartTransform(Transform sendStartTrans)
    {
        StartTrans = sendStartTrans;
    }
    //所有人用Ｒｐｃ傳對方的身分來顯示
    public void SetPlayerStatus(CardType status)
    {
        for (int i = 0; i < PlayerStatus.Length; i++)
        {
            PlayerStatus[i].SetActive(false);
        }
        switch (status)
        {
            default:
                PlayerStatus[0].SetActive(true);
                break;
            case CardType.MagicServant:
                PlayerStatus[1].SetActive(true);
                AudioManager.Manager.PlaySoundEffect("AUDIO_SLAVE");
                break;
        }
    }

    //玩家ＩＤ
    IEnumerator WaitGameManager(int _playerID,string Nickname)
    {
        yield return new WaitUntil(() => GameManager.Instance != null);
        //不是AI才需要相關部份去排列玩家順序
        if (this.gameObject.name != "AIPlayer(Clone)")
        {
            PlayerID = _playerID;
            this.gameObject.name = "Player " + _playerID;
            this.gameObject.transform.SetParent(GameManager.Instance.PlayerParent);
            GameManager.Instance.PlayerList.Add(this.gameObject); //名稱與父類
            PlayerNickname = Nickname;
            PlayerName.text = Nickname;
            if (isMine)
            {
                CloseAllCards();
            }

        }
        else    //由名字判断是不是Ａｉ玩家
        {
            // The index moves on before it is read, wrapping at the list end. With 5 names, an
            // index of 4 gives 4+1>=5 and goes back to 0; an index of 2 goes to 3, and that name
            // is used.
            if (GameManager.Instance.RandomAiPlayerNameIndex + 1 >= _jsondata[0].Count)
                GameManager.Instance.RandomAiPlayerNameIndex = 0;
            else
                GameManager.Instance.RandomAiPlayerNameIndex++;
            this.gameObject.transform.SetParent(GameManager.Instance.PlayerParent);
            GameManager.Instance.PlayerList.Add(this.gameObject); 
            // The seat adds itself before it reads Count, so the third seat to register gets
            // PlayerID 3.
            PlayerID = GameManager.Instance.PlayerList.Count;
            this.gameObject.name = "AiPlayer" + GameManager.Instance.PlayerList.Count;
            PlayerName.text = _jsondata[0][GameManager.Instance.RandomAiPlayerNameIndex]["name"].ToString();
            PlayerNickname = _jsondata[0][GameManager.Instance.RandomAiPlayerNameIndex]["name"].ToString();
            otherIsAiPlayer = true;
            if (isMine)
            {
                CloseAllCards();
            }
        }
    }
    //拿到牌ＲＰＣ的時選卡片要出來
    public void GetTheCard()
    {
        StartCoroutine(CardAnim());
    }
    /// <summary>
    /// Turns on one slot every 0.8 seconds, starting after the first wait. With four slots the last
    /// one appears at 3.2 seconds.
    /// </summary>
    IEnumerator CardAnim()
    {
        int i = 0;
        while (i < PlayerCardsList.Length)
        {
            yield return new WaitForSeconds(0.8f);
            PlayerCardsList[i].SetActive(true);
            i++;
        }
    }
    //玩家動畫
    public void ServerPlayerAnim(string TriggerName)
    {
        if (PlayerAnim.gameObject.activeSelf)
        {
            PlayerAnim.Play(TriggerName, -1, 0f);
        }
        if (ServentAnim.gameObject.activeSelf)
        {
            ServentAnim.Play(TriggerName, -1, 0f);
        }
    }
    //玩家牌數來顯示
    public void SetPlayerCardsList(int CardsCount,int CoverCardsCount)
    {
        if (!isMine)
        {
            PlayerMyCards = CardsCount;
            PlayerCoverCards = CoverCardsCount;
            // Example with 5 slots, 2 hand cards and 1 cover card: slots 0 and 1 play the
            // in-animation if they are transparent, slot 2 only turns on child 0, and slots 3 and
            // 4 play the out-animation if they are visible.
            for (int i = 0; i < PlayerCardsList.Length; i++)
            {
                //手牌
                if (i < CardsCount)
                {
                    //ｉ卡片的ｓｗｏｆｔｍａｓｋ是0就做進來播放動畫（好像用ＳｐｒｉｔＲｅｎｄｅｒ去控制比較單純）
                    if (PlayerCardsList[i].GetComponent<SpriteRenderer>().color.a == 0)
                    {
                        PlayerCardsList[i].transform.GetChild(0).gameObject.SetActive(false);
                        PlayerCardsList[i].GetComponent<Animator>().Play("ServerPlayer_CardBack", -1, 0f);
                    }
                }
                //隱蔽
                else if (PlayerCoverCards == 0)
                {
                    if (PlayerCardsList[i].GetComponent<SpriteRenderer>().color.a != 0)
                    {
                        PlayerCardsList[i].transform.GetChild(0).gameObject.SetActive(false);
                        PlayerCardsList[i].GetComponent<Animator>().Play("ServerPlayer_CardBack_Out", -1, 0f);
                    }
                }
                else if (i < CardsCount + PlayerCoverCards)
                {
                    PlayerCardsList[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    if (PlayerCardsList[i].GetComponent<SpriteRenderer>().color.a != 0)
                    {
                        PlayerCardsList[i].transform.GetChild(0).gameObject.SetActive(false);
                        PlayerCardsList[i].GetComponent<Animator>().Play("ServerPlayer_CardBack_Out", -1, 0f);
                    }
                }
            }
        }
        else
        {
            PlayerMyCards = CardsCount;
            PlayerCoverCards = CoverCardsCount;
        }
    }
    //ベキ法被打都至第一牌家收回
    public void SetBigPanic()
    {
        if (!isMine)
        {
            for (int i = 0; i < PlayerMyCards+ PlayerCoverCards; i++)
            {
                PlayerCardsList[i].transform.GetChild(0).gameObject.SetActive(false);
                PlayerCardsList[i].GetComponent<Animator>().Play("ServerPlayer_CardBack_Out", -1, 0f);
            }
        }
    }
    //關閉＋４張牌
    private void CloseAllCards()
    {
        for (int i = 0; i < PlayerCardsList.Length; i++)
        {
            PlayerCardsList[i].SetActive(false);
        }
    }

    //開始時間
    public void StartShowCardTime()
    {
        // Turning the fire objects off and then on again runs OnEnable again, so the effect starts
        // over even if it was already showing.
        this.PlayerTime.gameObject.SetActive(true);
        TimeFire1.SetActive(false);
        TimeFire2.SetActive(false);
        TimeFire1.SetActive(true);
        // The cast unboxes the room property, so it must be stored as an int, or the cast throws.
        GameTime = (int)PhotonNetwork.room.CustomProperties["RoomTime"];
        timer_f = 0;
        timer_i = 0;
    }
    //兩個回答時出來的＾出現時殺時
    public void StartShowCardTwoTime()
    {
        this.PlayerTime.gameObject.SetActive(true);
        TimeFire1.SetActive(false);
        TimeFire2.SetActive(false);
        TimeFire2.SetActive(true);
        // Integer division rounds down, so a RoomTime of 15 gives a 7-second countdown.
        GameTime = (int)PhotonNetwork.room.CustomProperties["RoomTime"] /2;
        timer_f = 0;
        timer_i = 0;
    }


    void Update()
    {
        //網聲
        if (!isAIPlayer)
        {
            SpeakerGameObject.SetActive(speaker != null && speaker.IsPlaying && PhotonVoiceNetwork.ClientState == ClientState.Joined);
        }
        else
        {
            SpeakerGameObject.SetActive(false);
        }
        // Example: with GameTime 10, after 3.7 s timer_i is 3 and the label reads 7. When timer_i
        // reaches 10 the label reads 0 and is hidden on that frame.
        if (PlayerTime.gameObject.activeSelf)
        {
            timer_f += Time.deltaTime;
            timer_i = (int)timer_f;
            PlayerTime.text = (GameTime - timer_i).ToString();
            if (timer_i == GameTime)
            {
                timer_i = GameTime;
                PlayerTime.gameObject.SetActive(false);
            }
        }
    }
    #region-AI-
    //第一個玩家出牌
    public void AIPlayer()
    {
        if (GameManager.Instance.status != GameStatus.EndGame)
        {
            StartCoroutine(AiPlay());
        }
    }
    /// <summary>
    /// Waits 4 to 6 seconds, then closes the countdown for every client. Cover cards are played
    /// first, starting with index 0; the hand is used only when there are no cover cards.
    /// </summary>
    IEnumerator AiPlay()
    {
        yield return new WaitForSeconds(Random.Range(4f, 6f));
        GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PlayerID);
        if (AiCoverCards.Count != 0)
        {
            int Cardid = (int)AiCoverCards[0];
            switch (Cardid)
            {
                case (int)CardType.Allegations:
                case (int)CardType.WitchTemptation:
                case (int)CardType.DevilsDeal:
                case (int)CardType.Judgment:
                    // A target is any other seat with at least one hand card.
                    for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
                    {
                        Server_Player playerSc = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                        if (playerSc.PlayerID != PlayerID && playerSc.PlayerMyCards >= 1)
                        {
                            tmpPlayers.Add(playerSc);
                        }
                    }
                    // With none, a card that needs such a target stays and the turn passes; an
                    // accusation picks its own target below.
                    if (tmpPlayers.Count == 0 && Cardid != (int)CardType.Allegations)
                    {
                        GameManager.Instance.NextPlayerTurn();
                        GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                        GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                        break;
                    }
                    AiCoverCards.RemoveAt(0);
                    // The integer Random.Range excludes its upper bound, so targetIndex is a valid
                    // index when tmpPlayers has entries.
                    int targetIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);
                    // Allegations skips the panel here because its target is picked later from a
                    // wider pool.
                    switch (Cardid)
                    {
                        case (int)CardType.Allegations:
                            break;
                        default:
                            // 告訴大家要顯示哪個牌＋哪位玩家的角色認知
                            GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, Cardid, tmpPlayers[targetIndex].PlayerID, PlayerID);
                            break;
                    }
                    // The count can only be zero here for Allegations, and that case uses 0 as the
                    // selected seat.
                    int AISelectPlayer = tmpPlayers.Count == 0 ? 0 : tmpPlayers[targetIndex].PlayerID;
                    // ShowAI sends the DevilsDeal and Judgment effect RPCs and does nothing for
                    // Allegations or WitchTemptation. The switch below then sends each card's
                    // target-specific RPC.
                    ShowAI((CardType)Cardid, PlayerID, AISelectPlayer);
                    switch ((CardType)Cardid)
                    {
                        case CardType.Allegations:
                            tmpPlayers.Clear();
                            // Allegations may target any other seat that holds a card, hand or
                            // cover. The other cards need a hand card.
                            for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
                            {
                                Server_Player playerSc = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                                if (playerSc.PlayerID != PlayerID && (playerSc.PlayerMyCards + playerSc.PlayerCoverCards) >= 1)
                                {
                                    tmpPlayers.Add(playerSc);
                                }
                            }
                            int allegationsIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);
                            int AllegationsID = tmpPlayers[allegationsIndex].PlayerID;
                            GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, Cardid, AllegationsID, PlayerID);
                            GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, AllegationsID, PlayerID);
                            break;
                        case CardType.WitchTemptation:
                            GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, AISelectPlayer, PlayerID);
                            break;
                        case CardType.DevilsDeal:
                            GameManager.Instance.photonView.RPC("DevilsDealChangePlayer", PhotonTargets.All, AISelectPlayer, PlayerID);
                            // After naming its deal partner, the AI also starts its own answer
                            // coroutine. That coroutine reads GameStatus_txt only after its delay.
                            AIKeepPlayer();
                            break;
                        case CardType.Judgment:
                            GameManager.Instance.photonView.RPC("JudgmentThePlayer", PhotonTargets.All, AISelectPlayer, PlayerID);
                            break;
                    }
                    break;
                default:
                    // Cards that need no target are removed and passed to ShowAI with seat 0, and
                    // the panel shows no target.
                    AiCoverCards.RemoveAt(0);
                    ShowAI((CardType)Cardid, PlayerID, 0);
                    GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, Cardid, 0, PlayerID);
                    break;
            }
            tmpPlayers.Clear();
        }
        else
        {
            // During TheFirstCard only TheBegin can be played. Otherwise Witch counts only as a
            // sole card, and Allegations only while the hand has fewer than 3 cards.
            for (int i = 0; i < AiCards.Count; i++)
            {
                if (GameManager.Instance.status == GameStatus.TheFirstCard)
                {
                    if ((CardType)AiCards[i] == CardType.TheBegin)
                        tmpCard.Add((int)AiCards[i]);
                }
                else
                {
                    //跟真人玩家一致
                    switch ((CardType)AiCards[i])
                    {
                        case CardType.Witch:
                            if (AiCards.Count == 1)
                            {
                                tmpCard.Add((int)AiCards[i]);
                            }
                            break;
                        case CardType.Allegations:
                            if (AiCards.Count < 3)
                            {
                                tmpCard.Add((int)AiCards[i]);
                            }
                            break;
                        default:
                            tmpCard.Add((int)AiCards[i]);
                            break;
                    }
                }
            }
            // As for the player, a hand of only the witch and accusations may play the accusations.
            if (tmpCard.Count == 0)
                tmpCard.AddRange(AiCards.FindAll(x => (int)x == (int)CardType.Allegations).ConvertAll(x => (int)x));
            if (AiCards.Count != 0)
            {
                int cardIndex = UnityEngine.Random.Range(0, tmpCard.Count);
                int AiCard = tmpCard[cardIndex];
                // FindIndex removes the first copy of the chosen value; copies of the same value
                // are the same card.
                int index = AiCards.FindIndex(x => (int)x == AiCard);
                switch ((CardType)AiCard)
                {
                    case CardType.Allegations:
                    case CardType.WitchTemptation:
                    case CardType.DevilsDeal:
                    case CardType.Judgment:
                        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
                        {
                            Server_Player playerSc = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                            if (playerSc.PlayerID != PlayerID && playerSc.PlayerMyCards >= 1)
                            {
                                tmpPlayers.Add(playerSc);
                            }
                        }
                        // With no seat to target, a card that needs one stays and the turn passes.
                        if (tmpPlayers.Count == 0 && AiCard != (int)CardType.Allegations)
                        {
                            GameManager.Instance.NextPlayerTurn();
                            GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                            GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                            break;
                        }
                        AiCards.RemoveAt(index);
                        int targetIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);
                        switch (AiCard)
                        {
                            case (int)CardType.Allegations:
                                break;
                            default:
                                // 告訴大家要顯示哪個牌＋哪位玩家的角色認知
                                GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, AiCard, tmpPlayers[targetIndex].PlayerID, PlayerID);
                                break;
                        }
                        int AISelectPlayer = tmpPlayers.Count == 0 ? 0 : tmpPlayers[targetIndex].PlayerID;
                        ShowAI((CardType)AiCard, PlayerID, AISelectPlayer);
                        switch ((CardType)AiCard)
                        {
                            case CardType.Allegations:
                                tmpPlayers.Clear();
                                for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
                                {
                                    Server_Player playerSc = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                                    if (playerSc.PlayerID != PlayerID && (playerSc.PlayerMyCards + playerSc.PlayerCoverCards) >= 1)
                                    {
                                        tmpPlayers.Add(playerSc);
                                    }
                                }
                                int allegationsIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);
                                int AllegationsID = tmpPlayers[allegationsIndex].PlayerID;
                                GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, AiCard, AllegationsID, PlayerID);
                                GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, AllegationsID, PlayerID);
                                break;
                            case CardType.WitchTemptation:
                                GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, AISelectPlayer, PlayerID);
                                break;
                            case CardType.DevilsDeal:
                                GameManager.Instance.photonView.RPC("DevilsDealChangePlayer", PhotonTargets.All, AISelectPlayer, PlayerID);
                                AIKeepPlayer();
                                break;
                            case CardType.Judgment:
                                GameManager.Instance.photonView.RPC("JudgmentThePlayer", PhotonTargets.All, AISelectPlayer, PlayerID);
                                break;
                        }
                        break;
                    default:
                        AiCards.RemoveAt(index);
                        ShowAI((CardType)AiCard, PlayerID, 0);
                        GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, AiCard, 0, PlayerID);
                        break;
                }
                tmpPlayers.Clear();
                tmpCard.Clear();
            }
            else
            {
                // With no hand and no cover cards the AI passes its turn.
                GameManager.Instance.NextPlayerTurn();
                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
            }
        }
    }

    //顯示ＡＩ出的牌然後下一個玩家出牌
    public void ShowAI(CardType ShowCard, int PlayerID, int SelectPlayer)
    {
        switch (ShowCard)
        {
            case CardType.Allegations:
            case CardType.WitchTemptation:
                break;
            case CardType.Panic:
                GameManager.Instance.photonView.RPC("Panic", PhotonTargets.All, PlayerID);
                break;
            case CardType.Whisper:
                GameManager.Instance.photonView.RPC("Whisper", PhotonTargets.All, PlayerID);
                break;
            case CardType.DevilsDeal:
                GameManager.Instance.photonView.RPC("DevilsDeal", PhotonTargets.All, SelectPlayer, PlayerID);
                break;
            case CardType.Witch:
                GameManager.Instance.photonView.RPC("SendAllWitchWin", PhotonTargets.All, PlayerID);
                break;
            case CardType.Judgment:
                GameManager.Instance.photonView.RPC("Judgment", PhotonTargets.All, PlayerID);
                break;
            default:
                // NextPlayerTurn runs on this client before the RPC, because the RPC sends the
                // NowPlayer value it produces. Every turn pass in this class uses this three-step
                // order.
                GameManager.Instance.NextPlayerTurn();
                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                break;
        }
    }
    //當被選其他玩家選中時回應他們（大多卡約內容是這樣一樣主動可說三部同步）
    public void AIKeepPlayer()
    {
        if (GameManager.Instance.status != GameStatus.EndGame)
        {
            StartCoroutine(WaitEffect());
        }
    }
    /// <summary>
    /// The status text is read twice: before the wait to choose a short or long delay, and after
    /// the wait to choose the answer. Any text not listed below only closes the countdown.
    /// </summary>
    IEnumerator WaitEffect()
    {
        if (GameManager.Instance.GameStatus_txt.text == "控")//控訴等待時間縮短
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(Random.Range(4f, 6f));
        }
        GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PlayerID);
        switch (GameManager.Instance.GameStatus_txt.text)
        {
            //控訴
            case "控":
                bool ArgumentBool = false;
                // An Argument card in hand or cover answers the accusation with None.
                for (int i = 0; i < AiCards.Count; i++)
                {
                    if ((CardType)AiCards[i] == CardType.Argument)
                    {
                        ArgumentBool = true;
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, PlayerID, (int)CardType.None);
                        yield break;
                    }
                }
                for (int i = 0; i < AiCoverCards.Count; i++)
                {
                    if ((CardType)AiCoverCards[i] == CardType.Argument)
                    {
                        ArgumentBool = true;
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, PlayerID, (int)CardType.None);
                        yield break;
                    }
                }
                // 控訴如果不能反抗就開始處決其他角色牌
                if (!ArgumentBool)
                {
                    // Without Argument, the answer is Witch first, then MagicServant or
                    // CountryPeople, and None if the AI holds none of these.
                    bool WitchBool = false;
                    // The Witch is shown in answer but stays in the hand.
                    for (int i = 0; i < AiCards.Count; i++)
                    {
                        if ((CardType)AiCards[i] == CardType.Witch)
                        {
                            GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, PlayerID, (int)AiCards[i]);
                            WitchBool = true;
                            yield break;
                        }
                    }
                    for (int i = 0; i < AiCards.Count; i++)
                    {
                        if ((CardType)AiCards[i] == CardType.MagicServant || (CardType)AiCards[i] == CardType.CountryPeople)
                        {
                            // The revealed role card is turned face down: it moves to AiCoverCards.
                            AiCoverCards.Add(AiCards[i]);
                            GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, PlayerID, (int)AiCards[i]);
                            AiCards.RemoveAt(i);
                            // Sends the new hand and cover counts to every client after the role
                            // card has moved.
                            GameManager.Instance.photonView.RPC("SelectPlayerCards", PhotonTargets.All, PlayerID, AiCards.Count, AiCoverCards.Count);
                            WitchBool = true;
                            yield break;
                        }
                    }
                    if(!WitchBool)
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, PlayerID, (int)CardType.None);
                }
                break;
            //魔女誘惑
            case "誘":
                tmpSelectCards.Clear();
                // Example: for Witch, Judgment and Allegations (3 cards), only index 1 is a
                // candidate. Witch counts only as a sole card, and Allegations only when 2 or
                // fewer are offered.
                for (int i = 0; i < tmpSendCards.Count; i++)
                {
                    switch ((CardType)tmpSendCards[i])
                    {
                        case CardType.Witch:
                            if (tmpSendCards.Count == 1)
                            {
                                tmpSelectCards.Add(i);
                            }
                            break;
                        case CardType.Allegations:
                            if (tmpSendCards.Count <= 2)
                            {
                                tmpSelectCards.Add(i);
                            }
                            break;
                        default:
                            tmpSelectCards.Add(i);
                            break;
                    }
                }
                int WUnum = UnityEngine.Random.Range(0, tmpSelectCards.Count);         //被覆盖人
                // If the Witch is picked, the turn passes without a cover RPC. Otherwise the
                // chosen index is sent back to the temptation's player before the turn passes.
                if ((CardType)tmpSendCards[(int)tmpSelectCards[WUnum]] == CardType.Witch)
                {
                    GameManager.Instance.NextPlayerTurn();
                    GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                    GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                }
                else
                {
                    GameManager.Instance.photonView.RPC("WitchTemptationPlayerCover", PhotonTargets.All, Cardeffect_WitchT.Instance.WitchT_PlayerID, tmpSelectCards[WUnum]);
                    GameManager.Instance.NextPlayerTurn();
                    GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                    GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                }
                break;
            //恐慌
            case "恐":
                if (AiCards.Count == 0)
                {
                    // With an empty hand, TheBegin is sent in place of a card.
                    GameManager.Instance.photonView.RPC("PanicSendCardToFirstPlayer", PhotonTargets.All, Cardeffect_Panic.Instance.PanicPlayerID, (int)CardType.TheBegin, PlayerID);
                }
                else
                {
                    int cardIndex = UnityEngine.Random.Range(0, AiCards.Count);
                    GameManager.Instance.photonView.RPC("PanicSendCardToFirstPlayer", PhotonTargets.All, Cardeffect_Panic.Instance.PanicPlayerID, AiCards[cardIndex], PlayerID);
                    // The card is sent first and then removed from the hand.
                    AiCards.RemoveAt(cardIndex);
                }
                break;
            //針鼠
            case "竊":
                int AINum = UnityEngine.Random.Range(0, tmpSendCards.Count);
                AIWhisperGetTheCardNumber = (int)tmpSendCards[AINum];
                // The card at the chosen index is taken from the next seat (DownPlayer), and its
                // value is kept for AIaddWhisperCard.
                GameManager.Instance.photonView.RPC("WhisperPlayerLoseCard", PhotonTargets.All, DownPlayer(PlayerID), AINum);
                // Control goes back to the player who started Whisper.
                GameManager.Instance.photonView.RPC("WhisperReturnFirstPlayer", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_PlayerID);

                break;
            //間接
            case "易":
                if (AiCards.Count != 0)
                {
                    int AINum3 = UnityEngine.Random.Range(0, AiCards.Count);
                    int OtherPlayerCardType3 = (int)AiCards[AINum3];
                    AiCards.RemoveAt(AINum3);
                    // The done flag is set before the card goes out, so AIwaitChangeCard can go on
                    // as soon as a card type comes back. TheBegin is sent in place of a card when
                    // the hand is empty.
                    DevilsDealChangeFinsh = true;
                    GameManager.Instance.photonView.RPC("DevilsDealChangeCard", PhotonTargets.All, AIDevilsPlayer, OtherPlayerCardType3);

                }
                else
                {
                    DevilsDealChangeFinsh = true;
                    GameManager.Instance.photonView.RPC("DevilsDealChangeCard", PhotonTargets.All, AIDevilsPlayer, (int)CardType.TheBegin);
                }
                break;
            //審判
            case "判":
                // Here tmpSelectCards holds card values, not indices. The Witch can be picked only
                // when it is the only card.
                tmpSelectCards.Clear();
                for (int i = 0; i < AiCards.Count; i++)
                {
                    if ((CardType)AiCards[i] == CardType.Witch)
                    {
                        if (AiCards.Count == 1)
                        {
                            tmpSelectCards.Add(AiCards[i]);
                        }
                    }
                    else
                    {
                        tmpSelectCards.Add(AiCards[i]);
                    }
                }
                int AJnum = UnityEngine.Random.Range(0, tmpSelectCards.Count);
                int Judgment = (int)tmpSelectCards[AJnum];
                int index = AiCards.FindIndex(x => (int)x == Judgment);
                AiCards.RemoveAt(index);
                if (Judgment == (int)CardType.Witch)
                {
                    GameManager.Instance.photonView.RPC("SendAllJudgmentWin", PhotonTargets.All, PlayerID);
                }
                else
                {
                    // A played card is swapped for a Judgment, so the hand size stays the same.
                    // Example: Witch and Panic give candidate Panic, and the hand becomes Witch
                    // and Judgment.
                    AiCards.Add((int)CardType.Judgment);
                    GameManager.Instance.photonView.RPC("JudgmentEnd", PhotonTargets.All, GameManager.Instance.JudgmentStartPlayer);
                }
                break;
        }
    }
    //針鼠ＡＩ交換牌／
    public void AIWhisperPlay()
    {
        int down = PlayerID;
        if (down < GameManager.Instance.PlayerList.Count)
        {
            down += 1;
        }
        else
        {
            down = 1;
        }
        GameManager.Instance.photonView.RPC("WhisperNextPlayer", PhotonTargets.All, down, PlayerID);
    }
    /// <summary>
    /// The same wrap rule as AIWhisperPlay, given back for the seat that loses the stolen card.
    /// </summary>
    private int DownPlayer(int PlayerID)
    {
        int Down = PlayerID;
        if (Down < GameManager.Instance.PlayerList.Count)
        {
            Down += 1;
            return Down;
        }
        else
        {
            Down = 1;
            return Down;
        }
    }
    //針鼠要把得到的牌ＡＤＤ
    public void AIaddWhisperCard()
    {
        // Zero stands for no card. The stored value is not reset here.
        if (AIWhisperGetTheCardNumber != 0)
        {
            AiCards.Add(AIWhisperGetTheCardNumber);
        }
    }
    //間接等待交換
    public IEnumerator AIwaitChangeCard()
    {
        yield return new WaitUntil(() => DevilsDealGetTheCardType != null && DevilsDealChangeFinsh == true);
        if ((int)DevilsDealGetTheCardType != (int)CardType.TheBegin)
        {
            AiCards.Add(DevilsDealGetTheCardType);
        }
        DevilsDealChangeFinsh = false;
        DevilsDealGetTheCardType = null;
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            // Only when the partner is an AI seat and is also the deal's start player does this
            // seat wait 4 seconds and send DevilsDealChangeEnd.
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == AIDevilsPlayer && GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().isAIPlayer && GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == GameManager.Instance.DevilsDealStartPlayer)
            {
                yield return new WaitForSeconds(4f);
                GameManager.Instance.photonView.RPC("DevilsDealChangeEnd", PhotonTargets.All, 1);
            }
        }
    }
    //ベキＡＩ發動效果
    public void AIBigPanicPlay()
    {
        int Up = PlayerID;
        if (Up == 1)
        {
            Up = GameManager.Instance.PlayerList.Count;
        }
        else
        {
            Up -= 1;
        }
        GameManager.Instance.photonView.RPC("BigPanicUpPlayer", PhotonTargets.All, Up, PlayerID);
    }
    /// <summary>
    /// Replaces the hand with the offered cards and empties the cover. The copy must come before
    /// tmpSendCards is cleared, or the cards would be lost.
    /// </summary>
    public void AIBigPanicCards()
    {
        AiCards.Clear();
        AiCoverCards.Clear();
        AiCards.AddRange(tmpSendCards);
        tmpSendCards.Clear();
    }
    #endregion
}
