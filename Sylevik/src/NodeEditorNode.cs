/*
 * Holds a node's selection state, placement flags and tint. Selecting or deselecting sets the flag
 * and raises a static event shared by all nodes.
 */
using UnityEngine;

public class NodeEditorNode : ScriptableObject
{
    public delegate void OnNodeSelect(NodeEditorNode node);
    public static event OnNodeSelect onNodeSelect = delegate { };

    public delegate void OnNodeDeselect(NodeEditorNode node);
    public static event OnNodeDeselect onNodeDeselect = delegate { };

    public Color color = Color.white;
    public Color unselectedColor = new Color(0.7f,0.7f,0.7f,1);

    public bool draggable = true;
    public bool selectable = true;
    public bool visible = true;
    
    public Rect position;
    public bool selected;
    
    /// <summary>
    /// An unselected node's color is multiplied component by component, so white becomes 0.7 grey
    /// with alpha kept at 1.
    /// </summary>
    public Color Color {
      get {
        Color c = color;
        if(!selected){
          c *= unselectedColor;
        }
        return c;
      }
    }

    /// <summary>
    /// The event fires even if the node was already selected.
    /// </summary>
    public void Select(){
      selected = true;
      onNodeSelect (this);
    }
    
    public void Deselect(){
      selected = false;
      onNodeDeselect (this);
    }
}
