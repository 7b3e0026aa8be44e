/*
 * Wraps the game server's HTTP API in one scene-wide component. Each public call builds a URL from
 * UrlTitle plus an endpoint path, turns any request data into JSON bytes, and starts a coroutine
 * that sends it with UnityWebRequest. Results reach the caller only through the
 * UnityAction<string> callback, which gets the raw response body and runs only when the request
 * reports no error. Failed requests are either logged or, for the name-posting routines, read for
 * a status code that rewrites a name input field. UrlTitle is set in Awake, so calls belong after
 * that; endpoints tied to a player take the caller's token.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using Common.Tool;
using UnityEngine.Networking;
using UnityEngine.Events;

public class DBManager : MonoBehaviour
{
    /// <summary>
    /// Base address copied into UrlTitle in Awake. Endpoint paths such as "api/ping" are appended
    /// with no separator, so this value must end with a slash.
    /// </summary>
    public string LocalUrl = "http://gameapi.example/";

    string Mallitems_json = String.Empty;

    /// <summary>
    /// Set by the first instance to wake and read by other managers to reach this component.
    /// </summary>
    public static DBManager Manager = null;

    /// <summary>
    /// Prefix of every request URL. Each method reads it when it builds its URL, so changing it
    /// after Awake redirects all later calls.
    /// </summary>
    public string UrlTitle = String.Empty;

    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            // Destroy(this) removes only this component, not its GameObject, so Manager keeps
            // pointing to the first instance.
            Destroy(this);
        }

        // Runs for every instance, including one that has just queued itself for destruction.
        UrlTitle = LocalUrl;
    }

    IEnumerator Start()
    {
        // Start yields until the Photon manager exists and the login manager reports IsLogin, then
        // ends with no further work.
        yield return new WaitUntil(() => photonManager.Manager != null);

            //取得登入資訊
            yield return new WaitUntil(() => LoginManager.Manager != null);
            yield return new WaitUntil(()=>LoginManager.Manager.IsLogin==true);
    }

    public void getPing(UnityAction<string> action)
    {
        // Gives UrlTitle + "api/ping". The GET calls in this group send no Authorization header.
        string url = UrlTitle +"api/ping";
        StartCoroutine(GameGET(action, url, null));
    }

    public void getConfig(UnityAction<string> action)
    {
        string url = UrlTitle + "api/config";
        StartCoroutine(GameGET(action, url, null));
    }

    public void getAnnouncement(UnityAction<string> action)
    {
        string url = UrlTitle + "api/announcement_one";
        StartCoroutine(GameGET(action, url, null));
    }

    /// <summary>
    /// Unauthenticated GET shared by ping, config and announcement. The callers here pass null for
    /// jsonbyte. On any request.error the body is only written to the log, so the callback never
    /// runs for a failed call.
    /// </summary>
    public IEnumerator GameGET(UnityAction<string> callback, string url, byte[] jsonbyte)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "GET",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            // The callback may be null, in which case the response body is dropped.
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Creates an account from a display name. If the server rejects the name, HttpPost reports it
    /// in NameManager's input field.
    /// </summary>
    public void register(UnityAction<string> action, string newname)
    {
        string url = UrlTitle + "api/register";
        SendnewName user = new SendnewName { name = newname };
        StartCoroutine(HttpPost(action, url, user.ToJsonByte()));
    }

    /// <summary>
    /// The Google and Apple registration calls send both the platform id and the chosen name in one
    /// JSON object.
    /// </summary>
    public void registerGoogle(UnityAction<string> action, string Google_id, string _name)
    {
        string url = UrlTitle + "api/register/google";
        SendGoogleID user = new SendGoogleID { id = Google_id, name = _name };
        StartCoroutine(HttpPost(action, url, user.ToJsonByte()));
    }

    public void registerApple(UnityAction<string> action, string Apple_id, string _name)
    {
        string url = UrlTitle + "api/register/apple";
        SendAppleID user = new SendAppleID { id = Apple_id, name = _name };
        StartCoroutine(HttpPost(action, url, user.ToJsonByte()));
    }

    /// <summary>
    /// Login sends only the id. A successful body goes to the callback, and errors go through the
    /// same code handling as registration.
    /// </summary>
    public void Login(UnityAction<string> action, string Login_id)
    {
        string url = UrlTitle + "api/login";
        SendLoginID user = new SendLoginID { id = Login_id };
        StartCoroutine(HttpPost(action, url, user.ToJsonByte()));
    }

    /// <summary>
    /// Unauthenticated POST used by registration and login. On success the callback gets the body.
    /// On error the body is parsed as a NameRequest, and its code picks a message.
    /// </summary>
    public IEnumerator HttpPost(UnityAction<string> callback, string url, byte[] jsonbyte)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        // UnityWebRequest fills error for HTTP error statuses as well as network failures, so a
        // server rejection with a JSON body arrives in this branch.
        if (!string.IsNullOrEmpty(request.error))

        {
            // Code 4002 gives the too-short message, 4003 the too-long message and 4004 the
            // duplicate message. Any other code leaves the UI unchanged and the callback uncalled.
            NameRequest nrq = JsonMapper.ToObject<NameRequest>(request.downloadHandler.text);
            if(nrq.code==4002){
                // Clearing the typed text comes first, because the placeholder holding the message
                // is shown only while the field is empty.
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過短";
            }
            else if(nrq.code==4003){
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過長";
            }else if(nrq.code==4004){
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱重複";
            }
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Renames the signed-in player through NamePost, passing the token for the Authorization
    /// header.
    /// </summary>
    public void rename(UnityAction<string> action, string newname, string token)
    {
        string url = UrlTitle + "api/rename";
        SendnewName user = new SendnewName { name = newname };
        StartCoroutine(NamePost(action, url, user.ToJsonByte(), token));
    }

    /// <summary>
    /// Same flow as HttpPost with an Authorization header added. Name errors still go to
    /// NameManager's input field.
    /// </summary>
    public IEnumerator NamePost(UnityAction<string> callback, string url, byte[] jsonbyte,string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        // The token is sent exactly as passed, with no scheme prefix added, so any prefix the
        // server expects must already be in the string.
        request.SetRequestHeader("Authorization",token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            NameRequest nrq = JsonMapper.ToObject<NameRequest>(request.downloadHandler.text);
            if(nrq.code==4002){
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過短";
            }
            else if(nrq.code==4003){
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過長";
            }else if(nrq.code==4004){
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                NameManager.Manager.inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱重複";
            }
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    //SettingName
    public void SettingRename(UnityAction<string> action, string newname, string token)
    {
        // Same endpoint as rename. The only difference is that errors are shown by SettingNamePost
        // in SettingNameManager's _ChangeInput field.
        string url = UrlTitle + "api/rename";
        SendnewName user = new SendnewName { name = newname };
        StartCoroutine(SettingNamePost(action, url, user.ToJsonByte(), token));
    }

    public IEnumerator SettingNamePost(UnityAction<string> callback, string url, byte[] jsonbyte,string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("Authorization",token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            // Same 4002, 4003 and 4004 mapping as NamePost, applied to the settings screen's input
            // component.
            NameRequest nrq = JsonMapper.ToObject<NameRequest>(request.downloadHandler.text);
            if(nrq.code==4002){
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().text = string.Empty;
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過短";
            }
            else if(nrq.code==4003){
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().text = string.Empty;
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱過長";
            }else if(nrq.code==4004){
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().text = string.Empty;
                SettingNameManager.Manager._ChangeInput.GetComponent<InputField>().placeholder.GetComponent<Text>().text = "名稱重複";
            }
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }
    
    //Rank
    public void RankWitch(UnityAction<string> action,string token){
        // Six leaderboard calls share RankGet and differ only in their path. Note that RankHuman
        // requests "api/rank/witchhunt".
        string url = UrlTitle + "api/rank/witch";
        StartCoroutine(RankGet(action, url, null,token));
    }

    public void RankServant(UnityAction<string> action,string token)
    {
        string url = UrlTitle + "api/rank/servant";
        StartCoroutine(RankGet(action, url, null,token));
    }

    public void RankHuman(UnityAction<string> action,string token)
    {
        string url = UrlTitle + "api/rank/witchhunt";
        StartCoroutine(RankGet(action, url, null,token));
    }

    public void RankJudgment(UnityAction<string> action,string token)
    {
        string url = UrlTitle + "api/rank/judgment";
        StartCoroutine(RankGet(action, url, null,token));
    }

    public void RankAccusation(UnityAction<string> action,string token)
    {
        string url = UrlTitle + "api/rank/accusation";
        StartCoroutine(RankGet(action, url, null,token));
    }

    public void RankScore(UnityAction<string> action,string token)
    {
        string url = UrlTitle + "api/rank/score";
        StartCoroutine(RankGet(action, url, null,token));
    }

    /// <summary>
    /// Authenticated GET shared by the rank calls. On error the body is only logged, so the
    /// callback never runs.
    /// </summary>
    public IEnumerator RankGet(UnityAction<string> callback, string url, byte[] jsonbyte,string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "GET",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("Authorization",token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    public void GetGemCount(UnityAction<string> action, string token, string gem_id)
    {
        // gem_id is appended as the last path segment exactly as given, for example UrlTitle +
        // "api/gem/" + gem_id.
        string url =UrlTitle + "api/gem/" + gem_id;
       
        StartCoroutine(GemGet(action, url , null, token));
    }

    public void GetGems(UnityAction<string> action, string token)
    {
        // Without an id segment this asks for the player's whole gem list. The response body is
        // passed through GemGet unparsed.
        string url = UrlTitle + "api/gem";

        StartCoroutine(GemGet(action, url, null, token));
    }

    /// <summary>
    /// Same authenticated GET pattern as RankGet: body to the callback on success, log only on
    /// error.
    /// </summary>
    public IEnumerator GemGet(UnityAction<string> callback, string url, byte[] jsonbyte, string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "GET",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("Authorization", token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    //ios自動續訂>android 內購
    public void receiptGoogle(UnityAction<string> action, string token, string _productID, string _transactionID, string _purchaseToken)
    {
        // Posts the Google purchase's productID, transactionID and purchaseToken together with the
        // player's token.
        string url = UrlTitle + "api/receipt/google";
        SendreceiptGoogle receipt = new SendreceiptGoogle { productID = _productID, transactionID = _transactionID, purchaseToken = _purchaseToken };
        StartCoroutine(receiptPost(action, url, receipt.ToJsonByte(), token));
    }

    public void receiptApple(UnityAction<string> action, string token, string productToken)
    {
        // The Apple variant sends a single token field. Both receipt calls share receiptPost.
        string url = UrlTitle + "api/receipt/apple";
        SendreceiptApple receipt = new SendreceiptApple { token=productToken };
        StartCoroutine(receiptPost(action, url, receipt.ToJsonByte(), token));
    }

    /// <summary>
    /// Authenticated POST for receipts. Errors are logged, and only a successful body reaches the
    /// callback.
    /// </summary>
    public IEnumerator receiptPost(UnityAction<string> callback, string url, byte[] jsonbyte, string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("Authorization", token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }

    public void gemDecr(UnityAction<string> action, string playerID, int _b101, int _b102, int _c101, int _c102, int _c103)
    {
        // playerID goes into the path under "api/serv/". The five counts travel as JSON fields
        // b101, b102, c101, c102 and c103.
        string url = UrlTitle + "api/serv/player_gem_decr/" + playerID;
        Gems gem = new Gems { b101 = _b101, b102 = _b102, c101 = _c101, c102 = _c102, c103 = _c103 };

        StartCoroutine(GemDecrPost(action, url, gem.ToJsonByte()));
    }

    /// <summary>
    /// Posts with only the JSON content type, so this is the one player-specific POST here that
    /// carries no Authorization header.
    /// </summary>
    public IEnumerator GemDecrPost(UnityAction<string> callback, string url, byte[] jsonbyte)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }


    public void foreignGoogle(UnityAction<string> action, string Google_id,string token)
    {
        //遊戲帳號
        string url = UrlTitle + "api/foreign/google";
        // Only the id is set here, and the request object's name is left at its default. The
        // logged-in player's token identifies the account.
        SendGoogleID user = new SendGoogleID { id = Google_id };
        StartCoroutine(foreignPost(action, url, user.ToJsonByte(), token));
    }

    public void foreignApple(UnityAction<string> action, string Apple_id, string token)
    {
        //遊戲帳號
        string url = UrlTitle + "api/foreign/apple";
        SendAppleID user = new SendAppleID { id = Apple_id };
        StartCoroutine(foreignPost(action, url, user.ToJsonByte(), token));
    }

    /// <summary>
    /// Authenticated POST for the Google and Apple calls. The error body is logged, and the
    /// callback runs only on success.
    /// </summary>
    public IEnumerator foreignPost(UnityAction<string> callback, string url, byte[] jsonbyte, string token)
    {
        UnityWebRequest request = new UnityWebRequest()
        {
            url = url,
            method = "POST",
            uploadHandler = new UploadHandlerRaw(jsonbyte),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("Authorization", token);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))

        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            if (callback != null)
            {
                callback(request.downloadHandler.text);
            }
        }
    }
}
