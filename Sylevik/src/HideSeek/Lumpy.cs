/*
 * Drives one character in a hide-and-seek round and, through static fields, the round itself.
 * Every enabled Lumpy is listed in all, and the first one tapped becomes theChosenOne, the seeker;
 * onLumpyChosen then makes every other Lumpy hide and walk to a random point. OnEyesClosed starts
 * a searchDelay countdown to BeginSearch. During the search, taps on hiding Lumpys schedule
 * BecomeFound after a delay based on distance, and each found Lumpy joins congaLine behind the one
 * ahead. ResetAll returns every Lumpy to its start and clears the shared state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using Sylevik.Core.Extensions;

namespace HideSeek
{
    public class Lumpy : MonoBehaviour, IPointerClickHandler
    {
        #region Static actions
        /// <summary>
        /// Each static event starts with an empty delegate so it can be invoked directly even with
        /// no subscribers.
        /// </summary>
        public static event Action<Lumpy> onLumpyChosen = delegate {};
        public static event Action<Lumpy, float> onLumpyClosedEyes = delegate { };
        public static event Action<Lumpy> onClick = delegate { };
        public static event Action onSearchBegin = delegate { };
        public static event Action<Lumpy> onLumpyWillBeFound = delegate {};
        public static event Action<Lumpy> onLumpyFound = delegate {};
        #endregion

        #region Public Events
        public UnityEvent onChosen;
        public UnityEvent onWillFindSomeone;
        #endregion

        #region Public Properties
        /// <summary>
        /// Set only by BecomeTheChosenOne and cleared by ResetAll; while it is null, the next tap
        /// or OnSelected picks a seeker.
        /// </summary>
        public static Lumpy theChosenOne;

        public static List<Lumpy> all = new List<Lumpy>();
        /// <summary>
        /// Found Lumpys in the order they were found; the first follows the seeker and each later
        /// one follows the entry before it.
        /// </summary>
        public static List<Lumpy> congaLine = new List<Lumpy>();

        public string characterName;
        public float speed = 20.0f;
        public float followMinDistance = 4.0f;
        public float followMaxDistance = 10.0f;
        public float searchDelay = 10.0f;
        public float hidingColliderRadius = 1.5f;
        #endregion

        #region Public Hookup properties
        public Transform followTransform;
        public SphereCollider bodyCollider;
        public NavMeshAgent agent { get; protected set; }
        public GameObject searchRing;
        #endregion

        #region Static methods
        /// <summary>
        /// Returns false before a seeker exists, and afterwards true once no Lumpy in all is
        /// hiding. The seeker never hides, because OnLumpyChosen skips it.
        /// </summary>
        public static bool AllFound() {
            
            if ( theChosenOne == null ) return false;

            for ( int i = 0; i < all.Count; i++ ) {
                if ( all[i].hiding ) return false;
            }
            
            return true;
        } 

        public static void ResetAll() {
            for ( int i = 0; i < all.Count; i++ ) {
                all[i].Reset();
            }
            theChosenOne = null;
            congaLine.Clear();
        }

        public static bool IsSearchActive() {
            return theChosenOne != null && theChosenOne.searching;
        }
        #endregion

        #region Public Dynamic properties
        public bool isTheChosenOne {
            get {
                return theChosenOne == this;
            }
        }
        float normalColliderRadius;
        bool _hiding;
        /// <summary>
        /// Setting hiding also resizes the body collider, so every path that changes hiding
        /// switches between the two radii.
        /// </summary>
        public bool hiding {
            get {
                return _hiding;
            }
            set {
                _hiding = value;
                UpdateColliderSize();
            }
        }
        public HidingSpot hidingSpot { get; set; }
        public bool searching { get; set; }
        public bool following { get; set; }
        public float timeSpentSearching { get; set; }
        /// <summary>
        /// The seeker's search time at the moment this Lumpy was found; relativeFoundTime is the
        /// gap to the Lumpy it follows.
        /// </summary>
        public float foundTime { get; set; }
        public float relativeFoundTime { get; set; }
        // use this boolean to prevent movement during character select vs character select outro anim
        public bool canMove { get; set; }
        #endregion

        #region Lifecycle methods
        /// <summary>
        /// Each instance subscribes to the static events, so a single raise reaches every enabled
        /// Lumpy.
        /// </summary>
        void OnEnable() {
            all.Add( this );
            agent = GetComponent<NavMeshAgent>();
            canMove = false;

            onLumpyChosen += OnLumpyChosen;
            onLumpyWillBeFound += OnLumpyWillBeFound;
        }

        void OnDisable() {
            all.Remove( this );

            onLumpyChosen -= OnLumpyChosen;
            onLumpyWillBeFound -= OnLumpyWillBeFound;
        }

        Vector3 startPosition;
        Quaternion startRotation;
        /// <summary>
        /// Captures the start pose and the full collider radius that Reset and UpdateColliderSize
        /// restore.
        /// </summary>
        void Awake() {
            startPosition = transform.position;
            startRotation = transform.rotation;
            normalColliderRadius = bodyCollider.radius;
        }

        void Start() {
            name = "lumpy_" + characterName;
        }
        #endregion

        /// <summary>
        /// Cancelling both pending Invokes keeps a find or a search scheduled before the reset from
        /// firing afterwards. Unity also calls a MonoBehaviour method named Reset in the editor,
        /// where agent has not been fetched, so the NavMeshAgent calls are limited to play mode.
        /// </summary>
        public void Reset() {
            CancelInvoke( "BecomeFound" );
            CancelInvoke( "BeginSearch" );
            // The collider stays off until StartCharacterSelect enables it again.
            bodyCollider.enabled = false;
            hiding = false;
            hidingSpot = null;
            searching = false;
            following = false;
            timeSpentSearching = 0.0f;
            foundTime = 0.0f;
            relativeFoundTime = 0.0f;
            if ( Application.isPlaying )
            {
                agent.ResetPath();
                agent.Warp( startPosition );
                // Restores Unity's default avoidance priority after BecomeTheChosenOne set it to
                // 0.
                agent.avoidancePriority = 50;
                transform.rotation = startRotation;
            }
        }

        public void StartCharacterSelect() {
            bodyCollider.enabled = true;
        }

        Lumpy followTarget;

        void Update() {
            if ( isTheChosenOne && searching ) {
                timeSpentSearching += Time.deltaTime;
            }

            if ( following && followTarget != null ) {
                // check if too close
                var diff = followTarget.transform.position - transform.position;
                // The Lumpy only re-paths when its leader is more than followMaxDistance away,
                // aiming followMinDistance short of the leader along the line between them. With
                // the defaults, a leader 12 units ahead (144 > 100) gives a goal 4 units behind
                // the leader, 8 units from here.
                if ( diff.sqrMagnitude > followMaxDistance * followMaxDistance ) {
                    agent.SetDestination( followTarget.transform.position - diff.normalized * followMinDistance );
                }
            }

            // Speed and turn rate ease toward their targets by 5*deltaTime of the gap each frame;
            // with canMove false they settle near 0.01 and 100 rather than stopping outright.
            agent.speed = Mathf.Lerp( agent.speed, canMove ? speed : 0.01f, 5.0f * Time.deltaTime );
            agent.angularSpeed = Mathf.Lerp( agent.angularSpeed, canMove ? 500.0f : 100.0f, 5.0f * Time.deltaTime );
        }

        #region External event subscriptions
        /// <summary>
        /// Picks this Lumpy as the seeker only when none is chosen, and raises onClick only in that
        /// case.
        /// </summary>
        public void OnSelected() {
            if ( theChosenOne == null ) {
                BecomeTheChosenOne();
                onClick( this );
            }
        }

        public void ShowSearchRing() {
            searchRing.SetActive( true );
        }

        public void OnTVOSClick()
        {
            if ( !isTheChosenOne && theChosenOne.searching && hiding )
            {
                // a delay before becoming face up based on distance from chosen one
                // this will be overridden if any other Lumpy is clicked and becomes face up first
                Vector3 diff = transform.position - theChosenOne.transform.position;
                // The distance beyond 7 units, divided by 40, sets the delay between 0.25 and 2 s,
                // with Mathf.Lerp clamping the fraction. At 27 units the fraction is 20/40 = 0.5,
                // giving 1.125 s; within 7 units the delay is about 0.25 s, and at 47 or more it
                // is 2 s.
                float discoveryDelay = Mathf.Lerp( 0.25f, 2.0f, Mathf.Max( diff.magnitude - 7.0f, 0.01f ) / 40.0f);
                onLumpyWillBeFound( this );
                // Each tap schedules another BecomeFound; its hiding check means only the first
                // call to run has any effect.
                Invoke( "BecomeFound", discoveryDelay );
            }
            onClick( this );
        }

        /// <summary>
        /// Called through the EventSystem for a click on this Lumpy. When no seeker exists, the tap
        /// makes this Lumpy the seeker; onClick is raised for every tap.
        /// </summary>
        public void OnPointerClick( PointerEventData e ) {
            if ( theChosenOne == null ) {
                BecomeTheChosenOne();
            }
            else if ( !isTheChosenOne && theChosenOne.searching && hiding )
            {
                // a delay before becoming face up based on distance from chosen one
                // this will be overridden if any other Lumpy is clicked and becomes face up first
                Vector3 diff = transform.position - theChosenOne.transform.position;
                float discoveryDelay = Mathf.Lerp( 0.25f, 2.0f, Mathf.Max( diff.magnitude - 7.0f, 0.01f ) / 40.0f);
                onLumpyWillBeFound( this );
                Invoke( "BecomeFound", discoveryDelay );
            }
            onClick( this );
        }

        void BecomeTheChosenOne() {
            theChosenOne = this;
            bodyCollider.enabled = false;
            // Priority 0 is the highest for NavMeshAgent avoidance, so other agents steer around
            // the seeker.
            agent.avoidancePriority = 0;
            Debug.Log( string.Format( "<color=white>{0} is the chosen one</color>", characterName ) );
            onLumpyChosen (this);
            onChosen.Invoke();
        }

        /// <summary>
        /// behavior: check if this is the chosen one, set searching to true and invoke the chosen one's onSearching event
        /// </summary>
        public void OnEyesClosed() {
            if ( isTheChosenOne ) {
                // Cancelling first means a repeated call restarts the searchDelay countdown
                // instead of queueing a second BeginSearch; searching itself is set only when
                // BeginSearch runs.
                CancelInvoke( "BeginSearch" );
                Invoke( "BeginSearch", searchDelay );
                onLumpyClosedEyes( this, searchDelay );
            }
        }

        public void BeginSearch() {
            searching = true;
            // onSearchBegin is what turns collectibles on in HideSeekCollectibleManager and
            // restarts the hint wait in HideSeekHints.
            onSearchBegin();
        }

        /// <summary>
        /// called externally, gets various pieces of data to send to the Lumpy joining the pack
        /// 
        /// Behavior: find the person to follow, follow him and add yourself to the line
        /// </summary>
        public void BecomeFound() {
            if ( !hiding ) return;
            
            Debug.Log( string.Format( "<color=white>{0} found!</color>", characterName ) );

            hiding = false;
            bodyCollider.enabled = false;
            // The following check keeps a Lumpy from entering congaLine twice.
            if ( !isTheChosenOne && !following ) {
                following = true;
                foundTime = theChosenOne.timeSpentSearching;
                // The first Lumpy found at 30 s of searching follows the seeker with a
                // relativeFoundTime of 30; one found at 45 s then follows it with 15.
                if ( congaLine.Count == 0 ) {
                    followTarget = theChosenOne;
                    relativeFoundTime = foundTime;
                }
                else {
                    followTarget = congaLine[congaLine.Count - 1];
                    relativeFoundTime = foundTime - followTarget.foundTime;
                }

                Debug.Log( string.Format( "{0} joins the conga line behind {1}", characterName, followTarget.characterName ) );
                congaLine.Add( this );

            }
            onLumpyFound( this );
        } 

        void OnLumpyChosen (Lumpy lumpy)
        {
            if (this != lumpy) {
                hiding = true;
                // Every non-seeker Lumpy needs a NavToRandomPoint component here; setting hiding
                // above also shrinks its collider.
                NavToRandomPoint nav = GetComponent<NavToRandomPoint> ();
                nav.Randomize ();
            }
        }

        void OnLumpyWillBeFound( Lumpy lumpy ) {
            if ( isTheChosenOne ) {
                // Only the seeker's own onWillFindSomeone fires, once for each scheduled find.
                onWillFindSomeone.Invoke();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// During hide and seek, make the hiding Lumpys' colliders smaller, so that the searching Lumpy is easier to click,
        /// essentially giving Lumpys priority when overlapped by another Lumpy that is not hiding
        /// </summary>
        void UpdateColliderSize() {
            bodyCollider.radius = hiding ? hidingColliderRadius : normalColliderRadius;
        }
        #endregion
    }
}
