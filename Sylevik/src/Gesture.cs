/*
 * Stores a gesture template as a ScriptableObject. Setting cloud, a list of points tagged by
 * stroke, derives strokeCount and flattens the points into path. Setting path then precomputes the
 * forward and reversed vectors that matching reads. OnEnable fills in a null cloud or path so the
 * derived fields exist after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GesturePoint
{
  public Vector2 point;
  /// <summary>
  /// The index of the stroke this point belongs to, which lets multi-stroke input be split apart
  /// again.
  /// </summary>
  public int stroke;

  public GesturePoint(Vector2 point, int stroke)
  {
    this.point = point;
    this.stroke = stroke;
  }
}

[System.Serializable]
public class Gesture : ScriptableObject
{
  public string type = "default";
  public bool invariant = false;
  public bool reversable = false;
  [SerializeField]
  private float[] _vectorized = null;
  [SerializeField]
  private float[] _reversedVector = null;
  [SerializeField]
  private Vector2[] _path = null;
  [SerializeField]
  private List<GesturePoint> _cloud = null;
  public int strokeCount = 1;
  public int pathLength = 16;

  public float[] vectorized
  {
    get
    {
      return _vectorized;
    }
  }

  public float[] reversedVector
  {
    get
    {
      return _reversedVector;
    }
  }

  public Vector2[] path
  {
    get
    {
      return _path;
    }

    set
    {
      _path = value;
      if (_path.Length > 1)
      {
        Vector2[] points = value;
        // invariant is read when path is set, so changing it later does not change the stored
        // vectors until path is assigned again.
        _vectorized = GestureUtils.Vectorize(points, invariant);

        // Reversing a copy leaves the caller's array, which _path now holds, in its original
        // order.
        List<Vector2> reversedPoints = new List<Vector2>(points);
        reversedPoints.Reverse();
        _reversedVector = GestureUtils.Vectorize(reversedPoints.ToArray(), invariant);
      }
      else
      {
        _vectorized = new float[0];
      }
    }
  }

  public List<GesturePoint> cloud
  {
    get
    {
      return _cloud;
    }

    set
    {
      _cloud = value;
      // Assumes the last point carries the highest stroke number; an empty list keeps the count.
      if (_cloud.Count > 0) strokeCount = _cloud[_cloud.Count - 1].stroke + 1;
      path = GestureUtils.GetPoints(_cloud.ToArray());
    }
  }

  public void OnEnable()
  {
    hideFlags = HideFlags.None;
    if (cloud == null)
    {
      // Assigning through the property also runs the path setter, so path is filled here as well.
      cloud = new List<GesturePoint>();
    }

    if (path == null)
    {
      path = new Vector2[0];
    }
  }
}
