using UnityEngine;

namespace Sylevik.Core.Actions {

	/// <summary>
	/// Provides a convenient way for methods to affect progress views as a system command.
	/// </summary>
	/// The option of using a locator makes it possible for gui objects to be rearranged more easily.
	/// Also, the gameobject doesn't have to be an explicit part of the script.
	public class ProgressViewActions : MonoBehaviour {

		/// <summary>
		/// Looked up on every call, so a view registered or swapped later is picked up; with none
		/// registered each method fails at the call.
		/// </summary>
		private IProgressView view { 
			get { return Locator.Get<IProgressView>(); }
		}

		public void Display() {
			this.view.Display();
		}

		public void DisplayResult(bool success) {
			this.view.DisplayResult(success);
		}

		public void SetProgress(float progress) {
			this.view.SetProgress(progress);
		}

		public void Hide() {
			this.view.Hide();
		}
	}
}
