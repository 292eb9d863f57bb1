using UnityEngine;

namespace SynoRel.utilities
{
	public static class AGTools
	{
		/// <summary>
		/// The first T on go itself or on its nearest ancestor, or null.
		/// </summary>
		public static T FindInParents<T>(GameObject go) where T : Component
		{
			for (var t = go == null ? null : go.transform; t != null; t = t.parent) {
				var found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}
}
