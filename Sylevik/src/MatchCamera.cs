/*
 * Moves this camera's field of view to the target's, either at once or by easing each frame. Sleep
 * is allowed only once the value matches the one UpdateLastValues last stored.
 */
using UnityEngine;

public class MatchCamera : MatchObjectBase
{
   public Camera target;

   [HideInInspector]
   public new Camera camera;

   private float lastFOV;

   protected override void Awake()
   {
      camera = this.GetComponent<Camera>();
      base.Awake();
   }

   public override bool HasTarget()
   {
      return target != null;
   }

   protected override void Match()
   {
      camera.fieldOfView = target.fieldOfView;
   }

   protected override void Approach()
   {
      // Each frame this closes a share of the gap equal to accel times deltaTime, capped at 1.
      // Example: accel 5 and 0.02 s close 10%.
      camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, target.fieldOfView, accel * Time.deltaTime);
   }

   protected override bool ShouldSleep()
   {
      if (lastFOV != camera.fieldOfView) return false;
      return true;
   }

   protected override void UpdateLastValues()
   {
      lastFOV = camera.fieldOfView;
   }

}
