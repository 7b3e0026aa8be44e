/*
 * Shows who played which card. ShowCard looks up nicknames, puts the card's sprite and an action
 * line on this panel and activates it; Update hides it again once the Animator's layer-0 state has
 * played past its end. SelectGameStatusInfo builds the same line into ShowStatus and pushes it
 * into GameManager's three StatusInfo texts, a small log that scrolls upward when full. AddGemInfo
 * appends gem text to the newest entry. The name fields keep their values between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ShowCardInfo : MonoBehaviour
{   //出牌顯示畫面

    public static ShowCardInfo Instance;
    public Image DesCard;
    //顯示的卡片
    public Text Showinfo;
    //顯示誰出什麼卡
    string PlayerName;
    string toPlayerName;
    string ShowStatus;

    /// <summary>
    /// The first instance becomes Instance, and a later duplicate removes only this component.
    /// Either way the panel starts hidden and is shown by ShowCard.
    /// </summary>
    void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (gameObject.activeSelf)
        {
            // normalizedTime counts whole plays plus the fraction of the current one, so a value
            // such as 1.02 means layer 0 has run past one full play, and the panel hides itself.
            var stateinfo = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            //取得當前動畫的狀態值

            if (stateinfo.normalizedTime > 1.0f)
            {
                //如果當前播放進度>=1動畫結束
                gameObject.SetActive(false);
            }
        }
    }

    public void ShowCard(int PlayerId, int toPlayer, CardType cardType)
    {
        // Each search scans the whole PlayerList and keeps the last match. An id that matches no
        // player leaves the name from the previous call in place.
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerId)
            {
                PlayerName = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == toPlayer)
            {
                toPlayerName = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
        // The text is reset to the player's name here, then selectCard appends the action. For an
        // accusation this gives name + " 對 " + target + " 打出指控".
        Showinfo.text = PlayerName;

        selectCard(cardType, toPlayerName);

        gameObject.SetActive(true);
    }

    void selectCard(CardType cardType, string toPlayer)
    {
        // The sprite is picked by the enum's integer value, so CardSprite must follow CardType's
        // order. Only the accusation, temptation, devil's deal and judgment lines name the target,
        // and a type without a case keeps just the player's name.
        DesCard.sprite = DealController.Instance.CardSprite[(int)cardType];
        switch (cardType)
        {
            case CardType.TheBegin:
                Showinfo.text += " 打出一切的開端";
                break;
            case CardType.Witch:
                Showinfo.text += " 打出女巫";
                break;
            case CardType.MagicServant:
                Showinfo.text += " 打出魔僕";
                break;
            case CardType.Allegations:
                Showinfo.text += " 對 " + toPlayer + " 打出指控";
                break;
            case CardType.Argument:
                Showinfo.text += " 打出辯詞";
                break;
            case CardType.WitchTemptation:
                Showinfo.text += " 對 " + toPlayer + " 打出魔女的誘惑";
                break;
            case CardType.CountryPeople:
                Showinfo.text += " 打出鄉民";
                break;
            case CardType.Panic:
                Showinfo.text += " 打出恐慌";
                break;
            case CardType.Whisper:
                Showinfo.text += " 打出竊竊私語";
                break;
            case CardType.DevilsDeal:
                Showinfo.text += " 對 " + toPlayer + " 打出魔鬼的交易";
                break;
            case CardType.Judgment:
                Showinfo.text += " 對 " + toPlayer + " 打出判決";
                break;
        }
    }

    /// <summary>
    /// Uses the same lookup as ShowCard, but the line goes to the status log rather than this
    /// panel, and the panel is not shown.
    /// </summary>
    public void SelectGameStatusInfo(int PlayerId, int toPlayer, CardType cardType)
    {
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == PlayerId)
            {
                PlayerName = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == toPlayer)
            {
                toPlayerName = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
        ShowStatus = PlayerName;

        selectStatus(cardType, toPlayerName);
    }

    void selectStatus(CardType cardType, string toPlayer)
    {
        switch (cardType)
        {
            case CardType.TheBegin:
                ShowStatus += " 打出一切的開端";
                break;
            case CardType.Witch:
                ShowStatus += " 打出女巫";
                break;
            case CardType.MagicServant:
                ShowStatus += " 打出魔僕";
                break;
            case CardType.Allegations:
                ShowStatus += " 對 " + toPlayer + " 打出指控";
                break;
            case CardType.Argument:
                ShowStatus += " 打出辯詞";
                break;
            case CardType.WitchTemptation:
                ShowStatus += " 對 " + toPlayer + " 打出魔女的誘惑";
                break;
            case CardType.CountryPeople:
                ShowStatus += " 打出鄉民";
                break;
            case CardType.Panic:
                ShowStatus += " 打出恐慌";
                break;
            case CardType.Whisper:
                ShowStatus += " 打出竊竊私語";
                break;
            case CardType.DevilsDeal:
                ShowStatus += " 對 " + toPlayer + " 打出魔鬼的交易";
                break;
            case CardType.Judgment:
                ShowStatus += " 對 " + toPlayer + " 打出判決";
                break;
        }
        // CheckStatusInfo runs for every card type, so a type without a case logs just the
        // player's name.
        CheckStatusInfo(ShowStatus);
    }

    //儲存StatusInfo
    void CheckStatusInfo(string NewInfo)
    {
        // The entry goes into the first empty text of the three. When all are filled, each line
        // moves up one and the new entry takes the last, so the oldest is dropped: with A, B, C
        // shown, adding D leaves B, C, D.
        if (string.IsNullOrEmpty(GameManager.Instance.StatusInfo[0].text))
        {
            GameManager.Instance.StatusInfo[0].text = NewInfo;
        }
        else if (string.IsNullOrEmpty(GameManager.Instance.StatusInfo[1].text))
        {
            GameManager.Instance.StatusInfo[1].text = NewInfo;
        }
        else if (string.IsNullOrEmpty(GameManager.Instance.StatusInfo[2].text))
        {
            GameManager.Instance.StatusInfo[2].text = NewInfo;
        }
        else
        {
            GameManager.Instance.StatusInfo[0].text = GameManager.Instance.StatusInfo[1].text;
            GameManager.Instance.StatusInfo[1].text = GameManager.Instance.StatusInfo[2].text;
            GameManager.Instance.StatusInfo[2].text = NewInfo;
        }
    }

    public void AddGemInfo(string GemInfo)
    {
        // Gem text is appended to the newest filled entry: to [0] while [1] is empty, to [1] while
        // [2] is empty, otherwise to [2]. With all three empty it goes into [0].
        if (string.IsNullOrEmpty(GameManager.Instance.StatusInfo[1].text))
        {
            GameManager.Instance.StatusInfo[0].text += GemInfo;
        }
        else if (string.IsNullOrEmpty(GameManager.Instance.StatusInfo[2].text))
        {
            GameManager.Instance.StatusInfo[1].text += GemInfo;
        }
        else
        {
            GameManager.Instance.StatusInfo[2].text += GemInfo;
        }
    }
}
