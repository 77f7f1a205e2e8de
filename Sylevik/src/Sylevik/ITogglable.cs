/*
 * Declares a toggle contract with a boolean state, setters and a bool-carrying event.
 */
using System;

namespace Sylevik {
	public interface ITogglable {
		event Action<bool> onToggle;
		bool state {
			set;get;
		}
		void SetTrue();
		void SetFalse();
		void Toggle();
	}
}
