/*
 * Holds one case's name, prices, icons and its items split into five rarity lists; keyPrice is 50
 * unless set otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class Case{

	public string caseName;
	public string dataFullPath;
	public Icons icons;
    public float casePrice;
    public float keyPrice = 50f;


    public List<ItemData> Blue = new List<ItemData> ();
    public List<ItemData> Purple = new List<ItemData> ();
	public List<ItemData> Pink = new List<ItemData> ();
	public List<ItemData> Red = new List<ItemData> ();
	public List<ItemData> Gold = new List<ItemData> ();

	/// <summary>
	/// Json.NET finds this method by its ShouldSerialize naming convention, so dataFullPath is left
	/// out whenever a Case is serialized.
	/// </summary>
	public bool ShouldSerializedataFullPath() { return false;}
}
