/*
 * Shows a text bar that explains a card type, with an arrow under the card it belongs to. When the
 * bar is hidden, ShowCardtips opens it at once. When the bar is open, AnimCardtips plays the out
 * animation and then either moves to the new card or, for the same card again, closes the bar.
 * NowCardNum remembers which card the bar belongs to, so a repeat request toggles it off.
 * SelectCard fills the text from the card type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cardtips : MonoBehaviour {
    public static Cardtips instance = null;

    public GameObject tipsBar;
    public GameObject Arrow; //木偶分類指示器
    private Text tips_txt; //文字介紹資訊
    private int NowCardNum = 0; //第幾個偶在pop，避免重複

    void Awake() {
        // The first instance becomes instance; any later one removes only this component.
        if (instance == null) {
            instance = this;
        } else if (instance != null) {
            Destroy(this);
        }
    }

    // Use this for initialization
    void Start () {
        // tips_txt is cached here from the bar's first child, so ShowCardtips must not run before
        // Start.
        tips_txt = tipsBar.transform.GetChild(0).gameObject.GetComponent<Text>();
    }

    public void ShowCardtips(CardType cardType, int cardNum) {
        if (tipsBar.activeSelf) {
            StartCoroutine(AnimCardtips(cardType, cardNum));
        }
        else {
            NowCardNum = cardNum;
            tipsBar.SetActive(true);
            this.gameObject.GetComponent<Animator>().SetTrigger("tipsIn");
            // The arrow moves 310 units per card, starting from -450: card 0 sits at -450 and card
            // 2 at 170.
            int ArrowX = (-450 + cardNum * 310);
            Arrow.transform.localPosition = new Vector3(ArrowX, -187f, 0f);
            SelectCard(cardType);
        }
    }

    IEnumerator AnimCardtips(CardType cardType, int cardNum) {
        if (cardNum != NowCardNum) {
            NowCardNum = cardNum;
            this.gameObject.GetComponent<Animator>().SetTrigger("tipsOut");
            // Waiting first for the out state stops the time check from passing early on the
            // previous state, whose normalized time may already be above 1.
            yield return new WaitUntil(() => this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Cardtips_out")==true);
            yield return new WaitUntil(() => this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
            int ArrowX = (-450 + cardNum * 310);
            Arrow.transform.localPosition = new Vector3(ArrowX, -187f, 0f);
            SelectCard(cardType);
            this.gameObject.GetComponent<Animator>().SetTrigger("tipsIn");
        }
        else {
            this.gameObject.GetComponent<Animator>().SetTrigger("tipsOut");
            yield return new WaitUntil(() => this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Cardtips_out") == true);
            yield return new WaitUntil(() => this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
            tipsBar.SetActive(false);
        }
    }

    private void SelectCard(CardType cardType) {
        switch (cardType) {
            case CardType.TheBegin:
                tips_txt.text = "擁有此牌的人開局，順時鐘進行遊戲。";
                break;
            case CardType.Witch:
                tips_txt.text = "拿到這張卡片的玩家就是「女巫」，當手上只剩此卡片時才可以打出，打出後以「女巫」身分獲勝。";
                break;
            case CardType.MagicServant:
                tips_txt.text = "打出此卡=宣布自己加入女巫陣營，與女巫一起勝利/失敗。\n ※作為手牌則沒有效果。";
                break;
            case CardType.Allegations:
                tips_txt.text = "手牌<3時才可使用，指定1名玩家並猜他手中有角色卡。目標玩家手中若有「女巫」卡，則強制打出、指控者獲勝。";
                break;
            case CardType.Argument:
                tips_txt.text = "可以當一般卡打出，沒有效果。被指控玩家手中若同時有此卡 &「女巫」/「魔僕」/「鄉民」卡，則可以否認、繼續遊戲。";
                break;
            case CardType.WitchTemptation:
                tips_txt.text = "指定任一名玩家，私下看對方所有的手牌、並指定對方覆蓋1張牌於面前，輪到該玩家出牌時掀開。(即強制指定出牌) \n※不得違反指控/女巫卡的出牌限制。";
                break;
            case CardType.CountryPeople:
                tips_txt.text = "打出宣告自己是鄉民。遊戲結束時，玩家若為勝利的一方，分數額外 + 1分。\n※不能指定別人。\n※作為手牌則沒有效果。";
                break;
            case CardType.Panic:
                tips_txt.text = "所有人在場中間覆蓋1張自選的手牌、充分混合後，從打出此卡的玩家開始、順時鐘方向取回1張作為手牌。\n※沒手牌的玩家也要取牌。";
                break;
            case CardType.Whisper:
                tips_txt.text = "由打出此卡的玩家開始，所有人向下家抽1張手牌(暫不放入手牌)，等所有人完成後才能放入手牌。\n※沒手牌的玩家也要加入。";
                break;
            case CardType.DevilsDeal:
                tips_txt.text = "指定一位玩家，雙方牌面朝下交換1張手牌。\n※可以決定要給對方甚麼牌。\n※不能指定沒有手牌的玩家。\n※若打出後自己無手牌，則無須提供交換、僅接收對方1張手牌。";
                break;
            case CardType.Judgment:
                tips_txt.text = "指定一位玩家棄1張手牌，被指定的玩家可以自己決定丟棄哪張卡。如果被棄的手牌是「女巫」，則出「判決」卡的玩家勝利。如果被棄的手牌不是「女巫」，則棄牌玩家可以回收「判決」卡作為手牌。";
                break;
            // Other card types leave the previous text in place.
            default:
                break;
        }
    }
}
