/*
 * Plays a list of textures as a slideshow on a full-view quad in front of Camera.main. Each image
 * is shown for its matching entry in times. StartSequence shows the first frame and starts the
 * clock. Update then advances one frame each time nextFrameTime passes, and either loops or stops
 * after the last frame. UpdateStoryboard creates the mesh and renderer the first time it runs and
 * swaps the texture after that. The events are static, so every instance raises the same events
 * and passes itself so subscribers can tell them apart.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoryboardSequence:MonoBehaviour
{
  public string shader="Unlit/Texture";
  public List<Texture2D> images = new List<Texture2D>();
  /// <summary>
  /// Display time in seconds for each image, by index. StartSequence refuses to run unless its
  /// count equals that of images.
  /// </summary>
  public List<float> times = new List<float>();
  public bool loop;

  private Material storyBoardMat;
  private Mesh storyBoardMesh;
  private int curIndex;
  private float nextFrameTime;
  private bool running;

  public int CurIndex
  {
    get { return curIndex;}
  }

  public float NextFrameTime
  {
    get {return nextFrameTime;}
  }

  public Texture2D CurTexture
  {
    get {return (curIndex < images.Count)?images[curIndex]:null;}
  }

  public float CurFrameDuration
  {
    get {return (curIndex < times.Count)?times[curIndex]:0;}
  }

  public delegate void OnStart(StoryboardSequence seq);
  public delegate void OnLoop(StoryboardSequence seq);
  public delegate void OnFinish(StoryboardSequence seq);
  public delegate void OnFrameChange(StoryboardSequence seq);

  public static event OnStart onStart = delegate(StoryboardSequence seq){};
  public static event OnLoop onLoop = delegate(StoryboardSequence seq){};
  public static event OnFinish onFinish = delegate(StoryboardSequence seq){};
  public static event OnFrameChange onFrameChange = delegate(StoryboardSequence seq){};

  void Awake()
  {
    // The shader is looked up once, so changing the shader name after Awake has no effect.
    storyBoardMat = new Material(Shader.Find(shader));
  }

  void OnDestroy()
  {
    // The material and the quad's mesh are made here, so they go with the sequence.
    Destroy(storyBoardMat);
    Destroy(storyBoardMesh);
  }

  void Start ()
  {
    StartSequence();
  }

  public void StartSequence()
  {
    if(images.Count>0)
    {
      // Mismatched counts stop the start here. UpdateTimes can make the counts equal.
      if(times.Count != images.Count)
      {
        Debug.LogError("timing list does not match images list length",this);
        return;
      }
      curIndex = 0;
      nextFrameTime = Time.time + CurFrameDuration;
      UpdateStoryboard(CurTexture);
      running = true;
      onStart(this);
    }
  }

  public void StopSequence()
  {
    if(running)
    {
      running = false;
      onFinish(this);
    }
  }
	
  void Update ()
  {
    if(running && Time.time>nextFrameTime)
    {
      // CheckLoop runs before Next, so the last frame stays on screen for its full time before the
      // sequence loops or stops.
      CheckLoop();
      if(running)
      {
        Next();
      }
    }
  }

  public void UpdateTimes()
  {
    // Pads missing times with 0 and trims extra times. With 3 images and 5 times, the last 2 times
    // are removed.
    while(times.Count<images.Count)
    {
      times.Add(0);
    }
    while(times.Count>images.Count)
    {
      times.RemoveAt(times.Count-1);
    }
  }
	
  void CheckLoop()
  {
    if(curIndex==images.Count-1)
    {
      if(loop)
      {
        onLoop(this);
      }
      else
      {
        StopSequence();
      }
    }
  }

  public void Next(bool update=true)
  {
    // The modulo wraps the index. With 3 images, index 2 goes to 0.
    curIndex = (curIndex+1)%(images.Count);
    nextFrameTime = Time.time + CurFrameDuration;
    if(update)
    {
      UpdateStoryboard(CurTexture);
    }
  }
	
  public void Prev(bool update=true)
  {
    if(curIndex==0)
    {
      // Going back from the first frame wraps to the last one. With 3 images, index 0 becomes 2.
      curIndex+=images.Count-1;
    }
    else
    {
      curIndex-=1;
    }
    nextFrameTime = Time.time+CurFrameDuration;
    if(update)
    {
      UpdateStoryboard(CurTexture);
    }
  }

  public void GoToFrame(int index, bool update = true)
  {
    curIndex = index;
    if(update)
    {
      UpdateStoryboard(CurTexture);
    }
  }

  public void UpdateStoryboard(Texture texture,bool force = false)
  {
    onFrameChange(this);
    MeshFilter meshFilter = GetComponent<MeshFilter>();
    // The mesh is built only when this method adds the MeshFilter. A filter that already exists
    // keeps its mesh unless force is true.
    if(meshFilter == null)
    {
      meshFilter = gameObject.AddComponent<MeshFilter>();
      meshFilter.mesh = storyBoardMesh = new Mesh();
      meshFilter.mesh.name = "StoryboardMesh";
      UpdateMesh(meshFilter.mesh);
    }
    else if(force)
    {
      UpdateMesh(meshFilter.mesh);
    }
    MeshRenderer renderer = GetComponent<MeshRenderer>();
    // The sequence's material is only used on a renderer this method adds. A renderer that already
    // exists keeps its own material.
    if(renderer==null)
    {
      renderer = gameObject.AddComponent<MeshRenderer>();
      renderer.material = storyBoardMat;
    }
    if(renderer.material.mainTexture!=texture)
    {
      renderer.material.mainTexture = texture;
    }
  }

  public void UpdateMesh(Mesh m)
  {
    if(Camera.main == null)
    {
      return;
    }

    // The quad sits at twice the near clip distance, so the near plane does not cut it off.
    float dist = Camera.main.nearClipPlane*2;
    Matrix4x4 mat = GetViewFrustrumMatrix(Camera.main,dist);
    float halfSize = 0.5f;
    // Corners of a unit square, listed counterclockwise from bottom-left. They are scaled and
    // placed by the frustum matrix and match the uvs below in order.
    Vector3[] verts = new Vector3[4]
    {
      mat.MultiplyPoint(new Vector3(-halfSize,-halfSize,0)),
      mat.MultiplyPoint(new Vector3(-halfSize,halfSize,0)),
      mat.MultiplyPoint(new Vector3(halfSize,halfSize,0)),
      mat.MultiplyPoint(new Vector3(halfSize,-halfSize,0))
    };
    m.vertices = verts;

    Vector2[] uvs = new Vector2[4]
    {
      new Vector2(0,0),
      new Vector2(0,1),
      new Vector2(1,1),
      new Vector2(1,0),
    };
    m.uv = uvs;

    // Two triangles, 0-1-2 and 0-2-3, cover the quad.
    int[] tris = new int[6]{0,1,2,0,2,3};

    m.triangles = tris;

    m.RecalculateNormals();
  }

  Matrix4x4 GetViewFrustrumMatrix(Camera c,float dist=0,bool stretch=true)
  {
    // A distance of 0 means the near clip plane.
    if(dist==0) dist = c.nearClipPlane;
    float aspectRatio = (float)Screen.width/(float)Screen.height;

    //find height of viewing frustrum at given distance
    float height = 2*dist*Mathf.Tan((c.fieldOfView*0.5f)*Mathf.Deg2Rad);
    Matrix4x4 mat = new Matrix4x4();

    Vector3 scale = new Vector3(height,height,0);
    if(stretch)
    {
      // Stretching makes the width follow the screen aspect. At 16:9, a height of 0.69 gives a
      // width of about 1.23. Otherwise the quad is square.
      scale.x = aspectRatio*height;
    }
    //set position of square to be dist away from camera
    mat.SetTRS(Vector3.forward*dist,Quaternion.identity,scale);

    //return matrix converting this to world space
    return c.transform.localToWorldMatrix*mat;
  }
}
