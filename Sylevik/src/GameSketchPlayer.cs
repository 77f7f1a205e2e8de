/*
 * Runs a game sketch in play mode. It activates the start node's scene, watches touches, and moves
 * to another node when a tap lands in one of the current node's regions or a named interaction is
 * raised. Node changes travel through static events, so the static TriggerNode and
 * TriggerInteraction calls reach every enabled player. Each switch deactivates the old node with
 * the objects it created, and the tracked touches are dropped at the end of that frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sylevik.Core;
using Sylevik.UserInput;

[AddComponentMenu("Game Sketch/Game Sketch Player")]
public class GameSketchPlayer:MonoBehaviour
{
    public GameSketch				gameSketch;

    /// <summary>
    /// The objects returned by the current node's Activate, handed back to its Deactivate.
    /// </summary>
    public GameObject[] activeObjects;

	private GameSketchNode _node;
	public GameSketchNode node
	{
		get { return _node; }
		// Assigning goes through SetNode, so in play mode it switches scenes.
		set { SetNode(value); }
	}

	public List<GameSketchNode> nodes { get { return gameSketch.nodes; } }

	public delegate void OnNodeActivated (GameSketchNode node);
	public static event OnNodeActivated onNodeActivated = (node) => {};

	public delegate void OnNodeDeactivated (GameSketchNode node);
	public static event OnNodeDeactivated onNodeDeactivated = (node) => {};

	delegate void OnNodeTriggered (GameSketchNode node);
	/// <summary>
	/// Private event; SetNode subscribes in OnEnable, so TriggerNode reaches only enabled players.
	/// </summary>
	static event OnNodeTriggered onNodeTriggered = (node) => {};

	delegate void OnNamedInteraction (string name);
	static event OnNamedInteraction onNamedInteraction = (string a) => {};

	public static void TriggerNode(GameSketchNode node)
	{
		onNodeTriggered(node);
	}

    private List<TouchData> _touches = new List<TouchData>();

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

	void Start()
	{
		// Story scenes create their own camera tagged MainCamera, so the existing main camera and
		// its listener are removed first.
		if(Camera.main != null)
		{
			Debug.Log("Deleting main camera: " + Camera.main.name + ", story cameras are managed and nodes will have their own");
			Destroy(Camera.main.GetComponent<AudioListener>());
			Destroy(Camera.main);
		}

		if(gameSketch == null)
		{
			UnityEngine.Debug.LogError("No GameSketch was assigned", this);
			return;
		}

		TouchHandler.Create();

		// Set directly rather than through SetNode, so no previous node is deactivated here.
		_node = gameSketch.startNode;

		if(node == null)
		{
			if(nodes.Count > 0)
			{
				UnityEngine.Debug.LogWarning("No starting node was set, using the first node");
				_node = nodes[0];
				
				ActivateNode(0);
			}
			else
			{
				UnityEngine.Debug.LogError("No nodes exist in GameSketch, create nodes to begin");
			}
		}
		else
		{
			ActivateNode(node);
		}
	}

	void OnEnable()
	{
		TouchHandler.onTouchBegan += OnTouchBegan;

		onNodeTriggered += SetNode;
		onNamedInteraction += TriggerNamedInteraction;
	}

	void OnDisable()
	{
		TouchHandler.onTouchBegan -= OnTouchBegan;

		onNodeTriggered -= SetNode;
		onNamedInteraction -= TriggerNamedInteraction;
	}

	/// <summary>
	/// Only the first named interaction with a matching name fires. Story scenes raise
	/// "SceneFinished" on every finish, so a node without it isn't warned about.
	/// </summary>
	public void TriggerNamedInteraction(string name)
	{
		if(node != null)
		{
			foreach(var interaction in node.interactions)
			{
				if(interaction.type == GameSketchNamespace.Interaction.Type.Named && interaction.name.Equals(name))
				{
					TriggerInteraction(interaction);
					return;
				}
			}

			if(name != "SceneFinished")
				UnityEngine.Debug.LogWarning("Could not find named interaction on node '" + node + "': " + name);
		}
	}

	public static void TriggerInteraction(GameSketchNamespace.Interaction i)
	{
		if(i.targetNode != null)
		{
			TriggerNode(i.targetNode);
		}
		else
		{
			UnityEngine.Debug.LogWarning("triggered interaction has no target node");
		}
	}

	public static void TriggerInteraction(string name)
	{
		UnityEngine.Debug.Log("TriggerInteraction: " + name);
		onNamedInteraction(name);
	}

	/// <summary>
	/// Outside play mode only the field changes. A null node skips both deactivation and activation
	/// but still replaces _node.
	/// </summary>
	public void SetNode(GameSketchNode node)
	{
		if(Application.isPlaying)
		{
			if(node != null)
			{
				if(_node != null)
					DeactivateNode(_node);

				ActivateNode(node);
			}

            // Drops tracked touches after the frame ends, so a touch begun on the old node can't
            // fire an interaction on the new one.
            StartCoroutine(ClearTouchesCoroutine());
		}

		_node = node;
	} 

	private void ActivateNode(int index)
	{
		if(index < nodes.Count)
		{
			ActivateNode(nodes[index]);
		}
	}

	private void ActivateNode(GameSketchNode node)
	{
		activeObjects = node.Activate();

		onNodeActivated(node);
	}

	private void DeactivateNode(GameSketchNode node)
	{
		node.Deactivate(activeObjects);

		onNodeDeactivated(node);
	}

    IEnumerator ClearTouchesCoroutine()
    {
        yield return new WaitForEndOfFrame();
        ClearTouches();
    }

    void ClearTouches()
    {
        foreach (var t in _touches)
        {
            TouchHandler.UnsubscribeHandler(OnTouchEvent, t);
        }

        _touches.Clear();
    }

    void OnTouchBegan(TouchData t)
    {
        TouchHandler.SubscribeHandler(OnTouchEvent, t);
        _touches.Add(t);
    }

    /// <summary>
    /// Only ended or canceled touches are tested, so a tap counts when the finger lifts.
    /// </summary>
    void OnTouchEvent(TouchData t)
    {
        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            CheckInteractions(t);

            foreach (var l in _touches)
            {
                if (l.id == t.id)
                {
                    _touches.Remove(l);
                    // Leaving the loop right after Remove keeps the enumerator from failing on the
                    // changed list.
                    break;
                }
            }
        }
    }

	void CheckInteractions(TouchData t)
	{
		if (node != null)
		{
			// Walks from the last interaction down, so where regions overlap the later one wins;
			// only one fires per touch.
			for(int i=node.interactions.Count-1; i>=0; --i)
			{
				var interaction = node.interactions[i];
				if (interaction.IsTap && interaction.IsPointSuccess(t.position))
				{
					Debug.Log("Touch: " + node.name);
					GameSketchPlayer.TriggerInteraction(interaction);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Draws the current node's tap regions as red outlines on a plane 0.1 beyond the main camera's
	/// near clip plane.
	/// </summary>
	void OnDrawGizmos()
    {
        if (!Application.isPlaying || node == null || Camera.main == null) return;

        Gizmos.matrix = GetViewFrustrumMatrix(Camera.main, Camera.main.nearClipPlane + 0.1f, false);

        float ar = (float)Screen.width / (float)Screen.height;

        Gizmos.color = Color.red;

        foreach (var i in node.interactions)
        {
			if (i.type == GameSketchNamespace.Interaction.Type.TapPoint)
            {
                Gizmos.DrawWireSphere(TransformPoint(i.tapPoint), i.tapPointRadius * ar);
            }
            else if (i.type == GameSketchNamespace.Interaction.Type.TapRect)
            {
                Gizmos.DrawWireCube(TransformPoint(i.tapRect.center), new Vector2(i.tapRect.width * ar, i.tapRect.height));
            }
            else if (i.type == GameSketchNamespace.Interaction.Type.TapArea)
            {
				if(i.tapPoly.Count != 0) {
	                int pe = i.tapPoly.Count - 1;
	                for (int p = 0; p < i.tapPoly.Count; p++)
	                {
	                    Gizmos.DrawLine(TransformPoint(i.tapPoly[pe]), TransformPoint(i.tapPoly[p]));
	                    pe = p;
	                }
	            }
            }
        }
    }

    /// <summary>
    /// Moves the 0..1 origin to the center and, when stretch is true, widens x by the aspect ratio
    /// so shapes match the screen's proportions.
    /// </summary>
    Vector2 TransformPoint(Vector2 p, bool stretch = true)
    {
        Vector2 r = p - Vector2.one * 0.5f;
        if(stretch) r.x *= (float)Screen.width / (float)Screen.height;
        return r;
    }

    Matrix4x4 GetViewFrustrumMatrix (Camera c, float dist = 0, bool stretch = true)
    {
        if (dist == 0f) dist = c.nearClipPlane;

        float ar = (float)Screen.width / (float)Screen.height;
        // The visible height at dist: with a 60° field of view and dist 0.4, 2 × 0.4 × tan 30° ≈
        // 0.46.
        float height = 2f * dist * Mathf.Tan(c.fieldOfView * 0.5f * Mathf.Deg2Rad);

        Matrix4x4 m = new Matrix4x4();
        Vector3 s = new Vector3(
            height,
            height,
            0
        );
        // Without stretch the plane is square, and TransformPoint widens x instead.
        if (stretch) s.x = ar * height;
        m.SetTRS(Vector3.forward * dist, Quaternion.identity, s);

        return c.transform.localToWorldMatrix * m;
    }
}
