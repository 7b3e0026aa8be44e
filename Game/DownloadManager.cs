/*
 * Brings the game's downloadable audio, music and images up to date, then moves on to the
 * LoadingUI scene. Awake asks DBManager for the server config, and HttpRequest splits the reply
 * into three file lists. Once all three lists have arrived, Start compares them with a bundled
 * record of name, url and md5, appends new entries, rewrites changed md5 values, and starts one
 * coroutine per listed file. DownloadTexture and DownloadMusic share the counters downloadindex
 * and downloadAll. Each finished file advances the progress bar, and the coroutine that reaches
 * the total loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Events;
using System;

public class DownloadManager : MonoBehaviour
{
    public Text ServerTxt;

    public Slider _loadingBar;

    /// <summary>
    /// Scratch value holding each new record entry as JsonData before it is appended.
    /// </summary>
    JsonData newDownloadJson;

    /// <summary>
    /// Counts finished files. It is compared with downloadAll, the total of all three lists, to
    /// decide when to change scene.
    /// </summary>
    int downloadindex;
    int downloadAll;

    /// <summary>
    /// Filled in the order AUDIO, MUSIC, IMAGE, so index i lines up with the i-th array of the
    /// bundled record.
    /// </summary>
    List<fileinfo[]> downloadFildlist = new List<fileinfo[]>();

    public static DownloadManager Manager = null;

    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            Destroy(this);
        }

        // Cached files live under persistentDataPath/download, which must exist before any
        // coroutine writes to it.
        string downloadDir = UnityEngine.Application.persistentDataPath + "/download";
        if (!System.IO.Directory.Exists(downloadDir))
        {
            System.IO.Directory.CreateDirectory(downloadDir);
        }

        // DBManager.Manager must already be assigned when this Awake runs. The config reply
        // arrives later, through HttpRequest.
        DBManager.Manager.getConfig(HttpRequest);

    }

    /// <summary>
    /// Parses the config reply and adds its three arrays in a fixed order. Start waits until all
    /// three are present.
    /// </summary>
    private void HttpRequest(string request)
    {
        downloadFileInfo newMD5json = JsonMapper.ToObject<downloadFileInfo>(request);
        downloadFildlist.Add(newMD5json.data.AUDIO);
        downloadFildlist.Add(newMD5json.data.MUSIC);
        downloadFildlist.Add(newMD5json.data.IMAGE);     
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() => downloadFildlist.Count == 3);

        // The bundled record holds one array per group, in the same order as the list, and each
        // element carries name, url and md5.
        string jsonString = Resources.Load<TextAsset>("DownloadFile").text;
        JsonData jsondata = JsonMapper.ToObject(jsonString);

        // downloadAll is summed before any coroutine starts. This matters because a cached texture
        // is counted inside StartCoroutine itself, before it first yields.
        for (int j = 0; j < downloadFildlist.Count; j++)
            downloadAll += downloadFildlist[j].Length;
        


        for (int i = 0; i < downloadFildlist.Count; i++)
        {
            // Entries past the record's end are new: the first pass adds and downloads them all;
            // each entry the record already held is checked against its md5.
            int recorded = jsondata[i].Count;
            for (int j = 0; j < downloadFildlist[i].Length; j++)
            {
                // This is true only while j is 0, because the loop below grows the record to the
                // list's length. For example, with 5 listed and 3 recorded, j=0 adds entries 3 and
                // 4 and starts their downloads. Then j=0..2 are checked below and j=3..4 are
                // skipped, so five coroutines start for five entries.
                if (downloadFildlist[i].Length > jsondata[i].Count)
                {
                    for (int k = jsondata[i].Count; k < downloadFildlist[i].Length; k++)
                    {
                        fileinfo data = new fileinfo();

                        data.name = downloadFildlist[i][k].name;
                        data.url = downloadFildlist[i][k].url;
                        data.md5 = downloadFildlist[i][k].md5;

                        newDownloadJson = JsonMapper.ToObject(JsonMapper.ToJson(data));
                        jsondata[i].Add(newDownloadJson);

                        // The whole record is rewritten to Application.dataPath/Resources after
                        // each added entry.
                        System.IO.File.WriteAllText(Application.dataPath + "/Resources/DownloadFile.json", RecordJson(jsondata));

                        // The handler is chosen by whether the name contains AUDIO or MUSIC, not
                        // by which group the entry came from. Any other entry is fetched as a
                        // texture and saved with .png appended.
                        if (downloadFildlist[i][k].name.Contains("AUDIO"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][k].url), downloadFildlist[i][k].name,"AUDIO"));
                        } 
                        else if (downloadFildlist[i][k].name.Contains("MUSIC"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][k].url), downloadFildlist[i][k].name,"MUSIC"));
                        } 
                        else
                        {
                            StartCoroutine(DownloadTexture(new WWW(downloadFildlist[i][k].url), downloadFildlist[i][k].name + ".png"));
                        }
                    }
                }
                if (j < recorded)
                {
                    // A matching md5 still starts a coroutine so the file gets counted. For a
                    // cached image, DownloadTexture then skips waiting on the network.
                    if (downloadFildlist[i][j].md5 == jsondata[i][j]["md5"].ToString())
                    {
                        if (downloadFildlist[i][j].name.Contains("AUDIO"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name,"AUDIO"));
                        } 
                        else  if (downloadFildlist[i][j].name.Contains("MUSIC"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name,"MUSIC"));
                        } 
                        else
                        {
                            StartCoroutine(DownloadTexture(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name + ".png"));
                        }
                    }
                    else
                    {
                        // Stores the new md5 and saves the record before the fresh copy is
                        // fetched.
                        jsondata[i][j]["md5"] = downloadFildlist[i][j].md5;
                        System.IO.File.WriteAllText(Application.dataPath + "/Resources/DownloadFile.json", RecordJson(jsondata));

                        if (downloadFildlist[i][j].name.Contains("AUDIO"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name,"AUDIO"));
                        }
                        else if (downloadFildlist[i][j].name.Contains("MUSIC"))
                        {
                            StartCoroutine(DownloadMusic(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name,"MUSIC"));
                        } 
                        else
                        {
                            // The cached image is stale, so it is removed to be downloaded again.
                            string stale = GetDownloadFilePath(downloadFildlist[i][j].name + ".png");
                            if (stale != null) File.Delete(stale);
                            StartCoroutine(DownloadTexture(new WWW(downloadFildlist[i][j].url), downloadFildlist[i][j].name + ".png"));
                        }
                    }
                }
                   
            }
        }
    }

    /// <summary>The record as JSON; JsonData.ToJson() would give back its first text after later changes.</summary>
    private static string RecordJson(JsonData record)
    {
        JsonWriter writer = new JsonWriter();
        record.ToJson(writer);
        return writer.ToString();
    }

    /// <summary>
    /// Resolves name inside persistentDataPath/download and returns null if the result lands
    /// outside it, as a name beginning "../" would. The trailing separator stops a sibling folder
    /// such as "download2" from matching the prefix.
    /// </summary>
    private static string GetDownloadFilePath(string name)
    {
        string baseDir = Path.GetFullPath(Application.persistentDataPath + "/download") + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(baseDir + name);
        return fullPath.StartsWith(baseDir, StringComparison.Ordinal) ? fullPath : null;
    }

    /// <summary>
    /// Skips the wait when the image is already cached or the path was rejected. Otherwise it waits
    /// for the download and saves the texture as PNG. Both routes count the file.
    /// </summary>
    IEnumerator DownloadTexture(WWW aDownload, string path)
    {
        string filePath = GetDownloadFilePath(path);
        if (filePath == null || File.Exists(filePath))
        {
            ServerTxt.text = "讀取中...";
            downloadindex = downloadindex + 1;
            // Decimal division keeps the fraction: 3 of 12 gives 0.25, where int division would
            // stay 0 until the last file.
            _loadingBar.value = (float)(downloadindex / (decimal)downloadAll);
            // Only the coroutine whose increment reaches downloadAll changes scene, after a
            // half-second pause.
            if (downloadindex == downloadAll)
            {
                yield return new WaitForSeconds(0.5f);
                SceneManager.LoadScene("LoadingUI");
            }
        }
        else
        {
            yield return (aDownload);
            // A failed download is counted but not cached, so the next start fetches it again.
            if (string.IsNullOrEmpty(aDownload.error))
            {
                Texture2D texture = aDownload.texture;

                // Encode texture into PNG
                var bytes = texture.EncodeToPNG();
                File.WriteAllBytes(filePath, bytes);
            }
            downloadindex = downloadindex + 1;
            _loadingBar.value = (float)(downloadindex / (decimal)downloadAll);

            ServerTxt.text = "下載中... (" + downloadindex + "/" + downloadAll + ")";
            if (downloadindex == downloadAll)
            {
                yield return new WaitForSeconds(0.5f);
                SceneManager.LoadScene("LoadingUI");
            }
        }
    }

    /// <summary>
    /// Both branches wait for the download and add the clip to AudioManager's Audio_List or
    /// Music_List by group. They differ only in the status text and in skipping the write when the
    /// path was rejected.
    /// </summary>
    IEnumerator DownloadMusic(WWW aDownload, string path, string group)
    {
        string filePath = GetDownloadFilePath(path);
        if (filePath != null && File.Exists(filePath))
        {
            yield return (aDownload);
            AudioClip audio = aDownload.GetAudioClip();
            audio.name = path;
            if (group == "AUDIO")
            {
                AudioManager.Manager.Audio_List.Add(audio);
            }
            else
            {
                AudioManager.Manager.Music_List.Add(audio);
            }
            // GetData fills interleaved samples for all channels, and each float becomes 4 bytes.
            // For example, 44100 samples × 2 channels gives 88200 floats and 352800 bytes, stored
            // as raw samples with no header.
            float[] data = new float[audio.samples * audio.channels];

            audio.GetData(data, 0);
            byte[] bytes = new byte[data.Length * 4];
            Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);

            File.WriteAllBytes(filePath, bytes);
            ServerTxt.text = "讀取中...";
            downloadindex = downloadindex + 1;
            _loadingBar.value = (float)(downloadindex / (decimal)downloadAll);

            if (downloadindex == downloadAll)
            {
                yield return new WaitForSeconds(0.5f);
                SceneManager.LoadScene("LoadingUI");
            }
        }
        else
        {
            yield return (aDownload);
            AudioClip audio = aDownload.GetAudioClip();
            audio.name = path;
            if (group == "AUDIO")
            {
                AudioManager.Manager.Audio_List.Add(audio);
            }
            else
            {
                AudioManager.Manager.Music_List.Add(audio);
            }
            float[] data = new float[audio.samples * audio.channels];

            audio.GetData(data, 0);
            byte[] bytes = new byte[data.Length * 4];
            Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
            // A rejected path still adds the clip and counts the file, but nothing is cached.
            if (filePath != null)
            {
                File.WriteAllBytes(filePath, bytes);
            }

            downloadindex = downloadindex + 1;
            _loadingBar.value = (float)(downloadindex / (decimal)downloadAll);

            ServerTxt.text = "下載中... (" + downloadindex + "/" + downloadAll + ")";
            if (downloadindex == downloadAll)
            {
                yield return new WaitForSeconds(0.5f);
                SceneManager.LoadScene("LoadingUI");
            }
        }
    }
}
