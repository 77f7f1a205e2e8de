using UnityEngine;

namespace HideSeek {
//=============================================================
/**
 * @brief Used to set the enable/disable hats option.
 */
public class HatActions : MonoBehaviour {
	/// <summary>
	/// Setting the value raises onHatsChanged, which updates every enabled Hat.
	/// </summary>
	public void SetHatsEnabled(bool val){
		Hat.hatsEnabled = val;
	}
}}
