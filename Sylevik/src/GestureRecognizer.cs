/*
 * Turns touches on a collider into gestures. HandleInput claims a touch whose ray hits this
 * object's collider, or any touch when there is no collider, and subscribes TouchEvent to that
 * touch's updates. TouchEvent collects points per touch id and reports a merged preview through
 * onPointsUpdated. When a stroke ends, its points join gesturePoints and a timer starts. Any new
 * stroke that begins before the timer runs out cancels it, so several strokes form one gesture.
 * When the timer finishes, the collected points are matched against gestures, and onGestureFound
 * fires if the distance is below recognitionThreshold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sylevik.UserInput;

public class GestureRecognizer : MonoBehaviour
{
  public int gestureSize = 64;
  public float recognitionThreshold = 0.3f;
  public float maxTimeBetweenStrokes = 0.3f;
  public Gesture[] gestures;
  public Camera cam;
  public string gesturesFolder;

  public delegate void OnStartedDrawing();
  public delegate void OnPointsUpdated(GesturePoint[] gesturePoints);
  public delegate void OnStoppedDrawing();
  public delegate void OnGestureFound(ScoredGesture scoredGesture);

  private Collider _collider;


  /// <summary>
  /// Points of the finished strokes in the current gesture. It is replaced when a new gesture
  /// starts.
  /// </summary>
  private List<GesturePoint> gesturePoints = new List<GesturePoint>();
  /// <summary>
  /// The number of strokes finished in the current gesture. Zero means the next touch starts a new
  /// gesture. It is reset only when recognition runs.
  /// </summary>
  private int strokeCount = 0;
    /// <summary>
    /// Points of the strokes still being drawn, keyed by touch id, so that several fingers can draw
    /// at once.
    /// </summary>
    private Dictionary<int, List<Vector2>> activeStrokes = new Dictionary<int, List<Vector2>>();

  public event OnStartedDrawing onStartedDrawing = delegate { };
  public event OnPointsUpdated onPointsUpdated = delegate { };
  public event OnStoppedDrawing onStoppedDrawing = delegate { };
  public event OnGestureFound onGestureFound = delegate { };

  public Collider collider
  {
    get
    {
      if (_collider == null)
      {
        _collider = GetComponent<Collider>();
      }
      return _collider;
    }
    set { _collider = value; }
  }
    
  void Awake()
  {
    if (cam == null)
    {
      cam = Camera.main;
    }

    if (gestures.Length == 0)
    {
      Debug.LogError("No gestures to be recognized");
    }
    
    // Create the TouchHandler
    TouchHandler.Create();
  }

  void OnEnable()
  {
    TouchHandler.RegisterHandler(HandleInput, 0);
  }
    
  void OnDisable()
  {
    TouchHandler.UnregisterHandler(HandleInput);
  }
    
  bool HandleInput(TouchData touch)
  {
    // Cast a ray from the touch position
    Ray r = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
    RaycastHit hit;
    // The ray reaches 100 units. On a miss, hit.collider stays null, which only matches when no
    // collider is set.
    Physics.Raycast(r, out hit, 100);
        
    // Check if the touch hit our collider
    if (collider == null || hit.collider == this.collider)
    {
      // Cancels pending recognition, so a stroke started within maxTimeBetweenStrokes extends the
      // same gesture.
      StopCoroutine("RecognizeGestureCoroutine");
            
      if (strokeCount == 0)
      {
        // start drawing
        onStartedDrawing();
        gesturePoints = new List<GesturePoint>();
      }
            
      // Register the event handler
      activeStrokes[touch.id] = new List<Vector2>(); // start the stroke
      TouchHandler.SubscribeHandler(TouchEvent, touch);
      // Feeds the first touch in directly, so its starting point is recorded.
      TouchEvent(touch);
      return true;
    }
    return false;
  }
    
  void TouchEvent(TouchData touch)
  {
    // Check to make sure this is a touch we are tracking
    if (!activeStrokes.ContainsKey(touch.id))
      return;

    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved )
    {
      activeStrokes[touch.id].Add(touch.position);
      UpdatePoints();
    }
    else if ( touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended )
    {
      // Strokes are numbered from 1. For example, the second finished stroke gets number 2.
      strokeCount++;
      gesturePoints.AddRange(GestureUtils.ToGesturePoints(activeStrokes[touch.id], strokeCount));
      activeStrokes.Remove(touch.id);
      TouchHandler.UnsubscribeHandler(TouchEvent, touch.id);
      // This restarts the wait after every finished stroke.
      StartCoroutine("RecognizeGestureCoroutine");
    }
  }
    
  void UpdatePoints()
  {
    // merge the incomplete stroke with the gesturePoints
    List<GesturePoint> virtualGesturePoints = new List<GesturePoint>(gesturePoints);
    // Open strokes get the numbers after the finished ones. With 2 finished strokes and one open,
    // the open one is numbered 3. These numbers are for the preview only.
    int virtualStroke = strokeCount;
    foreach(List<Vector2> stroke in activeStrokes.Values)
    {
      virtualStroke++;
      virtualGesturePoints.AddRange(GestureUtils.ToGesturePoints(stroke, virtualStroke));
    }
        
    // notify the list of gesturePoints have been updated
    onPointsUpdated(virtualGesturePoints.ToArray());
  }

  // Waits for maxTimeBetweenStrokes and if complete, recognizes gesture
  IEnumerator RecognizeGestureCoroutine()
  {
    yield return new WaitForSeconds(maxTimeBetweenStrokes);
        
    onStoppedDrawing();
        
    // The stroke numbers are dropped here, and the flat point list is matched against every
    // template.
    ScoredGesture sg = GestureUtils.Recognize(GestureUtils.GetPoints(gesturePoints), gestures, gestureSize);
    // Lower distance means a closer match. With the default 0.3 threshold, 0.25 is reported and
    // 0.35 is dropped.
    if (sg.gesture != null && sg.distance < recognitionThreshold)
    {
      onGestureFound(sg);
    }
    // Runs even when nothing matched, so the next touch always starts a fresh gesture.
    strokeCount = 0;
  }
}
