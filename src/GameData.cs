/*
 * Keeps the player's progress and settings in one GD object, which is loaded from and saved to a
 * JSON file in the persistent data folder, and reports achievements to Google Play Games. Start
 * sets the file path, activates Play Games, begins sign-in and then loads the data. Each setter
 * that changes a value writes the whole object back to disk at once. Achievements are reported
 * only after sign-in has succeeded.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GameData : MonoBehaviour
{
    string filePath;
    public string GPGSId;
    public GD gD = null;
    /// <summary>
    /// filePath must be set before LoadData because SaveData writes there; gD stays null until
    /// LoadData runs, so earlier getter or setter calls would throw.
    /// </summary>
    void Start()
    {
        // Keeps this object alive across scene loads, so one instance holds the data for the whole
        // session.
        DontDestroyOnLoad(gameObject);
        filePath = Application.persistentDataPath + "/gD.json";
  
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activation sends Social API calls to Play Games, so it has to come before GPGSConnect.
        PlayGamesPlatform.Activate();

        GPGSConnect();
       
        LoadData();
    }

     void Update()
    {

        
    }
    /// <summary>
    /// Set only by the sign-in callback in GPGSConnect; achievement reports are skipped while it is
    /// false.
    /// </summary>
    public bool IsConnectedToGoogleServices { get; set; }
    /// <summary>
    /// Only the values 10, 20 and so on up to 70 report an achievement; any other m, such as 25,
    /// does nothing.
    /// </summary>
    public void SetArchievement(int m)
    {
        if(m==10)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_10");
        }
        if (m == 20)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_20");
        }
        if (m == 30)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_30");
        }
        if (m == 40)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_40");
        }
        if (m == 50)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_50");
        }
        if (m == 60)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_60");
        }
        if (m == 70)
        {
            GPGSSetArchievement("ACHIEVEMENT_ID_LEVEL_70");
        }

    }
    /// <summary>
    /// Keeps the best score: with 120 stored, SetScore(90) changes nothing and SetScore(150) stores
    /// and saves 150.
    /// </summary>
    public void SetScore(int m)
    {
        if (m > gD.score)
        {
            gD.score = m;
            SaveData();
        }
    }
    public int GetScore()
    {
        return gD.score;
    }

    /// <summary>
    /// Accepts any value up to 70, including zero or negative values; larger values are ignored and
    /// nothing is saved.
    /// </summary>
    public void SetLevel(int m)
    {
        if (m <= 70)
        {
            gD.level = m;
            SaveData();
        }
    }
    public int GetLevel()
    {
        return gD.level;
    }

    /// <summary>
    /// Like SetScore, this only raises the stored value, so the furthest level passed never goes
    /// down.
    /// </summary>
    public void SetLevelPassed(int m)
    {
        if (m > gD.levelPassed)
        {
            gD.levelPassed = m;
            SaveData();
        }
    }
    public int GetLevelPassed()
    {
        return gD.levelPassed;
    }

    public void SetLevelMax(int m)
    {
        gD.levelMax = m;
        SaveData();
    }
    public int GetLevelMax()
    {
        return gD.levelMax;
    }

    public void SetNoPlays(int m)
    {
        gD.noPlays = m;
        SaveData();
    }

    public int GetNoPlays()
    {
        return gD.noPlays;
    }

    public void SetSound(bool m)
    {
        gD.sound = m;
        SaveData();
    }
    public bool GetSound()
    {
        return gD.sound;
    }

    public void SetMusic(bool m)
    {
        gD.music = m;
        SaveData();
    }
    public bool GetMusic()
    {
        return gD.music;
    }

    public void SetAds(bool m)
    {
        gD.ads = m;
        SaveData();
    }
    public bool GetAds()
    {
        return gD.ads;
    }


    public void SetAdsCount(int m)
    {
        gD.adsCount = m;
        SaveData();
    }
    public int GetAdsCount()
    {
        return gD.adsCount;
    }

    /// <summary>
    /// Adds m to the stored count instead of replacing it; with 2 stored, SetSkipQty(-1) leaves 1.
    /// </summary>
    public void SetSkipQty(int m)
    {
        gD.skipQty += m;
        SaveData();
    }
    public int GetSkipQty()
    {
        return gD.skipQty;
    }

    /// <summary>
    /// adsCount is not read from the file, so the constructor resets it to 0 on every load.
    /// </summary>
    void LoadData()
    {
        
        if (File.Exists(filePath))
        {
            string jsonString = File.ReadAllText(filePath);
            JsonData jsonData = JsonMapper.ToObject(jsonString);
            gD = new GD(
                (int)jsonData["score"], (int)jsonData["unlockedArch"], (int)jsonData["noPlays"],
                (int)jsonData["level"], (int)jsonData["levelPassed"], (int)jsonData["levelMax"],
                (bool)jsonData["dev"], (bool)jsonData["sound"], (bool)jsonData["music"]
                , (bool)jsonData["ads"],(int)jsonData["skipQty"]
                );
            SaveData();

        }
       
        else
        {
            // On first run, starts at level 1 with levelMax 70, sound, music and ads on, and two
            // skips; every other value is zero or false.
            gD = new GD(0, 0, 0, 1, 0, 70, false, true, true,true,2);
            SaveData();
        }
    }

    void SaveData()
    {
        string jsonString = JsonMapper.ToJson(gD);
        File.WriteAllText(filePath, jsonString);
    }

  

   
   
    /// <summary>
    /// Starts sign-in only when not yet connected. The flag changes only when the callback runs, so
    /// the return value is the state at the time of the call.
    /// </summary>
    public bool GPGSConnect()
    {
        if (!IsConnectedToGoogleServices)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                IsConnectedToGoogleServices = success;
                GPGSId = Social.localUser.id;
                Debug.Log("My ID: "+GPGSId);
            });
        }
        return IsConnectedToGoogleServices;
    }

   

    public void GPGSSetArchievement(string id)
    {
        
        if (IsConnectedToGoogleServices)
        {
            Debug.Log("Attempting set arch");
            // Reports 100 percent progress, which unlocks the achievement; the callback ignores
            // whether it succeeded.
            Social.ReportProgress(id, 100.0f, (bool success) =>
            {
            });
        }
       
       
    }
  

   

    /// <summary>
    /// Returns false for null input or JSON that is not an object; otherwise it checks the key
    /// through JsonData's IDictionary view.
    /// </summary>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        bool result = false;

        if (data == null)
            return result;

        if (data.IsObject == false)
            return result;

        System.Collections.IDictionary tdictionary = data;
        if (tdictionary == null)
            return result;

        if (tdictionary.Contains(key))
            result = true;

        return result;

    }


 }
/// <summary>
/// Data object that JsonMapper saves through its public fields; adsCount is not a constructor
/// parameter and starts at 0.
/// </summary>
public class GD
{
    public int score;
    public int unlockedArch;
    public int noPlays;
    public int level;
    public int levelPassed;
    public int levelMax;
    public bool dev;
    public bool sound;
    public bool music;
    public bool ads;
    public int skipQty;
    public int adsCount;

    public GD(int score, int unlockedArch,int noPlays,int level,int levelPassed ,int levelMax,bool dev,bool sound,bool music,bool ads,int skipQty)
    {
        this.score = score;
        this.unlockedArch = unlockedArch;
        this.noPlays = noPlays;
        this.level = level;
        this.levelPassed = levelPassed;
        this.levelMax = levelMax;
        this.dev = dev;
        this.sound = sound;
        this.music = music;
        this.ads = ads;
        this.skipQty = skipQty;
        this.adsCount = 0;
    }
}
