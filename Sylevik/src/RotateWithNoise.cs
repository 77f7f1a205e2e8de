using UnityEngine;
using Sylevik.Math;

/// <summary>
/// A Rotate whose speed is multiplied by a Perlin noise value that advances once per frame.
/// </summary>
public class RotateWithNoise : Rotate 
{
    public PerlinNoiseFloat noise;

    protected override float GetRate () 
    {
        return rate * noise.val;
    }

    protected override void Update () 
    {
        // Advancing the noise before base.Update means GetRate reads this frame's value.
        noise.Update();
        base.Update();
    }
}
