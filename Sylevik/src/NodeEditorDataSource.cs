/*
 * Holds a node editor graph's nodes and view settings. It creates each node as a ScriptableObject
 * instance of the Node type parameter, placed at a given point or at the default rectangle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NodeEditorDataSource<Node> : ScriptableObject where Node : NodeEditorNode {

    public Texture2D nodeAreaTexture;
    
    public Vector2 viewOffset = Vector2.zero;
    public float viewScale = 1;
    public float minViewScale = 0.5f;
    public float maxViewScale = 2;
    public float miniMapScale = 0.25f;
    public bool drawOriginMarker = true;
    public bool allowMultipleSelection = true;
    
    public List<Node> nodes = new List<Node>();
    public virtual List<Node> Nodes {
        get { return nodes; }
    }

    public virtual Rect DefaultNodePosition {
        get { return new Rect(0, 0, 80, 60); }
    }
    
    public virtual Node CreateNode(){
      return CreateNode(DefaultNodePosition);
    }
    
    /// <summary>
    /// Only x and y come from pos. The width and height stay at the default size, 80 by 60 unless
    /// DefaultNodePosition is overridden.
    /// </summary>
    public virtual Node CreateNode(Vector2 pos){
      Rect newPos = DefaultNodePosition;
      newPos.x = pos.x;
      newPos.y = pos.y;
      return CreateNode(newPos);
    }
    
    /// <summary>
    /// Both other CreateNode overloads end here, so overriding this one changes creation for all
    /// three. The node is added to the nodes field directly.
    /// </summary>
    public virtual Node CreateNode(Rect position){
      Node instance = ScriptableObject.CreateInstance<Node>();
      instance.position = position;
      nodes.Add(instance);
      return instance;
    }
    
    /// <summary>
    /// A null node or one not in the list is ignored, and the removed node object itself is left
    /// alive.
    /// </summary>
    public virtual void RemoveNode(Node node){
        if (node != null && nodes.Contains(node)){
            nodes.Remove(node);
        }
    }
}
