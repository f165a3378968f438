/*
 * On Awake, fills the sibling TextMesh with the text Language.Get returns for the stored key. A
 * null key logs an error and leaves the text unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour 
{
	public string keyValue;
	
	public void Awake() 
	{
		LocalizeTextMesh(keyValue);
	}

	public void LocalizeTextMesh(string keyValue) 
	{
		if(keyValue == null) 
		{
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
			return;
		}
	
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.text 	  = Language.Get(keyValue);
	}
}
