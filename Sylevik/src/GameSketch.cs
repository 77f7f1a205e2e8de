/*
 * Holds the data for a game sketch's node graph: the start node, display settings, and the window
 * size used as each new node's default rectangle. It also gives a 0-to-1 blend factor for moving
 * into edit view as the view scale crosses editViewScale.
 */
using UnityEngine;

public class GameSketch:NodeEditorDataSource<GameSketchNode>
{
    public GameSketchNode			startNode;
    public bool						alwaysShowInteractions = false;
    public bool						lightMode = false;

    public float					editViewScale = 3.5f;
    public float					editViewScaleFade = 0.5f;
	public float					winWidth = 100;
	public float					winAspect = 1.777f;

	/// <summary>
	/// Height follows from width and aspect: 100 / 1.777 ≈ 56.3.
	/// </summary>
	public Vector2					WinSize { get { return new Vector2(winWidth, (winWidth/winAspect)); } }

	public override Rect DefaultNodePosition { get { return new Rect(0, 0, WinSize.x, WinSize.y); } }

	/// <summary>
	/// Maps viewScale linearly onto 0..1 across editViewScale ± editViewScaleFade. With the
	/// defaults, 3.0 gives 0, 3.25 gives 0.25, and 4.0 or above gives 1.
	/// </summary>
	public float EditViewScaleFadeValue
	{
		get
		{
			float s = editViewScale - editViewScaleFade,
				  e = editViewScale + editViewScaleFade,
				  t = (Mathf.Clamp(viewScale, s, e) - s) / (e - s);

			return t;
		}
	}

	public bool EditViewMode { get { return viewScale > editViewScale; } }

	public GameSketchNode CreateNode(string name, Vector2 pos, GameSketchScene scene = null)
	{
		GameSketchNode node = CreateNode(pos);
		node.name = name;
		node.scene = scene;
		return node;
	}
}
