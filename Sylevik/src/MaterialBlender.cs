/*
 * When the blend value changes, picks the material at the base's index. If the materials and
 * values arrays differ in length, the previous material, first null, is kept.
 */
using UnityEngine;
using Sylevik.Math;

public class MaterialBlender : PairBlender
{
   public Material[] materials;

   private Material _material;
   public Material material
   {
      get { return _material; }
   }

   void Start()
   {
      if (materials.Length != values.Length) Debug.LogWarning("materials array does not match values array length", this);
   }

   protected override void ValueChanged()
   {
      base.ValueChanged();
      UpdateMaterial();
   }

   void UpdateMaterial()
   {
      if (materials != null && materials.Length == values.Length) _material = materials[index];
   }
}
