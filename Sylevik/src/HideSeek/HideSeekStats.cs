using System.Collections.Generic;
using HideSeek;

/// <summary>
/// The player's saved hide-and-seek statistics. SaveDataSerializer writes the first five fields.
/// </summary>
[System.Serializable]
public class HideSeekStats
{
    public int totalGamesCompleted;
    public float totalSearchTime;
    public float fastestSearchTime;
    public Dictionary<string, int> chosenOneCounts = new Dictionary<string, int>();
    public Dictionary<string, int> collectibleCounts = new Dictionary<string, int>();

    // Kept for the current run only, not saved.
    public float lastSearchTime;
    public string lastChosenOne;

    /// <summary>
    /// Empties both dictionaries, as a load adds every saved entry again.
    /// </summary>
    public void ClearDicts()
    {
        CheckDict();
        chosenOneCounts.Clear();
        collectibleCounts.Clear();
    }

    public void CheckDict()
    {
        if ( chosenOneCounts == null ) chosenOneCounts = new Dictionary<string, int>();
        if ( collectibleCounts == null ) collectibleCounts = new Dictionary<string, int>();
    }

    /// <summary>
    /// Gives every collectible type an entry, 0 when it was never found.
    /// </summary>
    public void CheckCollectibleDict()
    {
        CheckDict();
        for ( int i = 0; i < (int)CollectibleType.TOTAL_COLLECTIBLES; i++ )
        {
            string key = ((CollectibleType)i).ToString();
            if ( !collectibleCounts.ContainsKey( key ) ) collectibleCounts[key] = 0;
        }
    }

    public void IncrementChosenOneCount( string characterName )
    {
        CheckDict();
        int count;
        chosenOneCounts.TryGetValue( characterName, out count );
        chosenOneCounts[characterName] = count + 1;
    }

    public void IncrementCollectibleCount( string key )
    {
        collectibleCounts[key] = GetCollectibleCount( key ) + 1;
    }

    public int GetCollectibleCount( string key )
    {
        CheckDict();
        int count;
        return collectibleCounts.TryGetValue( key, out count ) ? count : 0;
    }

    /// <summary>
    /// Keeps the shortest search; the first time counts when none was kept yet.
    /// </summary>
    public void CheckForFastestTime( float time )
    {
        if ( fastestSearchTime == 0f || time < fastestSearchTime ) fastestSearchTime = time;
    }
}
