/*
 * Declares Spine property attributes: an abstract base holding dataField and startsWith strings,
 * both empty by default, and an atlas-region marker.
 */
using UnityEngine;

namespace Spine.Unity {

	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
	}

	public class SpineAtlasRegion : PropertyAttribute { }
}
