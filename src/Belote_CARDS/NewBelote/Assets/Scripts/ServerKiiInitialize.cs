using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KiiCorp.Cloud.Unity;
using KiiCorp.Cloud.Storage;

/// <summary>
/// Shares the "token" key with MyKiiInitializeBehaviour. Unlike that class, a failed register or
/// login only logs and is never retried.
/// </summary>
public class ServerKiiInitialize : KiiInitializeBehaviour
{
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();        
    }

    // Use this for initialization
    void Start()
    {
        Connect();
    }

    void Connect()
    {
        string token = PlayerPrefs.GetString("token");
        if (string.IsNullOrEmpty(token))
        {
            KiiUser.RegisterAsPseudoUser(null, (user, exception) =>
            {
                // Check exception
                if (exception != null)
                {
                    Debug.Log("##### Failed to register user");
                    return;
                }
                PlayerPrefs.SetString("token", KiiUser.AccessToken);
                // Get user URI.
                Debug.Log("Registered User URI : " + KiiUser.CurrentUser.ID);
                Execute();
            });
        }
        else
        {
            KiiUser.LoginWithToken(token, (user, exception) =>
            {
                // Check exception
                if (exception != null)
                {
                    Debug.Log("##### Failed to login + " + exception.ToString());
                    return;
                }
                // Get user URI.
                Debug.Log("Logged User URI : " + KiiUser.CurrentUser.ID);
                Execute();
            });
        }
    }

    /// <summary>
    /// Both server code calls are started without waiting on each other, so their results can
    /// arrive in either order.
    /// </summary>
    void Execute()
    {
        CreateTopics();
        UpdateAcl();
    }

    void UpdateAcl()
    {
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("updateAcl");
        entry.Execute(null, (retEntry, args, result, exception) => {
            if(exception != null)
            {
                Debug.Log("Acl failed : " + exception.ToString());
            }
            else
            {
                Debug.Log("Acl updated : ");
                TestDeletes();
            }
        });
    }

    /// <summary>
    /// Each bucket delete goes on to a write only when the delete fails. A successful delete only
    /// logs. "store_records" has no follow-up step.
    /// </summary>
    void TestDeletes()
    {
        Kii.Bucket("mydata").Delete(( buck, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to delete mydata muahahaha: " + exception.ToString();
                Debug.Log(message);
                TestSaveMyData();
            }
            else
            {
                Debug.Log("Evil mydata prevailed");
            }
        });
        Kii.Bucket("notifications").Delete((buck, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to delete notifications muahahaha: " + exception.ToString();
                Debug.Log(message);
                TestSaveNotifications();
            }
            else
            {
                Debug.Log("Evil notifications prevailed");
            }
        });
        Kii.Bucket("store_records").Delete((buck, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to delete store_records muahahaha: " + exception.ToString();
                Debug.Log(message);
            }
            else
            {
                Debug.Log("Evil store_records prevailed");
            }
        });
        
    }

    /// <summary>
    /// A write that fails goes on to a read of the same object. A write that succeeds stops here.
    /// </summary>
    void TestSaveMyData()
    {
        KiiObject obj = Kii.Bucket("mydata").NewKiiObject(KiiUser.CurrentUser.ID);
        obj["name"] = "Hacked !!!";
        obj.SaveAllFields(true, ( savedObj, exception) => {
            // Check exception
            if (exception != null)
            {
                string message = "Failed writing my data: " + exception.ToString();
                Debug.Log(message);
                TestLoadMyData();
            }
            else
            {
                Debug.Log("Successfully mydata saved");
            }
        });
        
    }

    void TestSaveNotifications()
    {
        KiiObject obj = Kii.Bucket("notifications").NewKiiObject(KiiUser.CurrentUser.ID);
        ArrayList cards = new ArrayList();

        obj["notifications"] = "HACKED";
        obj.SaveAllFields(true, (savedObj, exception) => {
            // Check exception
            if (exception != null)
            {
                string message = "Failed writing notifications : " + exception.ToString();
                Debug.Log(message);
                TestLoadNotifications();
            }
            else
            {
                Debug.Log("Successfully notification saved");
            }
        });
    }

    void TestLoadMyData()
    {
        KiiObject obj = Kii.Bucket("mydata").NewKiiObject(KiiUser.CurrentUser.ID);
        obj.Refresh((refreshedObj, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to load user data: " + exception.ToString();
                Debug.Log(message);
            }
            else
            {
                Debug.Log("====User data====");
                LogKiiObject(refreshedObj);

            }
        });
    }

    void TestLoadNotifications()
    {
        KiiObject obj = Kii.Bucket("notifications").NewKiiObject(KiiUser.CurrentUser.ID);
        obj.Refresh((refreshedObj, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to load user notifications: " + exception.ToString();
                Debug.Log(message);
            }
            else
            {
                Debug.Log("====User notifications====");
                LogKiiObject(refreshedObj);

            }
        });
    }

    /// <summary>
    /// Logs every key as a string, one "key: value" line per key.
    /// </summary>
    void LogKiiObject(KiiObject obj)
    {
        string message = string.Empty;
        
        IEnumerable<String> keys = obj.Keys();
        foreach (String key in keys)
        {
            message += key + ": " + obj.GetString(key) + "\n";
        }
        Debug.Log(message);
    }

    void CreateTopics()
    {
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("addSystemTopics");
        entry.Execute(null, (retEntry, args, result, exception) => {
            if (exception != null)
            {
                Debug.Log("topics failed" + exception.ToString());
            }
            else
            {
                Debug.Log("topics added");
            }
        });
    }
}
