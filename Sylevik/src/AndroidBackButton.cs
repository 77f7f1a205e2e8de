/*
 * Keeps a last-in, first-out stack of back triggers. Releasing Escape, which Android maps the back
 * key to, pops the newest trigger unless the button is disabled, then either quits the app or
 * invokes that trigger's actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBackButton : MonoBehaviour {
	private bool disabled;

	private Stack<AndroidBackTrigger> androidMethods = new Stack<AndroidBackTrigger>();

	public void AddToStack(AndroidBackTrigger methods) {
		androidMethods.Push(methods);
	}

	public void RemoveFromStack(AndroidBackTrigger methods) {
		// Removal only happens when the given trigger is on top; a trigger further down the stack
		// stays where it is.
		if (androidMethods.Count > 0) {
			AndroidBackTrigger top = androidMethods.Peek();
			if (top == methods) {
				androidMethods.Pop();
			}
		}
	}

	public void QuietRemoveFromStack() {
		androidMethods.Pop();
	}
	
	public void PlayFromStack() {
		if (androidMethods.Count > 0) {
			AndroidBackTrigger methodsToPlay = androidMethods.Pop();
			
			if (methodsToPlay.quitApp == true) {
				Application.Quit();
			} else {
				methodsToPlay.backActions.Invoke();
			}
		}
	}
	
	public void DisableBackButton() {
		disabled = true;
	}
	
	public void EnableBackButton() {
		disabled = false;
	}
	
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (!disabled) {
				PlayFromStack();
			}
		}
	}
}
