/*
 * A boolean switch whose Run sets, clears or flips its value according to type.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	public Type type;
	[SerializeField] private bool _val;
	public bool val {
		get {
			return _val;
		}
		// Both events fire only when the value actually changes, so TurnOn on a switch that is
		// already on raises nothing.
		set {
			if(_val != value){
				_val = value;
				onChanged(_val);
				onChangedStatic(this, _val);
			}
		}
	}

	public delegate void OnChanged(bool val);
	public event OnChanged onChanged = delegate { };

	public delegate void OnChangedStatic(Switch obj, bool val);
	public static event OnChangedStatic onChangedStatic = delegate { };

	public enum Type {
		Toggle,
		TurnOn,
		TurnOff,
	}

	public void Run(){
		switch(type){
			case Type.Toggle:
				val = !val;
				break;
			case Type.TurnOn:
				val = true;
				break;
			case Type.TurnOff:
				val = false;
				break;
		}
	}

}
