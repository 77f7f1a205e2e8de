using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns drawn points into gesture vectors and finds the nearest gesture template (a Protractor
/// style recognizer): the points are resampled to a fixed count, centred, turned to a common angle
/// when the gesture is rotation invariant, and scaled to unit length. The distance between two
/// vectors is the angle between them, so smaller is closer.
/// </summary>
public static class GestureUtils
{
  const int defaultPointCount = 64;

  public static List<GesturePoint> ToGesturePoints(List<Vector2> stroke, int strokeNumber)
  {
    List<GesturePoint> points = new List<GesturePoint>(stroke.Count);
    foreach (Vector2 p in stroke)
    {
      points.Add(new GesturePoint(p, strokeNumber));
    }
    return points;
  }

  /// <summary>
  /// The positions of the points, strokes one after another in the order they were drawn.
  /// </summary>
  public static Vector2[] GetPoints(IList<GesturePoint> gesturePoints)
  {
    Vector2[] points = new Vector2[gesturePoints.Count];
    for (int i = 0; i < points.Length; i++)
    {
      points[i] = gesturePoints[i].point;
    }
    return points;
  }

  public static float[] Vectorize(Vector2[] points, bool invariant)
  {
    return Vectorize(points, invariant, defaultPointCount);
  }

  public static float[] Vectorize(Vector2[] points, bool invariant, int count)
  {
    Vector2[] resampled = Resample(points, count);
    Vector2 center = Centroid(resampled);
    // An invariant gesture is turned so the line from its centre to its first point lies along x.
    float angle = invariant ? -Mathf.Atan2(resampled[0].y - center.y, resampled[0].x - center.x) : 0;
    float cos = Mathf.Cos(angle), sin = Mathf.Sin(angle);

    float[] vector = new float[count * 2];
    float sum = 0;
    for (int i = 0; i < count; i++)
    {
      Vector2 p = resampled[i] - center;
      vector[i * 2] = p.x * cos - p.y * sin;
      vector[i * 2 + 1] = p.x * sin + p.y * cos;
      sum += vector[i * 2] * vector[i * 2] + vector[i * 2 + 1] * vector[i * 2 + 1];
    }
    float magnitude = Mathf.Sqrt(sum);
    if (magnitude > 0)
    {
      for (int i = 0; i < vector.Length; i++)
      {
        vector[i] /= magnitude;
      }
    }
    return vector;
  }

  /// <summary>
  /// The gesture nearest to the points (tried backwards too when it is reversable), with its
  /// distance and the centre of the points; no gesture when there is nothing to compare.
  /// </summary>
  public static ScoredGesture Recognize(Vector2[] points, Gesture[] gestures, int size)
  {
    ScoredGesture best = new ScoredGesture(null, float.PositiveInfinity, Centroid(points));
    if (points.Length < 2 || size < 2)
    {
      return best;
    }

    foreach (Gesture gesture in gestures)
    {
      if (gesture == null || gesture.path == null || gesture.path.Length < 2)
      {
        continue;
      }
      float[] candidate = Vectorize(points, gesture.invariant, size);
      List<float[]> templates = new List<float[]>();
      // The stored vectors serve when they have the same point count; else they are made again from the path.
      if (gesture.vectorized.Length == candidate.Length)
      {
        templates.Add(gesture.vectorized);
        if (gesture.reversable) templates.Add(gesture.reversedVector);
      }
      else
      {
        templates.Add(Vectorize(gesture.path, gesture.invariant, size));
        if (gesture.reversable)
        {
          Vector2[] reversed = (Vector2[])gesture.path.Clone();
          System.Array.Reverse(reversed);
          templates.Add(Vectorize(reversed, gesture.invariant, size));
        }
      }

      foreach (float[] template in templates)
      {
        float distance = Distance(candidate, template, gesture.invariant);
        if (distance < best.distance)
        {
          best.gesture = gesture;
          best.distance = distance;
        }
      }
    }
    return best;
  }

  /// <summary>
  /// The angle between two unit vectors; for invariant gestures, after the turn that best lines them up.
  /// </summary>
  static float Distance(float[] v1, float[] v2, bool invariant)
  {
    float a = 0, b = 0;
    for (int i = 0; i < v1.Length; i += 2)
    {
      a += v1[i] * v2[i] + v1[i + 1] * v2[i + 1];
      b += v1[i] * v2[i + 1] - v1[i + 1] * v2[i];
    }
    float similarity = a;
    if (invariant)
    {
      float angle = Mathf.Atan2(b, a);
      similarity = a * Mathf.Cos(angle) + b * Mathf.Sin(angle);
    }
    return Mathf.Acos(Mathf.Clamp(similarity, -1, 1));
  }

  static Vector2[] Resample(Vector2[] points, int count)
  {
    float length = 0;
    for (int i = 1; i < points.Length; i++)
    {
      length += Vector2.Distance(points[i - 1], points[i]);
    }
    float step = length / (count - 1);

    Vector2[] resampled = new Vector2[count];
    resampled[0] = points[0];
    int n = 1;
    float walked = 0;
    Vector2 previous = points[0];
    for (int i = 1; i < points.Length && n < count; i++)
    {
      float d = Vector2.Distance(previous, points[i]);
      while (step > 0 && walked + d >= step && n < count)
      {
        // A point on this segment where the walked length reaches the next step.
        previous = Vector2.Lerp(previous, points[i], (step - walked) / d);
        resampled[n++] = previous;
        d = Vector2.Distance(previous, points[i]);
        walked = 0;
      }
      walked += d;
      previous = points[i];
    }
    // Rounding can leave the last points unset: they are the end of the path.
    while (n < count)
    {
      resampled[n++] = points[points.Length - 1];
    }
    return resampled;
  }

  static Vector2 Centroid(Vector2[] points)
  {
    Vector2 sum = Vector2.zero;
    foreach (Vector2 p in points)
    {
      sum += p;
    }
    return points.Length > 0 ? sum / points.Length : sum;
  }
}
