/*
 * Wraps the game's Kii Cloud traffic. Most public methods put their arguments in a JsonObject, run
 * a named server code entry asynchronously, and pass a typed response or BeloteAPIError to a
 * caller-supplied delegate when the call returns. GetAPIError reads each reply's "returnedValue"
 * flags, and only when it finds no error is the "data" object parsed into BeloteAPIUser,
 * BeloteAPITeam or GameParamters. News comes in two stages: GetLatestNews fills the shared
 * Downloadedkiiobjects list, which the text and image readers then scan and cache by version.
 * SetupMyTopics subscribes the user's push topics and routes incoming messages to the On... events
 * by topic name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using KiiCorp.Cloud.Storage;
using KiiCorp.Cloud.Unity;
using UnityEngine;
using I2.Loc;
using JsonOrg;
using System.Linq;
using ArabicSupport;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class BeloteAPI
{
    /// <summary>
    /// Cache for the current user's "longCode" field. GetLongCode fills it after a successful user
    /// refresh and from then on answers from it without another request. Nothing in this class
    /// resets it, so it lasts as long as this BeloteAPI instance.
    /// </summary>
    private System.String longCode;
    /// <summary>
    /// News objects for the running platform, appended by GetLatestNews and read by
    /// DownloadTextFromServer and DownloadImageFromServer. GetNewsText and GetNewsImage treat Count
    /// == 0 as "not fetched yet", so once one match is stored they skip the query. Entries are
    /// never removed here.
    /// </summary>
    private List<KiiObject> Downloadedkiiobjects = new List<KiiObject>(); 

    /// <summary>
    /// Receives the Android version string and the localized, shaped release notes. Both are null
    /// when the "meta" object could not be loaded.
    /// </summary>
    public delegate void MetaCallback(String version, String notes);
    /// <summary>
    /// Ready is false with null text on any failure, or when the league object is not marked ready.
    /// Otherwise the text is the object's body decoded as UTF-8.
    /// </summary>
    public delegate void LeagueStatusCallback(bool Ready,String text);
    public delegate void UserDataCallback(UserDataResponse response);
    public delegate void BuyIAPCallback(BuyIAPResponse response);
    public delegate void WinGameCallback(WinGameResponse response);
    public delegate void LoseGameCallback(LoseGameResponse response);
    /// <summary>
    /// The argument is null on success. A non-null BeloteAPIError carries either the server's
    /// errorCode and errorMessage, or code -1 when the call itself failed with an exception.
    /// </summary>
    public delegate void ErrorCallback(BeloteAPIError error = null);
    public delegate void StringCallback(String response);
    public delegate void BoolCallback(bool success);
    public delegate void PushToUserCallback(PushToUserMessage message);
    public delegate void KiiTopicCallback(KiiTopic topic);
    public delegate void NewsCallback();
    /// <summary>
    /// NewUpdate is true for a freshly downloaded body, and for a cached one while the stored read
    /// flag is still 0. The text is null with false when nothing could be delivered.
    /// </summary>
    public delegate void NewsTextDownloadCallback(string NewsTextBody, bool NewUpdate);
    /// <summary>
    /// Same contract as the text callback, but the first argument carries the decoded image
    /// texture.
    /// </summary>
    public delegate void NewsImageDownloadCallback(Texture2D NewsTextBody, bool NewUpdate);
    public delegate void CheckDailyBonusCallback(CheckDailyBonusResponse response);
    public delegate void ClaimDailyBonusCallback(ClaimDailyBonusResponse response);
    public delegate void GetSurroundingLeaderboardsCallback(GetSurroundingLeaderboardsResponse response);
    public delegate void GetTopLeaderboardsCallback(GetTopLeaderboardsResponse response);
    public delegate void CreateTeamCallback(CreateTeamResponse response);
    public delegate void TeamsCallback(TeamsResponse response);
    public delegate void TeamCallback(TeamResponse response);
    public delegate void GameParamterCallback(GameParamterResponse response);
    /// <summary>
    /// Delivers the server's "userApplicaableForDisccount" flag and "RemainingTime" value. Both
    /// stay false and 0 on any failure.
    /// </summary>
    public delegate void UserApplicableCallback(bool isApplicable,double remaningSeconds);
    /// <summary>
    /// Delivers the store discount flag and the server's "percentage" value, or false and 0 on any
    /// failure.
    /// </summary>
    public delegate void UserStoreApplicableCallback(bool isApplicable, double DisscountPercentage);
    /// <summary>
    /// Delivers the server's "GiftGold" count, or 0 when the call or the server reports an error.
    /// </summary>
    public delegate void RemaningGiftGoldCallback(int remaningGold);

    

    /// <summary>
    /// Runs the "linkEmail" server code with the display name and reports the updated user. It
    /// shows the request pattern most methods below repeat: build arguments, Execute
    /// asynchronously, map a thrown exception to error -1, otherwise let GetAPIError decide, and
    /// parse "data" into BeloteAPIUser only when no error was found. The callback is called from
    /// both branches, so each completed call yields one reply with either error or user set.
    /// </summary>
    public void LinkEmail(System.String displayname, UserDataCallback callback)
    {
        // Created before the call and captured by the lambda, so the fields set inside reach the
        // caller through this one object.
        var response = new UserDataResponse();

        // Kii resolves the endpoint by this exact string, so it has to match the deployed server
        // code entry name.
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("linkEmail");

        JsonObject args = new JsonObject();

        args.Put("displayname", displayname);
        // The JsonObject becomes the single argument handed to the server code; its keys are the
        // parameter names on the wire.
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        // Execute returns at once. The lambda runs when Kii answers, with e set if the request
        // itself failed.
        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                Debug.Log(e.Message);
                // Code -1 marks a client-side or transport failure, as opposed to codes the server
                // puts in errorCode. The exception details go only to the log.
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                // The server code's payload sits under "returnedValue". It carries the error flag
                // and, on success, the "data" object.
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                // Assignment and test are combined: response.error takes GetAPIError's result, and
                // only a null result lets the user be parsed. On a server error, user stays null.
                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Link Email executed in " + result.ExecutedSteps + " steps");
            }
            // Reached from both branches, so even a failed call calls back. A null callback turns
            // the request into fire-and-forget.
            if(callback!=null)
            {
                callback(response);
            }
        });



    }
    /// <summary>
    /// Raised from the push handler registered in SetupMyTopics, one event per topic name. None
    /// fires until SetupMyTopics has run, and each is raised only when it has subscribers.
    /// </summary>
    public event PushToUserCallback OnReceivedGift;
    public event PushToUserCallback OnFriendRequest;
    public event PushToUserCallback OnFriendAccept;
    public event PushToUserCallback OnGameInvite;
    public event PushToUserCallback OnGameRefuse;
    public event PushToUserCallback OnGameRefuseInGame;
    public event PushToUserCallback OnAskedForHelp;

    /// <summary>
    /// Loads the object with id "a0" from the "meta" bucket and reports its Android version and the
    /// notes for the current language. NewKiiObject with an id only builds a local reference;
    /// Refresh fetches the stored fields before they can be read. On a fetch error the callback
    /// gets (null, null).
    /// </summary>
    public void GetLatestVersionAndNotes(MetaCallback callback)
    {
        KiiObject meta = Kii.Bucket("meta").NewKiiObject("a0");
        // The lambda runs after the network round trip, so callers must not expect the values when
        // this method returns.
        meta.Refresh((KiiObject refreshedObj, System.Exception e) =>
        {
            if (e != null)
            {
                string DownloadError = "Failed to load version: " + e.ToString();
                Debug.Log(DownloadError);
                if (callback != null)
                {
                    callback(null, null);
                }
                return;
            }
            else
            {
                // Both version and notes are nested objects keyed by platform. Only the "android"
                // entries are read, whatever platform is running.
                JsonObject version = refreshedObj.GetJsonObject("version");
                String v = version.GetString("android");

                JsonObject notes = refreshedObj.GetJsonObject("note");
                // Notes are picked by LocalizationManager.CurrentLanguage, so the server object
                // needs one key per language name in use. ArabicFixer.Fix reshapes the text for
                // display, with both extra options off.
                String n = ArabicFixer.Fix(notes.GetJsonObject("android").GetString(LocalizationManager.CurrentLanguage), false, false);


                if (callback != null)
                {
                    callback(v, n);
                }


            }
        });
    }
    /// <summary>
    /// Reads object "a0" of the "leaguesMeta" bucket. When its "Ready" flag is true, the object's
    /// body is downloaded and its UTF-8 text delivered with true. Otherwise, or on any failure, the
    /// callback gets false and null. Two nested asynchronous calls are chained, so the reply comes
    /// from whichever step ends the chain.
    /// </summary>
    public void GetLeagueStats(LeagueStatusCallback callback)
    {
        KiiObject leaguesMeta = Kii.Bucket("leaguesMeta").NewKiiObject("a0");
        leaguesMeta.Refresh((KiiObject refreshedObj, System.Exception e) =>
       {
           if (e != null)
           {
               string DownloadError = "Failed to load version: " + e.ToString();
               Debug.Log(DownloadError);
               if (callback != null)
               {
                   callback(false, null);
               }
               return;
           }
           else
           {
               // Read from the refreshed fields before any download; a false flag skips the body
               // download entirely.
               bool Ready = refreshedObj.GetBoolean("Ready");
               if (Ready)
               {
                   // DownloadBody writes the body into this stream. The lambda reads it back with
                   // ToArray, which a MemoryStream still allows after Close.
                   MemoryStream file = new MemoryStream();
                   refreshedObj.DownloadBody(file, (KiiObject downloadedobj, Stream s, Exception e2) =>
                   {
                       // Closed first so both the failure and the success path release it.
                       s.Close();

                       //if exception return 
                       if (e2 != null)
                       {
                           if (callback != null) callback(false, null);
                           return;
                       }
                       if (callback != null)
                       {
                           // The whole body is decoded as UTF-8 in one go; an empty body gives an
                           // empty string with true.
                           callback(true, System.Text.Encoding.UTF8.GetString(file.ToArray()));
                       }



                   });

               }
               else
               {
                   if (callback != null)
                   {
                       // Ready is false in this branch, so this is the same (false, null) reply as
                       // a failure.
                       callback(Ready, null);
                   }
               }



           }



       });

    }

    /// <summary>
    /// Queries the "News" bucket with an empty KiiQuery, which places no condition on the objects,
    /// and keeps those whose "Platform" field matches the running player. The callback takes no
    /// arguments and fires on failure as well as success, so callers learn the outcome only from
    /// Downloadedkiiobjects.
    /// </summary>
    public void GetLatestNews(NewsCallback callback)
    {
        // prepare query
        KiiQuery query = new KiiQuery();

        // run query
        Kii.Bucket("News").Query(query, (result, e) =>
        {

            // On a query error nothing is added, so the readers that follow see an empty list and
            // report (null, false).
            if (e != null)
            {
                if (callback != null) callback();
                return;


            }
            else
            {
                // Matches are appended to the shared list without clearing it first.
                foreach (KiiObject obj in result)
                {
                    // iPhone players keep objects tagged "IOS"; Android players and the Windows
                    // editor keep those tagged "Andriod". Any other platform keeps none.
                    if (Application.platform == RuntimePlatform.IPhonePlayer && obj.GetString("Platform") == "IOS")
                    {
                        Downloadedkiiobjects.Add(obj);
                    }
                    else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        // The tag is compared exactly as written, character for character, so
                        // server objects need this same value to be picked up on Android.
                        if (obj.GetString("Platform") == "Andriod")
                        {
                            Downloadedkiiobjects.Add(obj);
                        }
                    }


                }
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }


    /// <summary>
    /// Delivers the news text, fetching the News list first if it is still empty. When no "txt"
    /// object is in the list, the callback gets (null, false).
    /// </summary>
    public void GetNewsText(NewsTextDownloadCallback callback)
    {
        // An empty list means the query has not run or matched nothing. In the second case the
        // query runs again on each call.
        if (Downloadedkiiobjects.Count == 0)
        {
            // The download has to wait for the query, so it runs inside GetLatestNews' callback
            // rather than after this call returns.
            GetLatestNews(() =>
            {
                bool Exists = DownloadTextFromServer(callback);
                if (!Exists)
                {
                    if (callback != null)
                        callback(null, false);
                }


            });
        }
        else
        {
            // List already filled: the scan starts at once without another query.
            bool Exists = DownloadTextFromServer(callback);
            if (!Exists)
            {
                if (callback != null)
                    callback(null, false);
            }
        }

    }
    /// <summary>
    /// Scans the list for "txt" objects and, for each one, either serves the cached text or
    /// downloads the body. It returns whether any such object was seen. That answer is known before
    /// any download finishes, so true says nothing about success. With several "txt" objects, the
    /// callback can fire once per object.
    /// </summary>
    private bool DownloadTextFromServer(NewsTextDownloadCallback callback)
    {
        int version;
        string Newstext = null;
        bool Exists = false;
        // A new stream is made per object, so each download fills its own buffer.
        foreach (KiiObject obj in Downloadedkiiobjects)
        {
            MemoryStream file = new MemoryStream();
            // Only objects whose "FileType" is "txt" are handled here; image objects are left to
            // DownloadImageFromServer.
            if (obj.GetString("FileType") == "txt")
            {
                version = obj.GetInt("version");
                Exists = true;
                // Both tests are needed: GetInt returns 0 for a missing key, so without HasKey a
                // server version of 0 would match on a fresh install. Example: stored version 3
                // and server version 3 reuse the text; server version 4 goes to the download.
                if (PlayerPrefs.GetInt("NewsTextVersion") == version && PlayerPrefs.HasKey("NewsText"))
                {

                    // The read flag defaults to 0, and this class only ever writes 0, so a cached
                    // text is reported as new until some other writer stores a non-zero value.
                    int Read = PlayerPrefs.GetInt("NewFeedTextRead", 0);
                    if (Read == 0)
                    {
                        callback(PlayerPrefs.GetString("NewsText"), true);
                    }
                    else
                    {
                        callback(PlayerPrefs.GetString("NewsText"), false);
                    }


                }
                else
                {
                    // Reached when the stored version differs or no text is stored yet.
                    obj.DownloadBody(file, (KiiObject downloadedobj, Stream s, Exception e2) =>
                    {

                        s.Close();

                        //if exception return 
                        if (e2 != null)
                        {
                            // A failed download still calls back, with (null, false), and leaves
                            // the stored version and text untouched.
                            if (callback != null) callback(null, false);
                            return;
                        }
                        // Version, text and a reset read flag are stored together. The next call
                        // with the same version then takes the cached path and still reports the
                        // text as new.
                        Newstext = System.Text.Encoding.UTF8.GetString(file.ToArray());
                        PlayerPrefs.SetInt("NewsTextVersion", version);
                        PlayerPrefs.SetString("NewsText", Newstext);
                        PlayerPrefs.SetInt("NewFeedTextRead", 0);
                        if (callback != null)
                        {

                            // A fresh download is reported with NewUpdate true.
                            callback(Newstext, true);
                        }
                       


                    });
                }





            }
        }
        return Exists;
    }


    /// <summary>
    /// Image counterpart of GetNewsText. It fetches the News list if the list is empty, then
    /// reports (null, false) when no "image" object is listed.
    /// </summary>
    public void GetNewsImage(NewsImageDownloadCallback callback)
    {
        // Same emptiness test as for text, so whichever of the two readers runs first triggers the
        // query for both.
        if (Downloadedkiiobjects.Count == 0)
        {
            GetLatestNews(() =>
            {
                bool Exists = DownloadImageFromServer(callback);
                if (!Exists)
                {
                    if (callback != null)
                        callback(null, false);
                }


            });
        }
        else
        {
            bool Exists = DownloadImageFromServer(callback);
            if (!Exists)
            {
                if (callback != null)
                    callback(null, false);
            }
        }

    }
    /// <summary>
    /// Handles "image" objects the way DownloadTextFromServer handles text. Here the cache is a PNG
    /// file in persistentDataPath, and it counts as valid when NewsImageVersion matches and the
    /// file exists. As with text, the return value only says an image object was found, before any
    /// download completes.
    /// </summary>
    private bool DownloadImageFromServer(NewsImageDownloadCallback callback)
    {
        int version;
        Texture2D NewsImage = null;
        bool Exists = false;
        foreach (KiiObject obj in Downloadedkiiobjects)
        {
            MemoryStream file = new MemoryStream();
            // Only "image" objects are handled; "txt" objects in the same list are skipped.
            if (obj.GetString("FileType") == "image")
            {
                version = obj.GetInt("version");
                Exists = true;
                // One fixed path, so only one news image is cached at a time and a newer download
                // overwrites it.
                string imagePath = string.Format("{0}/image.png", Application.persistentDataPath);
                // A matching version alone is not enough: the file must still exist on disk,
                // otherwise the image is downloaded again.
                if (PlayerPrefs.GetInt("NewsImageVersion") == version && File.Exists(imagePath))
                {
                    // 200x200 is only the initial size. LoadImage replaces the texture's size and
                    // contents with the decoded image.
                    NewsImage = new Texture2D(200, 200);
                    NewsImage.LoadImage(File.ReadAllBytes(imagePath));
                    // NewFeedImageRead works like the text read flag: 0, or a missing key, reports
                    // the image as new.
                    int Read = PlayerPrefs.GetInt("NewFeedImageRead",0);
                    if(Read == 0)
                    {
                        callback(NewsImage, true);
                    }
                    else
                    {
                        callback(NewsImage, false);
                    }
                    
                }
                else
                {
                    obj.DownloadBody(file, (KiiObject downloadedobj, Stream s, Exception e2) =>
                    {

                        // Logs the downloaded byte count. file.Length is still readable here
                        // because Close has not run yet.
                        Debug.Log("image downloaded ====>" + file.Length);
                        s.Close();
                        //if exception return 
                        if (e2 != null)
                        {
                            // On a download error the cached file and version are left as they
                            // were.
                            if (callback != null) callback(null, false);
                            return;
                        }
                        // The body is decoded into a texture first and then written to disk as
                        // PNG, so the cached file is PNG whatever format the server stored.
                        NewsImage = new Texture2D(200, 200);
                        NewsImage.LoadImage(file.ToArray());
                        File.WriteAllBytes(imagePath, NewsImage.EncodeToPNG());
                        // Set after the file is written, so the stored version names a file that
                        // exists on disk.
                        PlayerPrefs.SetInt("NewsImageVersion", version);
                        PlayerPrefs.SetInt("NewFeedImageRead", 0);
                        if (callback != null)
                        {

                            callback(NewsImage, true);
                        }


                    });
                }

            }
        }
        return Exists;
    }


    /// <summary>
    /// Buys the pack with the given id through the "buyPack" server code and returns the updated
    /// user. type is sent as "Type" and defaults to 0; the server interprets it.
    /// </summary>
    public void BuyPack(int packId, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        KiiServerCodeEntry entery = Kii.ServerCodeEntry("buyPack");

        JsonObject args = new JsonObject();

        args.Put("packId", packId);
        // "Type" travels with most purchase and claim calls, each defaulting to 0 on the client.
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entery.Execute(arg, (retEntry, args2, result, e) =>
        {

            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                // As in the other calls, a server-reported error leaves response.user null, so the
                // caller must check error first.
                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy pack executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }


    /// <summary>
    /// Same request shape as BuyPack, with "avatarId" and "Type" sent to "buyAvatar". The reply's
    /// user reflects the purchase.
    /// </summary>
    public void BuyAvatar(int avatarId, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("buyAvatar");

        JsonObject args = new JsonObject();

        args.Put("avatarId", avatarId);
        args.Put("Type", type);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy avatar executed in " + result.ExecutedSteps + " steps");

            }
            // The callback runs whether the purchase succeeded or not; only response.error tells
            // them apart.
            if (callback != null) { callback(response); };

        });
    }

    /// <summary>
    /// Sends the promo code string, unchanged, plus "Type" to "ClaimPromoCode". The server decides
    /// whether the code is valid and answers with the updated user or an error.
    /// </summary>
    public void ClaimPromoCode(String promocode, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("ClaimPromoCode");

        JsonObject args = new JsonObject();

        args.Put("promocode", promocode);
        args.Put("Type", type);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy avatar executed in " + result.ExecutedSteps + " steps");

            }
            if (callback != null) { callback(response); };

        });
    }


    /// <summary>
    /// Selects an avatar through "setActiveAvatar". Unlike the purchase calls, it sends no "Type".
    /// </summary>
    public void SetActiveAvatar(int avatarId, UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("setActiveAvatar");

        JsonObject args = new JsonObject();
        args.Put("avatarId", avatarId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("set avatar executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Buys a blessing through "buyBlessing" with "blessingId" and "Type", returning the updated
    /// user.
    /// </summary>
    public void BuyBlessing(int blessingId, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("buyBlessing");

        JsonObject args = new JsonObject();
        args.Put("blessingId", blessingId);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntery, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy Blessings executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }
        });

    }
    /// <summary>
    /// Selects the active blessing through "setActiveBlessing"; only "blessingId" is sent.
    /// </summary>
    public void SetActiveBLessing(int blessingId, UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("setActiveBlessing");

        JsonObject args = new JsonObject();
        args.Put("blessingId", blessingId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("set blessing executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);

        });
    }

    /// <summary>
    /// Asks "isApplicableForDisccount" with no argument. The results travel in two captured locals
    /// instead of a response object: they start as false and 0 and are overwritten only on success,
    /// so a transport or server error still calls back with (false, 0). response only holds the
    /// error internally and is not passed on.
    /// </summary>
    public void IsApplicableForDisccount(UserApplicableCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("isApplicableForDisccount");
        bool returnValue = false;
        double RemainingTime = 0;
        // A null argument runs the server code without any payload.
        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    // Example: data {"userApplicaableForDisccount": true, "RemainingTime": 3600}
                    // calls back (true, 3600). The field names are read exactly as spelled here.
                    returnValue = returnedValue.GetJsonObject("data").GetBoolean("userApplicaableForDisccount");
                    RemainingTime = returnedValue.GetJsonObject("data").GetDouble("RemainingTime");
                }

                Debug.Log("Player disccount executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(returnValue, RemainingTime);
            }
        });

    }
    /// <summary>
    /// Reads the "GiftGold" count from "GetAvaliableGoldGift". The captured remaningGold stays 0 on
    /// any failure, so 0 doubles as the error reply.
    /// </summary>
    public void GetAvaliableGoldGift(RemaningGiftGoldCallback callback)
    {
        var entry = Kii.ServerCodeEntry("GetAvaliableGoldGift");
        var response = new UserDataResponse();

        int remaningGold = 0;
        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    remaningGold = returnedValue.GetJsonObject("data").GetInt("GiftGold");
                }


            }
            if (callback != null)
            {
                callback(remaningGold);
            }
        });

    }

    /// <summary>
    /// Like IsApplicableForDisccount, but against "isApplicableForStoreDisccount" and returning the
    /// "percentage" value instead of a remaining time. Both results fall back to false and 0 on
    /// failure.
    /// </summary>
    public void IsApplicableForStoreDisccount(UserStoreApplicableCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("isApplicableForStoreDisccount");
        bool returnValue = false;
        double disccountPercentage = 0;

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    returnValue = returnedValue.GetJsonObject("data").GetBoolean("userApplicaableForDisccount");
                    // Read as a double and passed on unchanged; the server sets its scale.
                    disccountPercentage = returnedValue.GetJsonObject("data").GetDouble("percentage");
                    Debug.Log("disccountPercentage  ====>" + disccountPercentage);
                }

                Debug.Log("Player disccount executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(returnValue, disccountPercentage);
            }
        });

    }

    /// <summary>
    /// Buys cards item cardsId through "buyCards" with "Type", returning the updated user.
    /// </summary>
    public void BuyCards(int cardsId, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("buyCards");

        JsonObject args = new JsonObject();

        args.Put("cardsId", cardsId);
        args.Put("Type", type);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy cards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }

    /// <summary>
    /// Buys chat item chatId through "buyChat", with the same reply handling as the other
    /// purchases.
    /// </summary>
    public void BuyChat(int chatId, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("buyChat");

        JsonObject args = new JsonObject();

        args.Put("chatId", chatId);
        args.Put("Type", type);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy chat executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }


        });
    }


    /// <summary>
    /// Records a store purchase through "buyIAP". It sends the product id with the transaction id,
    /// purchase date and session id exactly as given. Unlike the other purchases, the reply carries
    /// no user, only the "money" value from data, which stays 0 on failure.
    /// </summary>
    public void BuyIAP(int IAPId, String transactionId, String purchaseDate, String sessionId, BuyIAPCallback callback, int type = 0)
    {
        var response = new BuyIAPResponse();

        var entry = Kii.ServerCodeEntry("buyIAP");

        JsonObject args = new JsonObject();
        args.Put("IAPId", IAPId);
        args.Put("transactionId", transactionId);
        args.Put("purchaseDate", purchaseDate);
        args.Put("sessionId", sessionId);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    // Only the money total is taken; other fields in data are ignored here.
                    response.money = returnedValue.GetJsonObject("data").GetInt("money");
                }

                Debug.Log("Buy IAP executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) { callback(response); }
        });
    }
    /// <summary>
    /// Buys Number units of emoji EmojiID through "buyEmoji". Besides filling the error, a
    /// server-reported error shows a fixed Arabic message through GlobalGameObject.game.ShowMessage
    /// before the callback runs. A thrown exception shows nothing.
    /// </summary>
    public void BuyEmoji(int EmojiID , int Number, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("buyEmoji");

        JsonObject args = new JsonObject();

        args.Put("emojiID", EmojiID);
        args.Put("emojiNumber", Number);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }
                else
                {
                    // Shown for every server-reported error, whatever its code. ArabicFixer.Fix
                    // shapes the text for display.
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لا توجد عملات تحدي كافية لتنفيذ عملية الشراء"), null);
                }

                Debug.Log("Buy cards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }
    /// <summary>
    /// In-game variant that sends only "emojiID" and "Type" to "BuyEmojiInGame". It shows the same
    /// message on server errors.
    /// </summary>
    public void BuyEmojiInGame(int EmojiID , UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("BuyEmojiInGame");

        JsonObject args = new JsonObject();

        args.Put("emojiID", EmojiID);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }
                else
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لا توجد عملات تحدي كافية لتنفيذ عملية الشراء"), null);
                }

                Debug.Log("Buy cards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }
    /// <summary>
    /// Reports an emoji use to "UseEmoji" and returns the updated user. Unlike the buy calls, it
    /// shows no message on error.
    /// </summary>
    public void UseEmoji(int EmojiID, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("UseEmoji");

        JsonObject args = new JsonObject();

        args.Put("emojiID", EmojiID);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Buy cards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }



    /// <summary>
    /// Sends the new display name and "Type" to "changeName". Any check on the name happens on the
    /// server; the client passes it unchanged.
    /// </summary>
    public void ChangeName(String newName, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("changeName");

        JsonObject args = new JsonObject();

        args.Put("newName", newName);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Change name executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }


        });
    }
    /// <summary>
    /// Runs "getPlayerRank" with no argument and returns the user object from data. Rank fields
    /// such as lastRank and highestRank are filled only if the server includes them.
    /// </summary>
    public void GetRank(UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("getPlayerRank");

        // No argument object is built; null is passed as the server code argument.
        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Player rank executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });

    }
    /// <summary>
    /// Stores a room name and seat position through "SetGameParamaters" and returns them as parsed
    /// back from data.
    /// </summary>
    public void SetGameParameters(String roomName, int positionID, GameParamterCallback callback)
    {
        var response = new GameParamterResponse();
        var entry = Kii.ServerCodeEntry("SetGameParamaters");
        var args = new JsonObject();
        args.Put("roomName", roomName);
        args.Put("positionID", positionID);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    // GameParamters reads only roomName and positionID; a missing key leaves null
                    // or 0.
                    response.gameParamters = new GameParamters(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("set game parameters executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Reads the stored room and position through "GetGameParamaters".
    /// </summary>
    public void GetGameParameters(GameParamterCallback callback)
    {
        var response = new GameParamterResponse();
        var entry = Kii.ServerCodeEntry("GetGameParamaters");
        // An empty JsonObject is sent here, whereas the other argument-free calls pass null.
        var args = new JsonObject();

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.gameParamters = new GameParamters(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("set game parameters executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Reports a win against bot botId through "defeatBot" and returns the user from data.
    /// </summary>
    public void DefeatBot(int botId, UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("defeatBot");

        var args = new JsonObject();
        args.Put("botId", botId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Defeat bot executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }

    /// <summary>
    /// Joins game gameId at the given level through "joinGame", sending "Type" too, and returns the
    /// user as the server updated it.
    /// </summary>
    public void JoinGame(String gameId, int level, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("joinGame");

        JsonObject args = new JsonObject();

        args.Put("gameId", gameId);
        args.Put("level", level);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));

                }

                Debug.Log("Join game executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null)
            {
                callback(response);
            }
        });
    }

    /// <summary>
    /// Reports a won game to "winGame" with both scores, both ranks and the round count. On success
    /// it fills the response with the user and the exp, money and elo rewards. It also writes the
    /// returned blessing list, active blessing and remaining blessing games into
    /// GlobalGameObject.game.storeManager and saves, all before the callback, so handlers already
    /// see the updated store.
    /// </summary>
    public void WinGame(String gameId, int winScore, int loseScore, int opponentsRank, int ourRank, int rounds, WinGameCallback callback)
    {
        var response = new WinGameResponse();

        var entry = Kii.ServerCodeEntry("winGame");

        JsonObject args = new JsonObject();

        args.Put("gameId", gameId);
        args.Put("winScore", winScore);
        args.Put("loseScore", loseScore);
        args.Put("opponentsRank", opponentsRank);
        args.Put("ourRank", ourRank);
        args.Put("rounds", rounds);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    // data is both the user record and the reward holder: BeloteAPIUser reads the
                    // profile keys, and the reward keys are read beside them.
                    var data = returnedValue.GetJsonObject("data");

                    response.user = new BeloteAPIUser(data);
                    response.expReward = data.GetInt("expReward");
                    response.moneyReward = data.GetInt("moneyReward");
                    response.eloReward = data.GetInt("eloReward");

                    // Copied into a new List so storeManager keeps its own list. These three store
                    // fields change together, and Save then persists them.
                    GlobalGameObject.game.storeManager.BlessingsOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(data.GetJsonArray("blessingsOwned")));
                    GlobalGameObject.game.storeManager.BlessingIndex = data.GetInt("activeBlessing");
                    GlobalGameObject.game.storeManager.RemaningBlessingMatches = data.GetInt("remaningBlessingGames");
                    GlobalGameObject.game.Save();
                }

                Debug.Log("Win game executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Loss counterpart of WinGame, against "loseGame". It also sends leavingGame, which defaults
    /// to false, and its reply has no money reward. Blessing state is copied into storeManager and
    /// saved the same way before the callback.
    /// </summary>
    public void LoseGame(String gameId, int winScore, int loseScore, int opponentsRank, int ourRank, int rounds, LoseGameCallback callback, bool leavingGame = false)
    {
        var response = new LoseGameResponse();

        var entry = Kii.ServerCodeEntry("loseGame");

        JsonObject args = new JsonObject();

        args.Put("gameId", gameId);
        args.Put("winScore", winScore);
        args.Put("loseScore", loseScore);
        args.Put("opponentsRank", opponentsRank);
        args.Put("ourRank", ourRank);
        args.Put("rounds", rounds);
        args.Put("leavingGame", leavingGame);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);
                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var data = returnedValue.GetJsonObject("data");

                    response.user = new BeloteAPIUser(data);
                    response.expReward = data.GetInt("expReward");
                    response.eloReward = data.GetInt("eloReward");

                    GlobalGameObject.game.storeManager.BlessingsOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(data.GetJsonArray("blessingsOwned")));
                    GlobalGameObject.game.storeManager.BlessingIndex = data.GetInt("activeBlessing");
                    GlobalGameObject.game.storeManager.RemaningBlessingMatches = data.GetInt("remaningBlessingGames");
                    GlobalGameObject.game.Save();
                }

                Debug.Log("Join game executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }
        });
    }

    /// <summary>
    /// Sends a friend request to friendId through "addFriend". Only an error comes back, or null
    /// for success; the user record is not returned.
    /// </summary>
    public void AddFriend(String friendId, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("addFriend");

        JsonObject args = new JsonObject();

        args.Put("friendId", friendId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {  
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                // GetAPIError's result goes straight to the callback, so null here means the
                // server reported no error.
                error = GetAPIError(returnedValue);

                Debug.Log("Add friend executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(error);
            }

        });
    }
    /// <summary>
    /// Same as AddFriend, but identifies the friend by shortCode through "addFriendByCode".
    /// </summary>
    public void AddFriendByCode(String shortCode, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("addFriendByCode");

        JsonObject args = new JsonObject();

        args.Put("shortCode", shortCode);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Add friend by code executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Accepts a request from friendId through "acceptFriend" and returns the updated user, whose
    /// friendIds comes from the "friends" array.
    /// </summary>
    public void AcceptFriend(String friendId, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("acceptFriend");

        JsonObject args = new JsonObject();
        args.Put("friendId", friendId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Accept friend executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }

        });
    }

    /// <summary>
    /// Removes friendId through "removeFriend" and returns the updated user.
    /// </summary>
    public void RemoveFriend(String friendId, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("removeFriend");

        JsonObject args = new JsonObject();

        args.Put("friendId", friendId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Remove friend executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }
        });
    }
    /// <summary>
    /// Deletes one notification by id through "deleteNotification". Only an error or null comes
    /// back.
    /// </summary>
    public void DeleteNotification(String notificationId, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("deleteNotification");

        JsonObject args = new JsonObject();

        args.Put("notificationId", notificationId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Delete notification executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(error);
            }
        });
    }

    /// <summary>
    /// Runs "clearNotifications" without arguments. Like DeleteNotification, the reply is
    /// error-only.
    /// </summary>
    public void ClearNotifications(ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("clearNotifications");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Delete notification executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(error);
            }
        });
    }
    /// <summary>
    /// Sends amount to receiverId through "sendGift" with "Type", and returns the user record from
    /// data.
    /// </summary>
    public void SendGift(String receiverId, int amount, UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("sendGift");

        JsonObject args = new JsonObject();

        args.Put("receiverId", receiverId);
        args.Put("amount", amount);
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Send gift executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }


        });
    }
    /// <summary>
    /// Runs "checkDailyBonus" and copies currentBonus, currentBonusIndex and canClaim from data. On
    /// failure they stay 0, 0 and false, with error set.
    /// </summary>
    public void CheckDailyBonus(CheckDailyBonusCallback callback)
    {
        var response = new CheckDailyBonusResponse();

        var entry = Kii.ServerCodeEntry("checkDailyBonus");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.currentBonus = returnedValue.GetJsonObject("data").GetInt("currentBonus");
                    response.currentBonusIndex = returnedValue.GetJsonObject("data").GetInt("currentBonusIndex");
                    response.canClaim = returnedValue.GetJsonObject("data").GetBoolean("canClaim");

                }

                Debug.Log("Check bones executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null)
            {
                callback(response);
            }

        });
    }
    /// <summary>
    /// Claims the bonus through "claimDailyBonus" with "Type" and returns only the "money" value.
    /// </summary>
    public void ClaimDailyBonus(ClaimDailyBonusCallback callback, int type = 0)
    {
        var response = new ClaimDailyBonusResponse();
        var entry = Kii.ServerCodeEntry("claimDailyBonus");
        JsonObject args = new JsonObject();
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.money = returnedValue.GetJsonObject("data").GetInt("money");
                }

                Debug.Log("CLaim bonus executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null)
            {
                callback(response);
            }

        });
    }

    /// <summary>
    /// Links a Facebook account through "linkFacebook". It sends the token and the friend ids,
    /// converted with JsonArray.FromCollection.
    /// </summary>
    public void LinkFacebook(String facebookToken, String[] facebookFriends, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("linkFacebook");

        JsonObject args = new JsonObject();

        args.Put("facebookToken", facebookToken);
        args.Put("facebookFriends", JsonArray.FromCollection(facebookFriends));

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Link facebook executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }

        });
    }
    /// <summary>
    /// Links a Twitter id through "linkTwitter" and returns the updated user.
    /// </summary>
    public void LinkTwitter(String twitterID, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("linkTwitter");

        JsonObject args = new JsonObject();

        args.Put("twitterID", twitterID);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Link twitter executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }

        });
    }

    /// <summary>
    /// Sends only the friends array to "AddFacebookFriends"; unlike LinkFacebook, no token is
    /// passed.
    /// </summary>
    public void AddFacebookFriends(String[] facebookFriends, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("AddFacebookFriends");

        JsonObject args = new JsonObject();

        args.Put("facebookFriends", JsonArray.FromCollection(facebookFriends));

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Link facebook executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }

    /// <summary>
    /// Updates the Kii user record directly, without server code and without a callback. A null
    /// name becomes "Unknown Name", while an empty string is kept as is. With a non-empty email,
    /// the email identity and display name are updated together; otherwise only the display name.
    /// Failures are only logged.
    /// </summary>
    public void ChangePersonalInfo(String email, String name)
    {
        UserFields fields = new UserFields();
        fields.Displayname = (name == null) ? "Unknown Name" : name;

        if (!string.IsNullOrEmpty(email))
        {
            // Building the identity or starting the update may throw synchronously, and the catch
            // keeps that from reaching the caller. Errors reported later by the Update callback
            // are logged separately.
            try
            {
                IdentityData.Builder builder = IdentityData.Builder.CreateWithEmail(email);
                IdentityData identity = builder.Build();

                KiiUser.CurrentUser.Update(identity, fields, (user, e) =>
                {
                    if(e != null)
                    {
                        Debug.Log("Failed to update user identity" + e.Message);
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
        else
        {
            KiiUser.CurrentUser.Update(fields, (user, e) =>
            {
                if(e != null)
                {
                    Debug.Log("Failed to update user data " + e.Message);
                }
            });
        }
 
    }


    /// <summary>
    /// Returns the user's longCode, from the cache when set, otherwise by refreshing
    /// KiiUser.CurrentUser and reading its "longCode" field. With a null callback, no current user
    /// or a refresh error, nothing is called back.
    /// </summary>
    public void GetLongCode(StringCallback callback)
    {
        if (callback != null)
        {
            if (longCode != null)
            {
                callback(longCode);
            }
            else if (KiiUser.CurrentUser != null)
            {
                KiiUser.CurrentUser.Refresh((result, error) =>
                {
                    if (error == null)
                    {
                        // Cached before the callback, so a second call made from inside it already
                        // hits the cache.
                        longCode = result.GetString("longCode");
                        callback(longCode);
                        // After the value is delivered, it is also written back through the
                        // "UpdateLongCode" server code with no callback, so errors there are only
                        // logged.
                        UpdateLongcode(longCode, null);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Sends longcode to "UpdateLongCode" and returns only an error or null. GetLongCode calls it
    /// with a null callback.
    /// </summary>
    public void UpdateLongcode(String longcode,ErrorCallback callback)
    {

        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("UpdateLongCode");

        JsonObject args = new JsonObject();

        args.Put("longCode", longcode);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Submit contact executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Runs "InitHardCurrency" with "hardcurrency" fixed at 0. The reply is error-only.
    /// </summary>
    public void InitHardCurrency(ErrorCallback callback)
    {

        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("InitHardCurrency");

        JsonObject args = new JsonObject();

        args.Put("hardcurrency",0);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Submit contact executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Claims a video bonus through "claimVideoBonus" with "Type" and returns the updated user.
    /// </summary>
    public void ClaimVideoBonus(UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("claimVideoBonus");
        JsonObject args = new JsonObject();
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Claim vieo executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }

    /// <summary>
    /// Runs "GetTimeBonceTime" without arguments and returns the user parsed from data.
    /// </summary>
    public void GetTimeBounse(UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("GetTimeBonceTime");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }
                Debug.Log("GetTimeBonceTime  executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Claims the time bonus through "claimTimeBounce", sending "Type", and returns the updated
    /// user.
    /// </summary>
    public void claimTimeBounse(UserDataCallback callback, int type = 0)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("claimTimeBounce");
        JsonObject args = new JsonObject();
        args.Put("Type", type);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("claimTimeBounse executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }
    /// <summary>
    /// Runs "resetTimeBonus" without arguments and returns the user parsed from data.
    /// </summary>
    public void resetTimeBonus(UserDataCallback callback)
    {
        var response = new UserDataResponse();
        var entry = Kii.ServerCodeEntry("resetTimeBonus");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    Debug.Log("data kwisa ");
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("resetTimeBonus executed in " + result.ExecutedSteps + " steps");
            }

            if (callback != null) callback(response);
        });
    }







    /// <summary>
    /// Sends a help request for friendId through "askForHelp". The reply is error-only.
    /// </summary>
    public void AskForHelp(String friendId, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("askForHelp");

        JsonObject args = new JsonObject();

        args.Put("friendId", friendId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Ask help executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }



        });
    }

    /// <summary>
    /// Fetches a profile by id through "getUserProfile" and returns it as response.user.
    /// </summary>
    public void GetUserProfile(String requestedUserId, UserDataCallback callback)
    {
        var response = new UserDataResponse();

        var entry = Kii.ServerCodeEntry("getUserProfile");

        JsonObject args = new JsonObject();

        args.Put("requestedUserId", requestedUserId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    response.user = new BeloteAPIUser(returnedValue.GetJsonObject("data"));
                }

                Debug.Log("Get user profile executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(response); }


        });
    }

    /// <summary>
    /// Sends a contact subject and message through "submitContact". The reply is error-only.
    /// </summary>
    public void SubmitContact(String subject, String message, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("submitContact");

        JsonObject args = new JsonObject();

        args.Put("subject", subject);
        args.Put("message", message);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Submit contact executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }


        });
    }

    /// <summary>
    /// Runs "getTopLeaderbords" and turns each entry of data.topPlayers into a BeloteAPIUser,
    /// keeping server order.
    /// </summary>
    public void GetTopLeaderbords(GetTopLeaderboardsCallback callback)
    {
        var response = new GetTopLeaderboardsResponse();

        var entry = Kii.ServerCodeEntry("getTopLeaderbords");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var players = returnedValue.GetJsonObject("data").GetJsonArray("topPlayers");
                    // i holds the array length and j the index, so the length is read once before
                    // the loop.
                    for (int i = players.Length(), j = 0; j < i; j++)
                    {
                        response.topPlayers.Add(new BeloteAPIUser(players.GetJsonObject(j)));
                    }
                }

                Debug.Log("Get top leaderboards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    /// <summary>
    /// Runs "getSurroundingLeaderbords" and fills beforeMe and afterMe from the arrays of the same
    /// names, each in server order. The lists start empty, so on error they are empty rather than
    /// null.
    /// </summary>
    public void GetSurroundingLeaderbords(GetSurroundingLeaderboardsCallback callback)
    {
        var response = new GetSurroundingLeaderboardsResponse();

        var entry = Kii.ServerCodeEntry("getSurroundingLeaderbords");

        entry.Execute(null, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    // data is looked up separately for each array; both arrays must be present, or
                    // GetJsonArray fails.
                    var beforeMePlayers = returnedValue.GetJsonObject("data").GetJsonArray("beforeMe");
                    int beforeMeLength = beforeMePlayers.Length();
                    for (int i = 0; i < beforeMeLength; i++)
                    {
                        response.beforeMe.Add(new BeloteAPIUser(beforeMePlayers.GetJsonObject(i)));
                    }

                    var afterMePlayers = returnedValue.GetJsonObject("data").GetJsonArray("afterMe");
                    int afterMeLength = afterMePlayers.Length();
                    for (int j = 0; j < afterMeLength; j++)
                    {
                        response.afterMe.Add(new BeloteAPIUser(afterMePlayers.GetJsonObject(j)));
                    }
                }

                Debug.Log("Get surrounding leaderboards executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null)
            {
                callback(response);
            }

        });
    }

    /// <summary>
    /// Sets whether friend requests are blocked through "setBlockFriends". The reply is error-only,
    /// so the user's preventFriendRequests field is not refreshed here.
    /// </summary>
    public void SetBlockFriendRequests(bool blocked, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("setBlockFriends");

        JsonObject args = new JsonObject();

        args.Put("blocked", blocked);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("Set Block Friend Requests executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }


        });
    }

    /// <summary>
    /// Gift counterpart of SetBlockFriendRequests, against "setBlockGifts". The reply is
    /// error-only, and preventGiftRequests is not refreshed.
    /// </summary>
    public void SetBlockGiftRequests(bool blocked, ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("setBlockGifts");

        JsonObject args = new JsonObject();

        args.Put("blocked", blocked);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");


                Debug.Log(returnedValue);


                error = GetAPIError(returnedValue);

                Debug.Log("Set Block Gift Requests executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }


        });
    }



    /// <summary>
    /// Creates a team named name through "createTeam" and returns only its teamId. password
    /// defaults to null and is put into the arguments as is.
    /// </summary>
    public void CreateTeam(String name, CreateTeamCallback callback, String password = null)
    {
        var response = new CreateTeamResponse();

        var entry = Kii.ServerCodeEntry("createTeam");

        JsonObject args = new JsonObject();

        args.Put("name", name);
        args.Put("password", password);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var data = returnedValue.GetJsonObject("data");
                    response.teamId = data.GetString("teamId");
                }
            }
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    /// <summary>
    /// Lists teams through "listTeams", passing lastDate and pageSize (default 10) unchanged. Each
    /// entry of data.teams becomes a BeloteAPITeam.
    /// </summary>
    public void ListTeams(TeamsCallback callback, DateTime? lastDate = null, int pageSize = 10)
    {
        var response = new TeamsResponse();

        var entry = Kii.ServerCodeEntry("listTeams");

        JsonObject args = new JsonObject();

        args.Put("lastDate", lastDate);
        args.Put("pageSize", pageSize);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var data = returnedValue.GetJsonObject("data");

                    var teams = data.GetJsonArray("teams");
                    // Length() is called on each pass, but the array is not changed inside the
                    // loop, so the bound stays fixed.
                    for (int i = 0; i < teams.Length(); i++)
                    {
                        response.teams.Add(new BeloteAPITeam(teams.GetJsonObject(i)));
                    }
                }
            }
            if (callback != null) { callback(response); }

        });
    }

    /// <summary>
    /// Searches teams by name through "searchTeams" and parses data.teams the same way as
    /// ListTeams.
    /// </summary>
    public void SearchTeams(TeamsCallback callback, String name)
    {
        var response = new TeamsResponse();

        var entry = Kii.ServerCodeEntry("searchTeams");

        JsonObject args = new JsonObject();

        args.Put("name", name);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var data = returnedValue.GetJsonObject("data");

                    var teams = data.GetJsonArray("teams");
                    for (int i = 0; i < teams.Length(); i++)
                    {
                        response.teams.Add(new BeloteAPITeam(teams.GetJsonObject(i)));
                    }
                }
            }
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    /// <summary>
    /// Joins teamId through "joinTeam", with an optional password that defaults to null. The reply
    /// is error-only.
    /// </summary>
    public void JoinTeam(String teamId, ErrorCallback callback, String password = null)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("joinTeam");

        JsonObject args = new JsonObject();

        args.Put("teamId", teamId);
        args.Put("password", password);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("JoinTeam Request executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Runs "leaveTeam" with an empty argument object, so no team id is sent. The reply is
    /// error-only.
    /// </summary>
    public void LeaveTeam(ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("leaveTeam");

        JsonObject args = new JsonObject();
        

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("JoinTeam Request executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Runs "kickTeamMember" with an empty argument object, so no member id is sent.
    /// </summary>
    public void KickTeamMember(ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("kickTeamMember");

        JsonObject args = new JsonObject();


        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("JoinTeam Request executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Runs "deleteTeam" with an empty argument object. The reply is error-only.
    /// </summary>
    public void DeleteTeam(ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("deleteTeam");

        JsonObject args = new JsonObject();


        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("DeleteTeam Request executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Runs "submitTeam" with an empty argument object. The reply is error-only.
    /// </summary>
    public void SubmitTeam(ErrorCallback callback)
    {
        BeloteAPIError error = null;

        var entry = Kii.ServerCodeEntry("submitTeam");

        JsonObject args = new JsonObject();


        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                error = GetAPIError(returnedValue);

                Debug.Log("JoinTeam Request executed in " + result.ExecutedSteps + " steps");
            }
            if (callback != null) { callback(error); }
        });
    }

    /// <summary>
    /// Fetches one team by id through "getTeamInfo" and parses data directly into a BeloteAPITeam.
    /// </summary>
    public void GetTeamInfo(String teamId, TeamCallback callback)
    {
        var response = new TeamResponse();

        var entry = Kii.ServerCodeEntry("getTeamInfo");

        JsonObject args = new JsonObject();

        args.Put("teamId", teamId);

        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(args);

        entry.Execute(arg, (retEntry, args2, result, e) =>
        {
            if (e != null)
            {
                Debug.Log("Exception " + e.ToString());
                response.error = new BeloteAPIError(-1, "Unexpected error");
            }
            else
            {
                var returnedValue = result.ReturnedValue.GetJsonObject("returnedValue");

                Debug.Log(returnedValue);

                if ((response.error = GetAPIError(returnedValue)) == null)
                {
                    var data = returnedValue.GetJsonObject("data");

                    response.team = new BeloteAPITeam(data);
                }
            }

            if (callback != null) callback(response);
        });
    }

    /// <summary>
    /// Prepares push for the current user. For each name in GameConstants.userTopics, it gets or
    /// creates the user's topic, opens it to subscription by any authenticated user and subscribes
    /// this user; those chains run asynchronously and independently. It then registers the device
    /// with the push plugin, installs the token in Kii, and replaces the plugin's message listener
    /// with one that raises the On... events. It needs a logged-in KiiUser.CurrentUser and a
    /// KiiPushPlugin on GlobalGameObject.game.
    /// </summary>
    public void SetupMyTopics()
    {
        foreach (var topic in GameConstants.userTopics)
        {
            GetOrCreateTopic(KiiUser.CurrentUser, topic, (kiiTopic) =>
            {
                // ACL first, then subscription. Both are started without waiting for each other,
                // and their errors are only logged.
                SetTopicAcl(kiiTopic);
                SubscribeToTopic(kiiTopic);
            });
        }

        KiiPushPlugin push = GlobalGameObject.game.GetComponent<KiiPushPlugin>();

        // Debug builds install the token in Kii's development push environment, release builds in
        // production.
        bool development = Debug.isDebugBuild;
        // Only Android is detected; every other platform, the editor included, installs as IOS.
        KiiPushInstallation.DeviceType deviceType = Application.platform == RuntimePlatform.Android ? KiiPushInstallation.DeviceType.ANDROID : KiiPushInstallation.DeviceType.IOS;
        push.RegisterPush((pushToken, e0) =>
        {
            if (e0 != null)
            {
                Debug.Log("Error registering push " + e0.Message);
            }
            else
            {
                // The token from the plugin is tied to the current user, so pushes to the user's
                // topics can reach this device.
                KiiUser.PushInstallation(development).Install(pushToken, deviceType, (e1) =>
                {
                    if (e1 != null)
                    {
                        Debug.Log("Error installing push " + e1.Message);
                    }
                });
            }
        });

        // To prevent register callback firing more than once.
        push.ClearListener();

        // Add the callback for handling Push notifications
        push.OnPushMessageReceived += (message) =>
        {
            Debug.Log("MessageRecieved");
            // Topic messages are cast to PushToUserMessage to reach KiiTopic. Direct pushes are
            // only logged.
            if (message.PushMessageType == ReceivedMessage.MessageType.PUSH_TO_USER)
            {
                PushToUserMessage Message = (PushToUserMessage)message;

                Debug.Log(Message.KiiTopic.Name);
                Debug.Log(Message.GetString("topic"));
                Debug.Log(Message.KiiTopic.Uri);

                // Dispatch is by topic name alone, and a name with no case is logged as an error
                // and dropped. A topic added to GameConstants.userTopics needs a matching case and
                // event here.
                switch (Message.KiiTopic.Name)
                {
                    case "ReceivedGift":
                        if (OnReceivedGift != null) { OnReceivedGift(Message); }
                        break;
                    case "FriendRequest":
                        if (OnFriendRequest != null) { OnFriendRequest(Message); }
                        break;
                    case "FriendAccept":
                        if (OnFriendAccept != null) { OnFriendAccept(Message); }
                        break;
                    case "GameInvite":
                        if (OnGameInvite != null) { OnGameInvite(Message); }
                        break;
                    case "GameRefuse":
                        if (OnGameRefuse != null) { OnGameRefuse(Message); }
                        break;
                    case "AskedForHelp":
                        if (OnAskedForHelp != null) { OnAskedForHelp(Message); }
                        break;
                    case "GameRefuseInGame":
                        if (OnGameRefuseInGame != null) { OnGameRefuseInGame(Message); }
                        break;
                    default:
                        Debug.LogError("Nt subscriber to this topic, please specify one");
                        break;
                }
            }
            else if (message.PushMessageType == ReceivedMessage.MessageType.DIRECT_PUSH)
            {
                // Direct pushes carry "title" and "message" keys, which are logged but raise no
                // event.
                Debug.Log("Title=" + message.GetString("title"));
                Debug.Log("Body=" + message.GetString("message"));
            }
        };
    }

    /// <summary>
    /// Returns the user's topic topicName, creating it when Exists reports false or no value. On an
    /// error in either step it only logs and returns without calling back, so a waiting caller gets
    /// nothing.
    /// </summary>
    public void GetOrCreateTopic(KiiUser user, String topicName, KiiTopicCallback callback)
    {
        var topic = user.Topic(topicName);
        topic.Exists((exists, e) =>
        {
            if (e != null)
            {
                Debug.Log("Error getting topic " + topicName + " " + e.Message);
                return;
            }
            // exists is a nullable bool; a null value is treated like false and leads to Save.
            if (exists.HasValue && exists.Value)
            {
                callback(topic);
            }
            else
            {
                topic.Save((target, ex) =>
                {
                    if (ex != null)
                    {
                        Debug.Log("Error creating topic " + topicName + " " + ex.Message);
                        return;
                    }
                    else
                    {
                        // The saved topic from Save is handed on, not the reference made before
                        // it.
                        callback(target);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Called after every successful GetOrCreateTopic in SetupMyTopics, existing topics included,
    /// so the grant is saved again at each setup. Errors are only logged.
    /// </summary>
    private void SetTopicAcl(KiiTopic topic)
    {
        //Description: Grant Subscribe permission to any authenticated user 
        topic.
            Acl(TopicAction.SUBSCRIBE_TO).
            Subject(KiiAnyAuthenticatedUser.Get()).
            Save(ACLOperation.GRANT, (savedAclEntry, e2) =>
            {
                if (e2 != null)
                {
                    Debug.Log("Error setting topic acl " + e2.Message);
                }
            });
    }

    /// <summary>
    /// Subscribes the current user to topic through its push subscription. A failure is only
    /// logged.
    /// </summary>
    private void SubscribeToTopic(KiiTopic topic)
    {
        var subscription = KiiUser.CurrentUser.PushSubscription;
        subscription.Subscribe(topic, (subsc, e) =>{
            if (e != null)
            {
                Debug.Log("Failed to subscribe to a topic " + e.Message);
            }
        });

    }

    /// <summary>
    /// Sends content as a push message to the topic topicName owned by the user with userId. If a
    /// callback is given, it gets true on success and false on failure.
    /// </summary>
    public void SendNotificationToUser(String userId, String topicName, KiiPushMessageData content, BoolCallback callback = null)
    {
        // UserWithID builds a user reference from the id, and Topic a topic reference on it.
        KiiTopic UserWithIdTopic = KiiUser.UserWithID(userId).Topic(topicName);

        // The payload is wrapped with default settings through the message builder.
        KiiPushMessage message = KiiPushMessage.BuildWith(content).Build();

        UserWithIdTopic.SendMessage(message,
                              (msg, e) => {
                                  if (e != null)
                                  {
                                      Debug.Log("Failed to send notification " + e.Message);
                                  }
                                  if (callback != null)
                                  {
                                      callback(e == null);
                                  }
                              });
    }

    /**
     * Returns an error if there was a problem with the service call. Otherwise null is returned.
     */
    private BeloteAPIError GetAPIError(JsonObject jobj)
    {
        // Example: {"error": false} gives null; {"error": true, "errorCode": 12, "errorMessage":
        // "Not enough money"} gives BeloteAPIError(12, "Not enough money").
        if (jobj.GetBoolean("error") == false)
        {
            return null;
        }

        return new BeloteAPIError(jobj.GetInt("errorCode"), jobj.GetString("errorMessage"));
    }


    /// <summary>
    /// Carries either a server errorCode and errorMessage, or the client-side code -1 with
    /// "Unexpected error".
    /// </summary>
    public class BeloteAPIError
    {
        public int code;
        public string message;

        public BeloteAPIError(int code, string message)
        {
            this.code = code;
            this.message = message;
        }
    }

    /// <summary>
    /// User record built from a server "data" object. Each field is set only when its key is
    /// present, so partial payloads give partial users, and absent fields keep their defaults: 0,
    /// false, null or DateTime.MinValue.
    /// </summary>
    public class BeloteAPIUser
    {
        public string id;
        public string name;
        public int exp;
        public int money;
        public int hardcurrency;
        public int noGames;
        public int gamesWon;
        public int gamesLost;
        public DateTime latestLogin;
        public int dailyLogin;
        /// <summary>
        /// Filled from the "friends" array as strings; null when the key is absent.
        /// </summary>
        public string[] friendIds;
        public int activeCards;
        public int activeAvatar;
        public List<int> chatOwned;
        public List<int> cardsOwned;
        public List<int> avatarsOwned;
        public List<int> packsActive;
        public List<int> defeatedBots;
        public int elo;
        public int highestElo;
        public int highestRank;
        public int lastRank;
        public DateTime boosterDate;
        public DateTime moneyBoosterDate;
        public int freeAvatar;
        public int freeCards;
        public int activeBlessing;
        public List<int> blessingsOwned;
        public int remaningBlessingGames;
        public bool preventFriendRequests;
        public bool preventGiftRequests;
        public bool isPremium;
        public List<int> emojisOwned;
        public DateTime refreshGiftTimer;

        public BeloteAPIUser(JsonObject jobj)
        {
            if (jobj.Has("id"))
            {
                this.id = jobj.GetString("id");
            }
            if (jobj.Has("name")) {
                this.name = jobj.GetString("name");
            }
            if (jobj.Has("exp")) {
                this.exp = jobj.GetInt("exp");
            }
            if (jobj.Has("money")) {
                this.money = jobj.GetInt("money");
            }
            if (jobj.Has("hardcurrency"))
            {
                this.hardcurrency = jobj.GetInt("hardcurrency");
            }
            if (jobj.Has("noGames")) {
                this.noGames = jobj.GetInt("noGames");
            }
            if (jobj.Has("gamesWon")) {
                this.gamesWon = jobj.GetInt("gamesWon");
            }
            if (jobj.Has("gamesLost")) {
                this.gamesLost = jobj.GetInt("gamesLost");
            }
            if (jobj.Has("dateOfLatestLogin")) {
                // Parsed from a string with DateTime.Parse, which follows the current culture's
                // rules. The numeric dates further down use ConvertJSDateToDateTime instead.
                this.latestLogin =  DateTime.Parse(jobj.GetString("dateOfLatestLogin"));
            }
            if (jobj.Has("noDailyLogin")) {
                this.dailyLogin = jobj.GetInt("noDailyLogin");
            }
            if (jobj.Has("friends")) {
                JsonArray array = jobj.GetJsonArray("friends");
                this.friendIds = UnityConstants.ConvertJsonArrayToStringArray(array);
            }
            if (jobj.Has("activeCards")) {
                this.activeCards = jobj.GetInt("activeCards");
            }
            if (jobj.Has("activeAvatar")) {
                this.activeAvatar = jobj.GetInt("activeAvatar");
            }
            if (jobj.Has("activeBlessing"))
            {
                // Three cases: a missing key leaves 0, a JSON null gives -1, and a number is used
                // as is. Example: {"activeBlessing": null} gives -1.
                if (!jobj.IsNull("activeBlessing"))
                    this.activeBlessing = jobj.GetInt("activeBlessing");
                else
                    this.activeBlessing = -1;
            }
            if(jobj.Has("highestRank"))
            {
                this.highestRank =  jobj.GetInt("highestRank");
            }
            if (jobj.Has("lastRank"))
            {
              this.lastRank  = jobj.GetInt("lastRank");
            }
            if (jobj.Has("elo")) {
                this.elo = jobj.GetInt("elo");
            }
            if (jobj.Has("highestElo")) {
                this.highestElo = jobj.GetInt("highestElo");
            }
            if (jobj.Has("chatOwned")) {
                // List fields are copied into new Lists from the int array the helper returns.
                this.chatOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("chatOwned")));
            }
            if (jobj.Has("cardsOwned")) {
                this.cardsOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("cardsOwned")));
            }
            if (jobj.Has("avatarsOwned")) {
                this.avatarsOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("avatarsOwned")));
            }
            if (jobj.Has("packsActive"))
            {
                this.packsActive = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("packsActive")));
            }
            if (jobj.Has("blessingsOwned"))
            {
                this.blessingsOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("blessingsOwned")));
            }
            if (jobj.Has("remaningBlessingGames"))
            {
                this.remaningBlessingGames = jobj.GetInt("remaningBlessingGames");
            }
            if (jobj.Has("freeAvatar"))
            {
                this.freeAvatar = jobj.GetInt("freeAvatar");
            }
            if (jobj.Has("freeCards"))
            {
                this.freeCards = jobj.GetInt("freeCards");
            }
            // Read as a long only when present and not null; otherwise the date stays
            // DateTime.MinValue.
            if (jobj.Has("boosterDate") && !jobj.IsNull("boosterDate")) {
                this.boosterDate = UnityConstants.ConvertJSDateToDateTime(jobj.GetLong("boosterDate"));
            }
            if (jobj.Has("moneyBoosterDate") && !jobj.IsNull("moneyBoosterDate")) {
                this.moneyBoosterDate = UnityConstants.ConvertJSDateToDateTime(jobj.GetLong("moneyBoosterDate"));
            }
            if (jobj.Has("preventFriendRequests"))
            {
                this.preventFriendRequests = jobj.GetBoolean("preventFriendRequests");
            }
            if (jobj.Has("preventGiftRequests"))
            {
                this.preventGiftRequests = jobj.GetBoolean("preventGiftRequests");
            }
            if (jobj.Has("isPremium"))
            {
                this.isPremium = jobj.GetBoolean("isPremium");
            }
            if (jobj.Has("emojisOwned"))
            {
                this.emojisOwned = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(jobj.GetJsonArray("emojisOwned")));
            }
            if (jobj.Has("refreshGiftTimer"))
            {
                // Converted from a long with the same helper as the booster dates.
                this.refreshGiftTimer = UnityConstants.ConvertJSDateToDateTime(jobj.GetLong("refreshGiftTimer"));
            }
        }
    }

    /// <summary>
    /// Team record built the way BeloteAPIUser is built, each field only when its key is present.
    /// master and member are nested user objects parsed with BeloteAPIUser.
    /// </summary>
    public class BeloteAPITeam
    {
        public string id;
        public string name;
        public BeloteAPIUser master;
        public BeloteAPIUser member;
        public bool hasPassword;
        public bool locked;
        public string lockedTournId;
        public DateTime creationDate;
        public int noGames;
        public int gamesWon;
        public int elo;
        public int highestElo;
        public string lastGameId;

        public BeloteAPITeam(JsonObject jobj)
        {
            if (jobj.Has("id"))
            {
                this.id = jobj.GetString("id");
            }
            if (jobj.Has("name"))
            {
                this.name = jobj.GetString("name");
            }
            if (jobj.Has("noGames"))
            {
                this.noGames = jobj.GetInt("noGames");
            }
            if (jobj.Has("gamesWon"))
            {
                this.gamesWon = jobj.GetInt("gamesWon");
            }
            if (jobj.Has("creationDate"))
            {
                // creationDate arrives as a string of digits. It is parsed with Int64.Parse before
                // conversion, so a non-numeric string throws FormatException.
                this.creationDate = UnityConstants.ConvertJSDateToDateTime(Int64.Parse(jobj.GetString("creationDate")));
            }
            if (jobj.Has("elo"))
            {
                this.elo = jobj.GetInt("elo");
            }
            if (jobj.Has("highestElo"))
            {
                this.highestElo = jobj.GetInt("highestElo");
            }
            if (jobj.Has("hasPassword"))
            {
                this.hasPassword = jobj.GetBoolean("hasPassword");
            }
            if (jobj.Has("locked"))
            {
                this.locked = jobj.GetBoolean("locked");
            }
            if (jobj.Has("lockedTournId")) {
                this.lockedTournId = jobj.GetString("lockedTournId");
            }
            if (jobj.Has("lastGameId")) {
                this.lastGameId = jobj.GetString("lastGameId");
            }
            if (jobj.Has("master"))
            {
                this.master = new BeloteAPIUser(jobj.GetJsonObject("master"));
            }
            // member is parsed only when present and not null, so it stays null when the server
            // sends null.
            if (jobj.Has("member") && !jobj.IsNull("member"))
            {
                this.member = new BeloteAPIUser(jobj.GetJsonObject("member"));
            }
        }
    }

    /// <summary>
    /// Reply for most user-changing calls. On success error is null and user is set; on failure
    /// error is set and user stays null.
    /// </summary>
    public class UserDataResponse
    {
        public BeloteAPIError error = null;
        public BeloteAPIUser user = null;
    }

    /// <summary>
    /// Rewards default to 0 and are filled only on success.
    /// </summary>
    public class WinGameResponse
    {
        public BeloteAPIError error = null;
        public BeloteAPIUser user = null;
        public int expReward = 0;
        public int moneyReward = 0;
        public int eloReward = 0;
    }
    /// <summary>
    /// Like WinGameResponse, without a money reward.
    /// </summary>
    public class LoseGameResponse
    {
        public BeloteAPIError error = null;
        public BeloteAPIUser user = null;
        public int expReward = 0;
        public int eloReward = 0;
    }

    /// <summary>
    /// money stays 0 unless BuyIAP gets a reply with no error.
    /// </summary>
    public class BuyIAPResponse
    {
        public BeloteAPIError error = null;
        public int money = 0;
    }

    /// <summary>
    /// Filled by CheckDailyBonus; these defaults are what the caller sees when error is set.
    /// </summary>
    public class CheckDailyBonusResponse
    {
        public BeloteAPIError error = null;
        public int currentBonus = 0;
        public int currentBonusIndex = 0;
        public bool canClaim = false;
    }
    public class ClaimDailyBonusResponse
    {
        public BeloteAPIError error = null;
        public int money = 0;
    }


    /// <summary>
    /// Both lists start empty rather than null, so callers can iterate them even after an error.
    /// </summary>
    public class GetSurroundingLeaderboardsResponse
    {
        public BeloteAPIError error = null;
        public List<BeloteAPIUser> beforeMe = new List<BeloteAPIUser>();
        public List<BeloteAPIUser> afterMe = new List<BeloteAPIUser>();
    }

    /// <summary>
    /// topPlayers starts empty and is filled in server order only on success.
    /// </summary>
    public class GetTopLeaderboardsResponse
    {
        public BeloteAPIError error = null;
        public List<BeloteAPIUser> topPlayers = new List<BeloteAPIUser>();
    }

    /// <summary>
    /// teamId stays null unless createTeam succeeds.
    /// </summary>
    public class CreateTeamResponse
    {
        public BeloteAPIError error = null;
        public String teamId;
    }

    /// <summary>
    /// teams starts empty, so ListTeams and SearchTeams replies can be iterated on error too.
    /// </summary>
    public class TeamsResponse
    {
        public BeloteAPIError error = null;
        public List<BeloteAPITeam> teams = new List<BeloteAPITeam>();
    }

    /// <summary>
    /// team stays null unless getTeamInfo succeeds.
    /// </summary>
    public class TeamResponse
    {
        public BeloteAPIError error = null;
        public BeloteAPITeam team;
    }

    /// <summary>
    /// Room name and seat position returned by the game-parameter calls; each is set only when its
    /// key is present.
    /// </summary>
    public class GameParamters
    {
        public String roomName;
        public int positionID;
        public GameParamters(JsonObject jobj)
        {
            if (jobj.Has("roomName"))
            {
                this.roomName = jobj.GetString("roomName");
            }
            if (jobj.Has("positionID"))
            {
                this.positionID = jobj.GetInt("positionID");
            }
        }

    }
    /// <summary>
    /// gameParamters stays null on error; on success it holds the parsed room and position.
    /// </summary>
    public class GameParamterResponse
    {
        public BeloteAPIError error = null;
        public GameParamters gameParamters = null;
    }
}
