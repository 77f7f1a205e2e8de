using UnityEngine;

namespace Sylevik.Core.Actions {
	/// <summary>
	/// Provides new instances of prefabs from within a scene.
	/// </summary>
	public class InstantiatePrefab : MonoBehaviour {

		/// <summary>
		/// The prefabResource source of the prefab; if prefab is not specified.
		/// </summary>
		public ResourceProxy prefabResource;
		/// <summary>
		/// The prefab.
		/// </summary>
		public GameObject prefab;
		/// <summary>
		/// The parent to attach the newly-instantiated object to.
		/// </summary>
		public Transform parent;
		/// <summary>
		/// Whether to set the position of the new object. If transformTarget is not null, its position is used.
		/// </summary>
		public bool setPosition;
		/// <summary>
		/// Whether to set the rotation of the new object. If transformTarget is not null, its rotation is used.
		/// </summary>
		public bool setRotation;
		/// <summary>
		/// Whether to set the scale of the new object. If transformTarget is not null and is not the parent, its scale is used.
		/// </summary>
		public bool setScale;
		/// <summary>
		/// The target for translation, rotation, and scale of the new object.
		/// </summary>
		public Transform transformTarget;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale = Vector3.one;
		public LinkObjects[] sourceLinks;
		public LinkObjects[] destLinks;

		/// <summary>
		/// A directly assigned prefab wins over prefabResource; with neither, Run returns null and
		/// creates nothing.
		/// </summary>
		private GameObject GetPrefab() {
			if (this.prefab != null)
				return this.prefab;
			else if (this.prefabResource != null)
				return this.prefabResource.Load<GameObject>();
			else
				return null;
		}

		private Vector3 GetPosition(GameObject prefab) {
			if (this.setPosition) {
				if (this.transformTarget != null)
					return this.transformTarget.position;
				else
					return this.position;
			} else {
				return prefab.transform.position;
			}
		}

		private Quaternion GetRotation(GameObject prefab) {
			if (this.setRotation) {
				if (this.transformTarget != null)
					return this.transformTarget.rotation;
				else
					return Quaternion.Euler(this.rotation);
			} else {
				return prefab.transform.rotation;
			}
		}

		private Vector3 GetScale(GameObject prefab) {
			if (this.setScale) {
				// When transformTarget is also the parent, the explicit scale field is used
				// instead, so the child does not take on the parent's scale a second time.
				if (this.transformTarget != null && this.transformTarget != this.parent)
					return this.transformTarget.localScale;
				else
					return this.scale;
			} else {
				return prefab.transform.localScale;
			}
		}

		public void RunVoid() {
			Run();
		}

		[ContextMenu("Run")]
		public GameObject Run() {
			var prefab = this.GetPrefab();
			if (prefab == null)
				return null;
			
			var position = this.GetPosition(prefab);
			var rotation = this.GetRotation(prefab);
			// Position and rotation are applied in world space before parenting.
			var go = Object.Instantiate(prefab, position, rotation) as GameObject;
			if (this.parent != null)
				go.transform.parent = this.parent;
			if (this.setScale)
				go.transform.localScale = this.GetScale(prefab);

			if (this.sourceLinks != null) {
				for(int i = 0; i < this.sourceLinks.Length; i++) {
					// Each link is fed the new instance as its source before running, so links set
					// up on disk can point at an object that did not exist yet.
					this.sourceLinks[i].sourceObject.direct = go;
					this.sourceLinks[i].Run();
				}
			}

			if (this.destLinks != null) {
				for(int i = 0; i < this.destLinks.Length; i++) {
					// Same for destination links; source links always run first.
					this.destLinks[i].destObject.direct = go;
					this.destLinks[i].Run();
				}
			}

			return go;
		}

		void OnDrawGizmosSelected() {
			// The gizmo is shown only when the literal position field is actually used.
			if (this.setPosition && this.transformTarget == null)
				GizmoUtils.DrawAxis(this.position, 5f);
		}
	}
}
