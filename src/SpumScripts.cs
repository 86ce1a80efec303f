/*
 * Holds plain serializable data for character parts and animation clips, plus an empty component
 * marked to run in edit mode.
 */
using UnityEngine;
using System;
using UnityEngine.UI;



[System.Serializable]
public class PreviewMatchingElement {
    public string UnitType;
    public string PartType;
    public string PartSubType;
    public int Index;
    public string Dir;
    public string Structure;
    public string ItemPath;
    public int MaskIndex;
    public Image image;
    public Color Color;
}







[ExecuteInEditMode]
public class SpritePos : MonoBehaviour
{

}

[System.Serializable]
public class SpumAnimationClip : ICloneable{
    public int index;
    public string Name;
    public string StateType;
    public string ClipPath;
    public bool HasData;
    public string UnitType;
    public string SubCategory;

	/// <summary>
	/// Copies every field into a new instance. Strings are immutable, so sharing them between the
	/// clones is harmless.
	/// </summary>
	public object Clone()
	{
		return new SpumAnimationClip()
		{
			index = index,
			Name = Name,
			StateType = StateType,
			ClipPath = ClipPath,
			HasData = HasData,
            UnitType = UnitType,
            SubCategory = SubCategory,
		};
	}
}
