/*
 * Records end-of-game stats when EndGameHandler reports the game is ending. The file is reloaded,
 * the seeker's search time and name are written, the game and time totals are updated, and the
 * file is saved. If no seeker was chosen, only a warning is logged.
 */
using UnityEngine;
using Sylevik.Core;

namespace HideSeek {
    /// <summary>
    /// happens throughout the game to keep track of stats
    /// </summary>
    public class HideSeekStatsRecorder : MonoBehaviour {
        public HideSeekStats stats { get { return Locator.Get<HideSeekStats>(); } }
        public HideSeekStatsFile statsFile { get { return Locator.Get<HideSeekStatsFile>(); } }
        public PlayerPrefsSaveData saveData { get { return Locator.Get<PlayerPrefsSaveData>(); } }

        void OnEnable() {
            EndGameHandler.onStaticGameWillEnd += OnGameWillEnd;
        }

        void OnDisable() {
            EndGameHandler.onStaticGameWillEnd -= OnGameWillEnd;
        }

        #region Tracking stats
        void OnGameWillEnd( float duration ) {
            RecordEndOfGameStats();
        }

        void RecordEndOfGameStats() {
            if ( Lumpy.theChosenOne != null )
            {
                // stats is fetched from the Locator on every access, so if loading replaces the
                // provided instance, the lines below update the loaded one. lastSearchTime is set
                // before the totals and the fastest-time check that read it.
                statsFile.Load();
                stats.lastSearchTime = Lumpy.theChosenOne.timeSpentSearching;
                stats.lastChosenOne = Lumpy.theChosenOne.characterName;
                stats.totalGamesCompleted++;
                stats.totalSearchTime += stats.lastSearchTime;
                stats.IncrementChosenOneCount( Lumpy.theChosenOne.characterName );
                stats.CheckForFastestTime( stats.lastSearchTime );
                statsFile.Save();
            }
            else
            {
                Debug.LogWarning( "Could not record end of game stats, no lumpy was chosen" );
            }
        }
        #endregion
    }
}
