/*
 * Small helpers: an enum parse that reports failure instead of throwing, and long minimum and
 * maximum.
 */
using System;
using UnityEngine;

namespace Sylevik.Core {
	public class Util {
		
		public static bool TryParse<EnumType>(string strValue, out EnumType enumValue) {
			try {
				enumValue = (EnumType)Enum.Parse(typeof(EnumType), strValue);
				return true;
			} catch {
				enumValue = default(EnumType);
				return false;
			}
		}

		public static long Min(long a, long b) {
			return a < b ? a : b;
		}

		public static long Max(long a, long b) {
			return a > b ? a : b;
		}
	}
}
