/*
 * Persists collectible counts and two tutorial-played flags in PlayerPrefs: the counts as a
 * JSON-serialized table under one key, the flags as integers. Reads are lazy, so the first getter
 * that finds its unloaded sentinel calls LoadData, which reloads all three. Count changes stay in
 * memory until Save is called, while the flag setters write and save at once.
 */
using Sylevik.ThirdParty.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsSaveData : MonoBehaviour
{
    public const string COLLECTIBLES_KEY = "collectibles";
    public const string SWIPE_TUTORIAL_KEY = "swipe";
    public const string TAP_TUTORIAL_KEY = "tap";

    public float lastSearchTime;

    private Hashtable _collectiblesDataTable;
    public Hashtable collectiblesDataTable {
        get {
            if(_collectiblesDataTable == null) {
                LoadData();
            }
            return _collectiblesDataTable;
        }
    }

    /// <summary>
    /// -1 means not loaded yet; after loading, only a stored 1 reads as played.
    /// </summary>
    private int _swipeTutorialHasPlayed = -1;
    public bool swipeTutorialHasPlayed {
        get {
            if (_swipeTutorialHasPlayed == -1) {
                LoadData();
            }
            return _swipeTutorialHasPlayed == 1 ? true : false;
        }
    }

    private int _tapTutorialHasPlayed = -1;
    public bool tapTutorialHasPlayed {
        get {
            if (_tapTutorialHasPlayed == -1) {
                LoadData();
            }
            return _tapTutorialHasPlayed == 1 ? true : false;
        }
    }

    public void ResetCollectibleData()
    {
	    _collectiblesDataTable = new Hashtable();
        Save();
    }

    public void Save()
    {
        string dataString = Json.Serialize(collectiblesDataTable);
        PlayerPrefs.SetString(COLLECTIBLES_KEY, dataString);
        PlayerPrefs.Save();
    }

    public void IncrementCollectibleCount(string key)
    {
        if (!collectiblesDataTable.ContainsKey(key))
        {
            // Convert.ToInt32 accepts whichever numeric type the JSON parser produced; a stored 2
            // becomes 3.
            collectiblesDataTable.Add(key, 0);
        }
        int value = Convert.ToInt32(collectiblesDataTable[key]);
        collectiblesDataTable[key] = ++value;
    }

    public int GetCollectibleCount(string key)
    {
        if (!collectiblesDataTable.ContainsKey(key))
        {
            // A missing key is added with 0, so reading a count can also grow the table.
            collectiblesDataTable.Add(key, 0);
        }
        return Convert.ToInt32(collectiblesDataTable[key]);
    }

    public void SetSwipeTutorial()
    {
        PlayerPrefs.SetInt(SWIPE_TUTORIAL_KEY, 1);
        _swipeTutorialHasPlayed = 1;
        PlayerPrefs.Save();
    }

    public void SetTapTutorial()
    {
        PlayerPrefs.SetInt(TAP_TUTORIAL_KEY, 1);
        _tapTutorialHasPlayed = 1;
        PlayerPrefs.Save();
    }

    public void LoadData()
    {
        string dataString = PlayerPrefs.GetString(COLLECTIBLES_KEY, string.Empty);
        _swipeTutorialHasPlayed = PlayerPrefs.GetInt(SWIPE_TUTORIAL_KEY, 0);
        _tapTutorialHasPlayed = PlayerPrefs.GetInt(TAP_TUTORIAL_KEY, 0);

        if (!string.IsNullOrEmpty(dataString)) {
            Hashtable data = Json.Deserialize(dataString) as Hashtable;
            // A string that does not parse to a table leaves it null, which logs an error below
            // and makes the next access try loading again.
            _collectiblesDataTable = data != null ? new Hashtable(data) : null;
        } else {
            // ResetCollectibleData sets an empty table before Save reads it, so Save does not
            // enter LoadData again.
            ResetCollectibleData();
        }

        if (_collectiblesDataTable == null) {
            Debug.LogError("Error getting PlayerPrefsSaveData collectibleData from PlayerPrefs");
        }
    }
}
