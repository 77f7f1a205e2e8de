/*
 * Writes player stats taken from the service locator into a UI text, either as the last search
 * time in minutes and seconds or as how many collectible types have been found out of the total.
 * When no stats are registered, both methods fall back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Sylevik.Core;

namespace HideSeek {
    public class HideSeekResults : MonoBehaviour {
        public Text text;
        public Text tvOSText;

        #region Hookup methods
        public static HideSeekStats stats {
            get {
                return Locator.Get<HideSeekStats>();
            }
        }

        public static PlayerPrefsSaveData saveData {
            get {
                return Locator.Get<PlayerPrefsSaveData>();
            }
        }
        #endregion

        public void UpdateLastSearchTime()
        {
            float searchTime =  0;
            if ( stats != null )
            {
                searchTime = stats.lastSearchTime;
            }
            TimeSpan t = TimeSpan.FromSeconds( searchTime );
            // Minutes and Seconds are the TimeSpan components, so 125 s shows as "02:05" and whole
            // hours are not shown.
            text.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
        }

        public void UpdateTotalCollectibles()
        {
            int found = 0;
            if ( stats != null )
            {
                // Counts collectible types with at least one pick-up against the number of
                // collectible types.
                stats.CheckCollectibleDict();

                foreach( string key in stats.collectibleCounts.Keys )
                {
                    if ( stats.collectibleCounts[key] > 0 )
                    {
                        found++;
                    }
                }
            }
            int total = (int)CollectibleType.TOTAL_COLLECTIBLES;
            text.text = string.Format( "{0}/{1}", found, total );
        }
    }
}
