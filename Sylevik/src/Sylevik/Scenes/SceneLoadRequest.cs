/*
 * Holds the settings of one scene load and the callbacks waiting on it; Finish hands them the
 * started scene and Cancel hands them null.
 */
using System;
using UnityEngine;

namespace Sylevik.Scenes {
	public class SceneLoadRequest {
		public string name;
		public bool additive;
		public bool async;
		
		public event Action<ManagedScene> onFinish = (a) => {};
	
		public SceneLoadRequest(string name, bool additive, bool async) {
			this.name = name;
			this.additive = additive;
			this.async = async;
		}
	
		public void Cancel() {
			onFinish(null);
		}
		
		public void Finish(ManagedScene scene) {
			onFinish(scene);
		}
	}
}
