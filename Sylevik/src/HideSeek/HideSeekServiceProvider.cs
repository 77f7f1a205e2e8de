/*
 * Sets up the app-wide services once at startup and registers them in the Locator. These are scene
 * management, text adapters, device groups, the root navigation controller and view provider, the
 * stats recorder and stats file, player save data, analytics and the Android back button. A static
 * flag makes any later copy of this object destroy itself before registering anything. Start
 * initialises push notifications with the platform identifiers declared above.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Analytics;
using Sylevik.SaveData;
using Sylevik.Scenes;
using Sylevik.UI;
using System.Collections.Generic;

namespace HideSeek {
    public class HideSeekServiceProvider : ServiceProvider {

        const string FLURRY_KEY_IOS = "FLURRY_KEY_IOS_PLACEHOLDER";
        const string FLURRY_KEY_ANDROID = "FLURRY_KEY_ANDROID_PLACEHOLDER";

        const string PUSH_KEY_IOS = "PUSH_APP_ID_PLACEHOLDER";
        const string PUSH_KEY_ANDROID = "PUSH_SENDER_ID_PLACEHOLDER";

        public ViewProvider viewProvider;
        public HideSeekStatsFile statsFile;
        public PlayerPrefsSaveData playerSaveData;
        public DeviceGroups deviceGroups;

        /// <summary>
        /// Static, so it keeps its value across scene loads; it is set once and never cleared in
        /// this class.
        /// </summary>
        static bool provided = false;

        protected override void Awake() {
            base.Awake();

            // don't duplicate across scenes
            if ( provided )
            {
                // DestroyImmediate removes the duplicate within this Awake, so its Start never
                // runs a second push initialisation.
                DestroyImmediate( gameObject );
                return;
            }
            provided = true;

            CreateService<SceneManager>();
            Locator.Provide<TextAdapterFactory>( new TextAdapterFactory() );

            var instanceDeviceGroups = (DeviceGroups)Instantiate( deviceGroups );
            instanceDeviceGroups.transform.parent = transform;    // don't destroy this root when changing scenes

            var root = CreateComponent<NavigationController>();
            root.name = "RootNavigationController";
            root.viewName = "root";
            Locator.Provide<ViewController>( root );
            Locator.Provide<ViewProvider>( viewProvider );

            CreateService<HideSeekStatsRecorder>();
            Locator.Provide( statsFile );
            // Loaded here so that what reads the stats on enable (hats, rewards) sees the saved counts.
            statsFile.Load();
            statsFile.ProvideStats();

            Locator.Provide( playerSaveData );
            playerSaveData.LoadData();

            CreateService<HideSeekAnalytics>();
            AnalyticsServiceManager analytics = CreateService<AnalyticsServiceManager>();
            analytics.RegisterServiceImplementation( new DebugAnalyticsService() );
            // The debug service is registered before BeginSession so that the session start
            // reaches it.
            analytics.BeginSession();

            CreateService<AndroidBackButton>();
        }
        void Start()
        {
            OneSignal.Init( PUSH_KEY_IOS, PUSH_KEY_ANDROID, HandleNotification);
        }

        static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
        }
    }
}
