using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the player's progress for the whole game and writes it through PlayerPrefs. The first
/// instance is kept across scenes and any later one destroys itself.
/// </summary>
public class SavingScript : MonoBehaviour
{
    public static SavingScript instance = null;

    public delegate void Delegate();
    public static event Delegate saveAllDataEvent;

    [Header("Saved")]
    public int completedLvls;
    public int targetLvl = -1, activeLvl = -1, actualPlayingLvl;
    public float bezierProgress;
    public int coins, carrots, food, chicks, chicksInQueue, chicksMax, chicksFromLastLvl, stars;
    public int removedADS, carrotDoubler_iap, currentPlayerSkin, newBestScore = -1;
    public int coinsAmountToAdd, carrotsAmountToAdd, foodAmountToAdd;
    public List<int> unlockedLocks = new List<int>();
    public List<int> unlockedSkins = new List<int>();
    public List<int> crownsUnlocked = new List<int>();
    public List<int> crownsCollected = new List<int>();
    /// <summary>
    /// Best stars won in each level (0..50), saved under "lvlStars" + level.
    /// </summary>
    public List<int> lvlStars = new List<int>();

    [Header("Set in the scene")]
    public List<int> unlockPrice = new List<int>();
    public List<int> revivePrice = new List<int>();
    public List<int> skinsPrices = new List<int>();

    [Header("Not saved")]
    public bool openMapAfterVictory, openMapFromIdle, openMenuFromAnim, interstitialRequested;

    // Every saved field, under its own name as the key.
    private static readonly string[] savedFields = { "completedLvls", "targetLvl", "activeLvl", "actualPlayingLvl",
        "bezierProgress", "coins", "carrots", "food", "chicks", "chicksInQueue", "chicksMax", "chicksFromLastLvl",
        "stars", "removedADS", "carrotDoubler_iap", "currentPlayerSkin", "newBestScore", "coinsAmountToAdd",
        "carrotsAmountToAdd", "foodAmountToAdd", "unlockedLocks", "unlockedSkins", "crownsUnlocked", "crownsCollected" };

    private const int levelsCount = 51;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            while (lvlStars.Count < levelsCount)
            {
                lvlStars.Add(0);
            }
            LoadAllData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Listeners save their own keys first, then every field is written and the prefs are saved.
    /// </summary>
    public void SaveAllData()
    {
        if (saveAllDataEvent != null)
        {
            saveAllDataEvent();
        }

        foreach (string f in savedFields)
        {
            object v = typeof(SavingScript).GetField(f).GetValue(this);
            if (v is int)
                PlayerPrefs.SetInt(f, (int)v);
            else if (v is float)
                PlayerPrefs.SetFloat(f, (float)v);
            else
                PlayerPrefs.SetString(f, string.Join(",", (List<int>)v));
        }
        for (int i = 0; i < lvlStars.Count; i++)
        {
            PlayerPrefs.SetInt("lvlStars" + i, lvlStars[i]);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key that was never saved leaves the field at its scene value. A saved list overwrites the
    /// entries it has and keeps the scene's further ones.
    /// </summary>
    public void LoadAllData()
    {
        foreach (string f in savedFields)
        {
            if (!PlayerPrefs.HasKey(f))
                continue;

            FieldInfo field = typeof(SavingScript).GetField(f);
            if (field.FieldType == typeof(int))
                field.SetValue(this, PlayerPrefs.GetInt(f));
            else if (field.FieldType == typeof(float))
                field.SetValue(this, PlayerPrefs.GetFloat(f));
            else
                ReadList(PlayerPrefs.GetString(f), (List<int>)field.GetValue(this));
        }
        for (int i = 0; i < lvlStars.Count; i++)
        {
            lvlStars[i] = LoadInt("lvlStars" + i, lvlStars[i]);
        }
        Debug.Log("Saved progress loaded: " + completedLvls + " levels completed, " + coins + " coins");
    }

    private void ReadList(string _saved, List<int> _list)
    {
        if (_saved.Length == 0)
            return;

        string[] parts = _saved.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            int v = int.Parse(parts[i]);
            if (i < _list.Count)
                _list[i] = v;
            else
                _list.Add(v);
        }
    }

    public void SaveInt(int _value, string _key)
    {
        PlayerPrefs.SetInt(_key, _value);
    }

    public int LoadInt(string _key, int _default)
    {
        if (PlayerPrefs.HasKey(_key))
            return PlayerPrefs.GetInt(_key);
        return _default;
    }

    public int CountingStars()
    {
        int sum = 0;
        foreach (int s in lvlStars)
        {
            sum += s;
        }
        return sum;
    }
}
