/*
 * Turns finger drags on a collider into a slider value, then animates that value between touches.
 * A touch that hits the collider starts a drag: HandleInput subscribes TouchEvent to that touch,
 * which adds scaled deltas to Val and buffers them, and on release their average becomes
 * flickSpeed. Update then decays the flick, pulls elastic overshoot back, snaps to a tick or moves
 * toward a value set by MoveToValue, and ends by recomputing the tick. Every value write passes
 * through the Val setter, which wraps or clamps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sylevik.UserInput
{
	/// <summary>
	/// Implements a slider widget whose value is controlled by finger flicking in 2d.
	/// </summary>
	[AddComponentMenu("Input/Flick Slider")]
	[RequireComponent(typeof(Collider))]
	public class FlickSlider : MonoBehaviour
	{
		/// <summary>
		/// The axis that drives the value.
		/// </summary>
		public enum FlickAxis
		{
			X,
			Y
		}
		
		/// <summary>
		/// Flick slider value change handler delegate.
		/// </summary>
		public delegate void FlickSliderValueHandler(float val);
		
		/// <summary>
		/// Flick slider tick change handler delegate.
		/// </summary>
		public delegate void FlickSliderTickHandler(int tick);

		/// <summary>
		/// Flick slider "will snap" event handler delegate. Gives you an opportunity to change the tick before snapping.
		/// </summary>
		public delegate void FlickSliderWillSnapHandler(int tick);
		
		/// <summary>
		/// The camera used to determine the knob touch location.
		/// </summary>
		public Camera flickCamera;
		
		private Collider _collider;

		/// <summary>
        /// The trigger volume.
        /// </summary>
        public new Collider collider
        {
            get
            {
                // The first read fetches the Collider on this object and caches it; a value
                // assigned through the setter is used instead.
                if (_collider == null) _collider = GetComponent<Collider>();
                return _collider;
            }
            set
            {
                _collider = value;
            }
        }
		
		/// <summary>
		/// The camera used to raycast
		/// </summary>
		private Camera _curCamera
		{
			// Falls back to Camera.main when no flickCamera is set.
			get { return (flickCamera == null) ? Camera.main : flickCamera; }
		}

        /// <summary>
        /// If true, finger deltas are measured as the difference between the touch position and 
        /// the touch position + delta, projected onto the collider.
        /// Should be used for 3D widgets, such as spinning knobs.
        /// </summary>
        public bool useCollisionPoints;
        
        /// <summary>
        /// Axis that drives the slider value.
        /// </summary>
        public FlickAxis axis;
        
        /// <summary>
        /// Amount of finger movement required to drive a value change.
        /// </summary>
        public float sensitivity = 1f;

        /// <summary>
        /// Sensitivity adjusted for screen resolution.
        /// </summary>
        public float adjustedSensitivity
        {
            get { 
                // Screen deltas are pixels, so dividing by the screen size along the axis makes a
                // full-screen drag equal sensitivity: with sensitivity 1 and a 1080-pixel-wide
                // screen, a 540-pixel drag on X moves the value by 0.5. Collision-point deltas are
                // in local collider units and stay unscaled.
                return useCollisionPoints ? 
                        sensitivity : 
                        sensitivity / ((axis == FlickAxis.X) ? Screen.width : Screen.height); 
            } 
        }
        
        /// <summary>
        /// The number of possible settable values.
        /// </summary>
        public int ticks;
        
        /// <summary>
        /// Number of intervals between tick values. Looping with 4 ticks gives 4 intervals (0,
        /// 0.25, 0.5, 0.75, with 1 wrapping to 0); non-looping with 5 ticks also gives 4, so 0 and
        /// 1 are both reachable.
        /// </summary>
        public int actualTicks
        {
            get { return loop ? ticks : ticks - 1; }
        }
        
        /// <summary>
        /// If true, slider snaps to clean values after a flick. Requires ticks > 1.
        /// </summary>
        public bool snapToTicks;
        
        /// <summary>
        /// Weight of the flick deceleration.
        /// </summary>
        public float flickWeight = 0.9f;
        
        /// <summary>
        /// Flick speed threshold under which a released flick will not continue moving.
        /// </summary>
        public float flickThreshold = 0.5f;
        
        /// <summary>
        /// Flick speed threshold under which the slider will be subject to snapping.
        /// </summary>
        public float snapThreshold = 0.25f;
        
        /// <summary>
        /// Speed of snap animation.
        /// </summary>
        public float snapResponse = 10f;

        /// <summary>
        /// Speed of programmatic targeting animation.
        /// </summary>
        public float targetingResponse = 10f;
        
        /// <summary>
        /// Allows value to exceed 0-1 range for ticks = 0. Snaps to elastic bounds.
        /// </summary>
        public bool elasticBounds;
        
        /// <summary>
        /// The length of the overdrag at which the value stops being adjusted.
        /// </summary>
        public float elasticRange = 0.15f;
        
        /// <summary>
        /// If true, the slider input event ignores touches on objects behind it.
        /// </summary>
        public bool swallowTouches = true;
        
        /// <summary>
        /// If true, touch input will be received by the slider.
        /// </summary>
        public bool receiveInput = true;
        
        /// <summary>
        /// If true, the slider wraps its value modulo 1.
        /// </summary>
        public bool loop;
        
        /// <summary>
        /// Net number of wraps past 1 (positive) or below 0 (negative); only the Val setter changes
        /// it.
        /// </summary>
        private int _loopCount;
        
        /// <summary>
        /// The looped value count.
        /// </summary>
        public int loopCount { get { return _loopCount; } }
        
        /// <summary>
        /// Fires when the slider's value changes, in either direction.
        /// </summary>
        public event FlickSliderValueHandler onValueChange = delegate{};
        
        /// <summary>
        /// Fires when the slider's tick changes, in either direction.
        /// </summary>
        public event FlickSliderTickHandler onTickChange = delegate{};

        /// <summary>
        /// Fires before the flick slider will snap due to user input. 
        /// </summary>
        public event FlickSliderWillSnapHandler onWillSnap = delegate{};
        
        /// <summary>
        /// Passed to TouchHandler.RegisterHandler in OnEnable, so a change takes effect only the
        /// next time the component is enabled.
        /// </summary>
        public int priority;
        
        /// <summary>
		/// If true, the slider is being dragged.
		/// </summary>
		public bool IsDragging{
			get {return isDragging;}	
		}

        /// <summary>
        /// If true, the slider is moving to a programmatically set target.
        /// </summary>
        public bool IsTargeting
        {
            get { return isTargeting; }
        }
        
        List<float> velocities;
        bool isDragging;
        /// <summary>
        /// Value change applied per frame after release; set from the average drag delta, then
        /// decayed in Update.
        /// </summary>
        float flickSpeed;
        int tick;
        int lastTick;
        
        /// <summary>
        /// The initial value of the slider.
        /// </summary>
        public float startValue;
        
        float val;
        /// <summary>
        /// Value at the start of the current frame, recorded first in Update, so Speed reports only
        /// this frame's change.
        /// </summary>
        float lastVal;
        
        /// <summary>
        /// The current value of the slider.
        /// </summary>
        public float Val
        {
            get { return val; }

            set
            {
                val = value;

                // Looping wraps into 0..1 and counts whole wraps: 1.25 and 1 add 1 to loopCount
                // and leave 0.25 and 0; -0.25 adds FloorToInt(-0.25) = -1, then -0.25 % 1 = -0.25
                // is shifted to 0.75.
                if (loop)
                {
                    if (val < 0 || val >= 1) _loopCount += Mathf.FloorToInt(val);

                    val = val % 1f;
                    if (val < 0) val++;
                }
                else if (!elasticBounds)
                {
                    // With elastic bounds the value may leave 0..1 while dragging, and Update
                    // pulls it back.
                    val = Mathf.Clamp01(val);
                }
            }
        }
        
        /// <summary>
        /// The current tick state.
        /// </summary>
        public int Tick
        {
            get { return tick; }
            set
            {
                // Writes the tick without moving the value. An onWillSnap handler can set it to
                // pick the tick Update snaps to in that frame, but UpdateTick recomputes it from
                // Val at the end of every Update.
                tick = value;
            }
        }

        /// <summary>
        /// The current rate of change of the value.
        /// </summary>
        public float Speed
        {
            get
            {
                return Mathf.Abs(val - lastVal);
            }
        }

        float targetValue;
        bool isTargeting;
        
        /// <summary>
        /// If true, touch input cancels programmatic targeting.
        /// </summary>
        public bool interruptable;

        /// <summary>
        /// Records whether OnEnable registered HandleInput, so OnDisable unregisters only a handler
        /// that was registered; receiveInput is read only at enable time.
        /// </summary>
        bool _receivingInput;
        void OnEnable()
        {
            if (receiveInput)
            {
                TouchHandler.RegisterHandler(HandleInput, priority);
                _receivingInput = true;
            }
        }
        
        void OnDisable()
        {
            if (_receivingInput)
            {
                TouchHandler.UnregisterHandler(HandleInput);
            }
        }
        
        // Input state structure.
        struct SliderInput
        {
            public bool hasInput;
            public Vector2 position;
            public Vector2 deltaPosition;
            public TouchPhase phase;
        }
        
        SliderInput _input;
            
        void Awake()
        {
            // Awake runs before OnEnable, so the TouchHandler is created before RegisterHandler is
            // called.
            TouchHandler.Create();
            _input = new SliderInput();
            _input.hasInput = false;
        }
        
        void Start()
        {
            // Goes through the setter so startValue is wrapped or clamped like any value; lastVal
            // is matched so Speed starts at zero, and listeners get the initial value and tick.
            Val = startValue;
            lastVal = val;
            UpdateTick();
            onValueChange(val);
        }

        bool HitTest (Ray ray)
        {
            if (collider == null || !collider.enabled) return false;
            
            RaycastHit hit;
            // Only hits within 5000 units count, and only when the hit belongs to this object's
            // own collider.
            collider.Raycast (ray, out hit, 5000f);

            return (hit.collider == collider) && (collider != null);
        }
        
        
        /// <summary>
        /// A drag starts only when none is running, no programmatic move is in progress or
        /// interruptable allows cancelling it, and the ray hits the collider. The result is
        /// swallowTouches in that case and false otherwise.
        /// </summary>
        bool HandleInput (TouchData touch)
        {
            // Ray from the touch position into the scene.
            Ray fingerray = _curCamera.ScreenPointToRay (touch.position);
            
            if (!isDragging)
            {
                if (!isTargeting || interruptable)
                {
                    if (HitTest(fingerray))
                    {
                        // cancel target interrupted by touch if applicable
                        isTargeting = false;

                        isDragging = true;

                        ClearVelocities();

                        // From here on, later phases of this same touch go to TouchEvent until it
                        // ends or is cancelled.
                        TouchHandler.SubscribeHandler(TouchEvent, touch);

                        return swallowTouches;
                    }
                }
            }
            return false;
        }   
        
        void TouchEvent (TouchData touch)
        {
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                Vector2 delta = touch.deltaPosition;

                // Raycasts the previous and current finger positions onto the collider and takes
                // the difference of the two local hit points, previous minus current, narrowed to
                // x and y. If either ray misses, the frame is skipped.
                if (useCollisionPoints)
                {
                    RaycastHit hit;
                    Ray ray;

                    Vector3 lastpoint = touch.position - touch.deltaPosition;
                    ray = _curCamera.ScreenPointToRay(lastpoint);

                    Vector3 lastHitPoint;

                    if (collider.Raycast(ray, out hit, 1000f))
                        lastHitPoint = hit.transform.InverseTransformPoint(hit.point);
                    else return;

                    ray = _curCamera.ScreenPointToRay(touch.position);

                    Vector3 currentHitPoint;

                    if (collider.Raycast(ray, out hit, 1000f))
                        currentHitPoint = hit.transform.InverseTransformPoint(hit.point);
                    else return;

                    delta = (lastHitPoint - currentHitPoint);
                }

                float boundsAdjustment = 1f;
                // Damps movement past the edges: with elasticRange 0.15 and Val at 1.075 the
                // overshoot is 0.075, so drag input is halved; at 1.15 or beyond it is zero and
                // dragging no longer changes the value.
                if (elasticBounds)
                {
                    float boundVal = Mathf.Clamp(Val, 0, 1);
                    boundsAdjustment = Mathf.Clamp01(1f - Mathf.Abs(Val - boundVal) / elasticRange);
                }

                float deltaVal = (axis == FlickAxis.X) ? delta.x : delta.y;

                Val += deltaVal * adjustedSensitivity * boundsAdjustment;
                // The buffered delta is undamped, so release speed ignores elastic damping.
                AddVelocity(deltaVal * adjustedSensitivity);

                onValueChange(Val);
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                TouchHandler.UnsubscribeHandler(TouchEvent, touch.id);

                isDragging = false;

                // Release speed is the mean of up to five recent frame deltas, or zero if none
                // were recorded. Below flickThreshold * smoothDeltaTime (0.5 * 0.016 = 0.008 at 60
                // fps) the slider does not coast.
                flickSpeed = AvgDelta();

                if (Mathf.Abs(flickSpeed) < flickThreshold * Time.smoothDeltaTime) flickSpeed = 0;
            }
        }
        
        void Update()
        {
            lastVal = val;
			if(isTargeting)
			{
				float value = targetValue;
                
                // For a looping slider, aims at whichever of target, target + 1 or target - 1 is
                // closest, so the move can cross the 1-to-0 seam.
                if(loop) value = GetShortestPathValue(targetValue);
                // Without loop or elastic bounds Val stays in 0..1, so a target past a bound
                // ends at that bound.
                else if(!elasticBounds) value = Mathf.Clamp01(value);
                
				ApproachTarget(value,targetingResponse,0.001f);
				// ApproachTarget assigns the target exactly once within 0.001, and that ends
				// targeting; onValueChange fires on every targeting frame.
				if(val == value) isTargeting = false;
                
                onValueChange(Val);
			}
            if (!isDragging && !isTargeting)
            {
                bool changed = false;
                
                if (elasticBounds)
                {
                    if (Val < 0 || Val > 1)
                    {
                        float boundVal = Mathf.Clamp(Val, 0, 1);
                        ApproachTarget(boundVal, snapResponse, 0.0001f);

                        changed = true;
                    }
                }
                
                // Snapping begins once coasting speed drops under snapThreshold * smoothDeltaTime.
                // onWillSnap fires on every such frame, even when the value already sits on the
                // tick, and flickSpeed is zeroed.
                if (snapToTicks && Mathf.Abs(flickSpeed) < snapThreshold * Time.smoothDeltaTime)
                {
                    onWillSnap(tick);
                    
                    flickSpeed = 0;

                    float tickValue = GetTickValue(tick);
                    
                    if(loop) tickValue = GetShortestPathValue(tickValue);
                    
                    if (Val != tickValue)
                    {
                        ApproachTarget(tickValue, snapResponse, 0.0001f);
                        changed = true;
                    }

                    
                }
                
                if (flickSpeed != 0)
                {
                    // decrement flick speed
                    flickSpeed = Mathf.Lerp(flickSpeed, 0, 1 - flickWeight);

                    Val += flickSpeed;

                    if (Mathf.Abs(flickSpeed) < 0.00001f) flickSpeed = 0;
                    changed = true;
                }

                if (changed) onValueChange(Val);
            }

            // Runs every frame, dragging included, so onTickChange fires as soon as the nearest
            // tick changes.
            UpdateTick();
        }

        void UpdateTick()
        {
            // update discrete ticks
            if (actualTicks > 0)
            {
                // The nearest tick index to the value clamped to 0..1. Looping with 4 ticks, 0.9
                // rounds to 4, which wraps to 0 because 1 and 0 are the same position.
                tick = Mathf.RoundToInt(Mathf.Clamp01(Val) * actualTicks);

                if (loop)
                    tick = tick % actualTicks;
                
                if (tick != lastTick)
                {
                    lastTick = tick;
                    onTickChange(tick);
                }
            }
        }
        
        void ClearVelocities()
        {
            velocities = new List<float>();
        }
        
        void AddVelocity(float delta)
        {
            // Only the five newest deltas are kept, so release speed reflects the end of the drag.
            velocities.Add(delta);
            while (velocities.Count > 5) velocities.RemoveAt(0);
        }
        
        float AvgDelta()
        {
            if (velocities.Count == 0) return 0;
            
            float s = 0;
            for (int v = 0; v < velocities.Count; v++) s += velocities[v];
            s /= velocities.Count;
            
            return s;
        }
        
        void ApproachTarget(float target, float t,float threshold)
        {
        // Moves a fraction t * deltaTime of the remaining gap each frame, slowing near the target;
        // once within threshold it lands exactly, so callers can test equality.
        if(Mathf.Abs(Val-target) < threshold) Val = target;
         else Val = Mathf.Lerp(Val,target,t * Time.deltaTime);
        }
        
        float GetShortestPathValue(float target)
        {
            float v = target;
            // Example: target 0.1 with val 0.9 compares 0.8, 0.2 and 1.8, so 1.1 is returned; once
            // the value passes 1 the Val setter wraps it.
            float vDelta = Mathf.Abs(target - val);
            float vPlusDelta = Mathf.Abs((target + 1f) - val);
            float vMinusDelta = Mathf.Abs((target - 1f) - val);
            if(vPlusDelta < vDelta) v = target + 1f;
            else if(vMinusDelta < vDelta) v = target - 1f;
            return v;
        }

        /// <summary>
        /// Gets the value used to drive the value when a selected tick is snapped to.
        /// </summary>
        /// <param name="t">The tick index.</param>
        public float GetTickValue(int t)
        {
            // With no intervals every tick maps to 0; otherwise tick t maps to t / actualTicks, so
            // tick 3 of 4 intervals is 0.75.
            if (actualTicks == 0) return 0;

            return t * (1f / actualTicks);
        }
        
        /// <summary>
        /// Programmatically move the slider to the specified index.
        /// </summary>
        /// <param name="t">Tick index.</param>
        public void MoveToTick(int t)
        {
            MoveToValue(GetTickValue(t));
        }

        /// <summary>
        /// Programmatically move the slider to the specified value.
        /// </summary>
        /// <param name="v">Slider value.</param>
        public void MoveToValue(float v)
        {
            // adjust for wraparound path
            float wrapped = v % 1f;
            // For a looping slider the wrapped value replaces v only when closer. With 4 ticks and
            // val 0.75, MoveToNextTick asks for 1.0; wrapped 0 is 0.75 away and 1.0 only 0.25, so
            // 1.0 is kept and Update crosses the seam.
            if (loop && Mathf.Abs(wrapped - val) < Mathf.Abs(v - val))
                v = wrapped;
            
            targetValue = v;
            isTargeting = true;
            // The move ends any flick, so the slider stops on the value.
            flickSpeed = 0;
        }
        
        /// <summary>
        /// Move to the next clean value.
        /// </summary>
        public void MoveToNextTick()
        {
            MoveToTick(tick + 1);
        }

        /// <summary>
        /// Move to the previous clean value.
        /// </summary>
        public void MoveToPreviousTick()
        {
            MoveToTick(tick - 1);
        }
    }
}
