using UnityEngine;
using UnityEngine.Events;
using Sylevik.Core;

public class AndroidBackTrigger : MonoBehaviour {
	private bool hasStarted;

	/// <summary>
	/// Looked up on every access, so an AndroidBackButton must be provided before any trigger
	/// starts.
	/// </summary>
	private static AndroidBackButton backBtn {
		get {
			return Locator.Get<AndroidBackButton>();
		}
	}

	public bool quitApp;
	public UnityEvent backActions;

	public bool autoAdd = true;

	/// <summary>
	/// The first add waits for Start, and OnEnable skips it until then, so one trigger is not
	/// pushed twice at startup.
	/// </summary>
	void Start (){
		hasStarted = true;
		if (autoAdd) {
			AddToStack ();
		}
	}

	/// <summary>
	/// Re-enabling pushes again; nothing here pops on disable, so removal has to be called
	/// explicitly.
	/// </summary>
	void OnEnable(){
		if (hasStarted && autoAdd) {
			AddToStack();
		}
	}
	
	public void AddToStack() {
		backBtn.AddToStack(this);
	}
	
	public void RemoveFromStack() {
		backBtn.RemoveFromStack(this);
	}

	// Use when the removal is a security guarantee (rather than an ideal).
	// bad removal is harmless during gameplay, and good removal is okay if we miss it.
	// in either case, RemoveFromStack will screw everything up.
	public void QuietRemove() {
		backBtn.QuietRemoveFromStack();
	}

	public void DisableBackButton() {
		backBtn.DisableBackButton();
	}
	
	public void EnableBackButton() {
		backBtn.EnableBackButton();
	}

	public void ShowExitToast() {
		using(AndroidJavaClass sylevik = new AndroidJavaClass("com.selrolix.sylevikutils.SylevikTools"))
			sylevik.CallStatic("ShowToastShort", "Press back again to exit.");
	}
}
