/*
 * Save-data file for the game stats that keeps the Locator's HideSeekStats entry pointing at its
 * current data, registering it again whenever the data instance changes.
 */
using UnityEngine;
using Sylevik.SaveData;
using Sylevik.Core;

namespace HideSeek
{
    public class HideSeekStatsFile : SaveDataFile<HideSeekStats> 
    {
        #region overrides
        protected override void OnDataInstanceChanged() {
           ProvideStats();
        }
        #endregion

        #region public methods
        /// <summary>
        /// provides the app with this stats file
        /// </summary>
        public void ProvideStats() {
            Locator.Provide<HideSeekStats>( _data );
        }
        #endregion
    }
}
