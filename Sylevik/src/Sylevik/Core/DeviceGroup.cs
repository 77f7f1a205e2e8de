/*
 * A named list of platforms that matches when it contains Application.platform.
 * MatchesCurrentIOSDevice returns false in this class and is virtual.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sylevik.Core {
	[Serializable]
	public class DeviceGroup {

		public string name;
		public List<RuntimePlatform> platforms;

		public virtual bool MatchesCurrentDevice() {
			if (platforms.Contains(Application.platform))
				return true;
			return false;
		}

		public virtual bool MatchesCurrentIOSDevice() {
			return false;
		}
	}
}
