/*
 * The result of matching input against templates: the best gesture, its distance (lower is closer)
 * and a center point.
 */
using UnityEngine;

public struct ScoredGesture
{
  public Vector2 center;
  public Gesture gesture;
  public float distance;

  public ScoredGesture(Gesture g, float d, Vector2 c)
  {
    gesture = g;
    distance = d;
    center = c;
  }
}
