/*
 * Rotates the table camera rig, the scene centre and a dust backdrop around the Y axis in step.
 * Each turns at its own ratio and is clamped to a range sized from the room's seat count. It also
 * resolves which player a dragged targeting card points at, with a raycast from the mouse
 * position. In normal play, a drag over a player sets SelectPlayer, and touches near the screen
 * edges scroll the view. When CoverCardsSelectPlayer is set, a mouse release on a valid player
 * sends the matching card RPC. A release with no valid target leaves the selection open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RotateBGCam : MonoBehaviour {
    public static RotateBGCam Instance;
    public GameObject Scene_Center;
    public GameObject BG_dust;
    Camera Cam;
    Card tmpCard;
    bool isMove;
    float RotationSensitivity = 50f;
    /// <summary>
    /// These starting values are replaced in Awake.
    /// </summary>
    float minAngle = 145f;
    float maxAngle = 215f;

    float minSceneAngle = 162.5f;
    float maxSceneAngle = 197.5f;
    float minDustAngle = 150.25f;
    float maxDustAngle = 209.75f;

    [HideInInspector] public float yRotate;
    [HideInInspector] public float yScene, yDust = 180;

    /// <summary>
    /// rotX, rotScene and yDust are the running yaw values that get clamped and then written to the
    /// camera parent, Scene_Center and BG_dust.
    /// </summary>
    [HideInInspector] public float rotX;
    [HideInInspector] public float rotScene;
    [HideInInspector] public float rotDust = 180;

    /// <summary>
    /// Horizontal length of the last swipe, set when a touch ends. PlayerCardBox sets it to zero
    /// after a card is played.
    /// </summary>
    [HideInInspector] public float deltaX;

    /// <summary>
    /// The touch where the current swipe began. A move is measured from this point, not from the
    /// last frame, so the further the finger is from its start, the faster the view turns.
    /// </summary>
    Touch initTouch = new Touch();

    float rotSpeed = 0.4f;
    /// <summary>
    /// rotX -= rotDir * dt * rotSpeed * dir works out to rotX += 0.2 * rotDir * dt, so a positive
    /// rotDir turns the camera parent towards maxAngle.
    /// </summary>
    float dir = -0.5f;

    Vector3 origRot;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else {
            Destroy(this);
        }
        // MaxPlayers / 2 is integer division. With 8 seats, 4 * 8.75 = 35 gives 145..215. With 7
        // seats, 3 * 8.75 = 26.25 gives 153.75..206.25, because odd counts round down.
        minAngle = 180 - PhotonNetwork.room.MaxPlayers / 2 * 8.75f;
        maxAngle = 180 + PhotonNetwork.room.MaxPlayers / 2 * 8.75f;
        // The scene range is half as wide and the dust range uses its own factor. With 8 seats
        // these give 162.5..197.5 and 150.25..209.75.
        minSceneAngle = 180 - PhotonNetwork.room.MaxPlayers / 2 * 4.375f;
        maxSceneAngle = 180 + PhotonNetwork.room.MaxPlayers / 2 * 4.375f;
        minDustAngle = 180 - PhotonNetwork.room.MaxPlayers / 2 * 7.4375f;
        maxDustAngle = 180 + PhotonNetwork.room.MaxPlayers / 2 * 7.4375f;
    }
    void Start() {
        Cam = gameObject.GetComponent<Camera>();
        // Only the pitch-like x value is cached into rotX here; the touch code later reloads rotX
        // from the parent's yaw.
        origRot = Cam.transform.eulerAngles;
        rotX = origRot.x;
    }
    /// <summary>
    /// The player hit by the last raycast. On release it is read to check that player's hand count.
    /// </summary>
    Server_Player Select_ServerPlayer;
    [HideInInspector] public int SelectPlayer;
    [HideInInspector] public bool CoverCardsSelectPlayer;
    [HideInInspector] public CardType CoverCardis;
    void Update() {
        DeskopInput();
    }
    void DeskopInput() {
        // Targeting mode: the mouse button held with a card dragged aims, holding without a card
        // turns the view, and release commits.
        if (CoverCardsSelectPlayer) {
            Ray ray = Cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit Hit;
            // A hit on anything not tagged Player resets the target to 0, so a release there does
            // not fire.
            if (Input.GetMouseButton(0) && Physics.Raycast(ray, out Hit) && MyCard.Instance.DragCard != null) {
                if (Hit.transform.tag == "Player") {
                    SelectPlayer = Hit.transform.parent.GetComponent<Server_Player>().PlayerID;
                    Select_ServerPlayer = Hit.transform.parent.GetComponent<Server_Player>();
                }
                else
                    SelectPlayer = 0;
            }
            if(Input.GetMouseButton(0) && MyCard.Instance.DragCard == null) {
                RotationCam();
            }
            if (Input.GetMouseButtonUp(0)) {
                if (SelectPlayer != 0) {
                    // The flag is cleared before the switch. The empty-hand branches set it back
                    // so the player can aim again.
                    CoverCardsSelectPlayer = false;
                    switch (CoverCardis) {
                        case CardType.Allegations:
                            GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, SelectPlayer, PhotonNetwork.player.ID);
                            break;
                        case CardType.WitchTemptation:
                            // WitchTemptation, DevilsDeal and Judgment need a target with at least
                            // one hand card. Allegations does not check this.
                            if (Select_ServerPlayer.PlayerMyCards == 0) {
                                // Only the player whose turn it is sees the tip.
                                if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID) {
                                    GameManager.Instance.GameTips.gameObject.SetActive(true);
                                    GameManager.Instance.GameTips.GetComponent<Text>().text = "目標沒有手牌，不能指定！";
                                    GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
                                }
                                 CoverCardsSelectPlayer = true;
                            }
                            else {
                                GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, SelectPlayer, PhotonNetwork.player.ID);
                            }
                            break;
                        case CardType.DevilsDeal:
                            if (Select_ServerPlayer.PlayerMyCards == 0) {
                                if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID) {
                                    GameManager.Instance.GameTips.gameObject.SetActive(true);
                                    GameManager.Instance.GameTips.GetComponent<Text>().text = "目標沒有手牌，不能指定！";
                                    GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
                                }
                                CoverCardsSelectPlayer = true;

                            }
                            else {
                                // The local hand is handled before the RPC. The target is then
                                // stored in GameManager.DevilsDealPlayerID.
                                MyCard.Instance.DevilsDealAllCards();
                                GameManager.Instance.photonView.RPC("DevilsDealChangePlayer",
                                PhotonTargets.All, SelectPlayer,PhotonNetwork.player.ID);
                                GameManager.Instance.DevilsDealPlayerID = SelectPlayer;
                            }
                            break;
                        case CardType.Judgment:
                            if (Select_ServerPlayer.PlayerMyCards == 0) {
                                if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID) {
                                    GameManager.Instance.GameTips.gameObject.SetActive(true);
                                    GameManager.Instance.GameTips.GetComponent<Text>().text = "目標沒有手牌，不能指定！";
                                    GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
                                }
                                CoverCardsSelectPlayer = true;
                            }
                            else {
                                GameManager.Instance.photonView.RPC("JudgmentThePlayer", PhotonTargets.All, SelectPlayer, PhotonNetwork.player.ID);
                            }
                            break;
                    }
                }
                else {
                    // The release did not hit a player, so targeting mode stays on.
                    CoverCardsSelectPlayer = true;
                }
            }
        }
        else {
            if (MyCard.Instance.DragCard != null) {
                tmpCard = MyCard.Instance.DragCard;
                // A card whose colour is gray is skipped for targeting, but edge scrolling below
                // still runs while it is dragged.
                if (tmpCard.GetComponent<Card>().card_s.color != Color.gray) {
                    if (tmpCard.cardType == CardType.Allegations ||
                    tmpCard.cardType == CardType.WitchTemptation ||
                    tmpCard.cardType == CardType.DevilsDeal ||
                    tmpCard.cardType == CardType.Judgment
                    ) {
                        Ray ray = Cam.ScreenPointToRay(Input.mousePosition);
                        RaycastHit Hit;
                        if (Input.GetMouseButton(0) && Physics.Raycast(ray, out Hit)) {
                            if (Hit.transform.tag == "Player") {
                                if (tmpCard.cardType == CardType.DevilsDeal ||
                                    tmpCard.cardType == CardType.WitchTemptation ||
                                    tmpCard.cardType == CardType.Judgment
                                    ) {
                                    Select_ServerPlayer = Hit.transform.parent.GetComponent<Server_Player>();
                                    // An empty-handed target is refused: SelectPlayer keeps its
                                    // previous value and ShowCardPanel.FireCards is cleared.
                                    if (Select_ServerPlayer.PlayerMyCards == 0) {
                                        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID) {
                                            GameManager.Instance.GameTips.gameObject.SetActive(true);
                                            GameManager.Instance.GameTips.GetComponent<Text>().text = "目標沒有手牌，不能指定！";
                                            GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
                                        }
                                        ShowCardPanel.Instance.FireCards = null;
                                    }
                                    else {
                                        SelectPlayer = Hit.transform.parent.GetComponent<Server_Player>().PlayerID;
                                    }
                                }
                                else {
                                    SelectPlayer = Hit.transform.parent.GetComponent<Server_Player>().PlayerID;
                                }
                            }
                            else {
                                // Pointing off any player clears both the fire cards and the
                                // target.
                                ShowCardPanel.Instance.FireCards = null;
                                SelectPlayer = 0;
                            }
                        }
                        else if (Input.GetMouseButtonUp(0)) {
                            SelectPlayer = 0;
                        }

                    }
                }
                // While a card is dragged, a touch within 20 px of the left edge or at 810 px or
                // more turns the view at a fixed rate. For example, rotDir -100 lowers rotX by 20
                // degrees a second, rotScene by 10 and yDust by 17, each clamped to its range.
                foreach (Touch touch in Input.touches) {
                    if (touch.position.x <= 20) {
                        float rotDir = -100;
                        rotX -= rotDir * Time.deltaTime * rotSpeed * dir;
                        rotX = Mathf.Clamp(rotX, minAngle, maxAngle);
                        rotScene -= rotDir * Time.deltaTime * rotSpeed * dir * 0.5f;
                        rotScene = Mathf.Clamp(rotScene, minSceneAngle, maxSceneAngle);
                        yDust -= rotDir * Time.deltaTime * rotSpeed * dir * 0.85f;
                        yDust = Mathf.Clamp(yDust, minDustAngle, maxDustAngle);
                        Cam.transform.parent.eulerAngles = new Vector3(0f, rotX, 0f);
                        Scene_Center.transform.eulerAngles = new Vector3(0f, rotScene, 0f);
                        BG_dust.transform.eulerAngles = new Vector3(0f, yDust, 0f);
                    }
                    else if (touch.position.x >= 810) {
                        float rotDir = 100;
                        rotX -= rotDir * Time.deltaTime * rotSpeed * dir;
                        rotX = Mathf.Clamp(rotX, minAngle, maxAngle);
                        rotScene -= rotDir * Time.deltaTime * rotSpeed * dir * 0.5f;
                        rotScene = Mathf.Clamp(rotScene, minSceneAngle, maxSceneAngle);
                        yDust -= rotDir * Time.deltaTime * rotSpeed * dir * 0.85f;
                        yDust = Mathf.Clamp(yDust, minDustAngle, maxDustAngle);
                        Cam.transform.parent.eulerAngles = new Vector3(0f, rotX, 0f);
                        Scene_Center.transform.eulerAngles = new Vector3(0f, rotScene, 0f);
                        BG_dust.transform.eulerAngles = new Vector3(0f, yDust, 0f);
                    }
                }
            }
            else {
                RotationCam();
            }
        }
    }
    void RotationCam() {
        // Each rotation phase runs only when no card is being dragged and ShowCardPanel has no
        // fire cards, so dragging and aiming never turn the view.
        foreach (Touch touch in Input.touches) {
            // Reloads the running yaw values from the current transforms, so the clamps and deltas
            // start from where the view really is.
            if (touch.phase == TouchPhase.Began) {
                if (MyCard.Instance.DragCard == null && ShowCardPanel.Instance.FireCards == null) {
                    isMove = true;
                    float rotateY = Cam.transform.parent.localEulerAngles.y;
                    float sceneY = Scene_Center.transform.localEulerAngles.y;
                    rotX = rotateY;
                    rotScene = sceneY;
                    yDust = BG_dust.transform.localEulerAngles.y;
                    initTouch = touch;
                }
            }
            else if (touch.phase == TouchPhase.Moved) {
                if (MyCard.Instance.DragCard == null && ShowCardPanel.Instance.FireCards == null) {
                    isMove = true;
                    // Example: a finger 50 px left of its start gives rotDir 50, so rotX rises 10
                    // degrees a second, rotScene 5 and yDust 8.5, for as long as the finger stays
                    // there.
                    float rotDir = initTouch.position.x - touch.position.x;
                    rotX -= rotDir * Time.deltaTime * rotSpeed * dir;
                    rotX = Mathf.Clamp(rotX, minAngle, maxAngle);
                    rotScene -= rotDir * Time.deltaTime * rotSpeed * dir * 0.5f;
                    rotScene = Mathf.Clamp(rotScene, minSceneAngle, maxSceneAngle);
                    yDust -= rotDir * Time.deltaTime * rotSpeed * dir * 0.85f;
                    yDust = Mathf.Clamp(yDust, minDustAngle, maxDustAngle);
                    Cam.transform.parent.eulerAngles = new Vector3(0f, rotX, 0f);
                    Scene_Center.transform.eulerAngles = new Vector3(0f, rotScene, 0f);
                    BG_dust.transform.eulerAngles = new Vector3(0f, yDust, 0f);
                }
            }
            else if (touch.phase == TouchPhase.Ended) {
                //touch is no longer active    
                if (MyCard.Instance.DragCard == null && ShowCardPanel.Instance.FireCards == null) {
                    // Records the swipe distance before initTouch is replaced with an empty touch.
                    deltaX = initTouch.position.x - touch.position.x;
                    initTouch = new Touch();
                    isMove = false;
                }
            }
        }
    }
}
