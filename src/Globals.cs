/*
 * Loads all piece sprites into a name-keyed static Atlas and fills the world keys and display
 * names. It then loads scene index 1 on Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Globals : MonoBehaviour {

	public static int CurrentWorldNumber;
	public static Dictionary<string,Sprite> Atlas = new Dictionary<string, Sprite>();
	/// <summary>
	/// Only four of the ten slots are assigned here.
	/// </summary>
	public static string[] worldNames = new string[10];
	public static Dictionary<string,string> worldDescriptions = new Dictionary<string, string>();

	void Awake () { 
	
		Sprite[] Sprites = Resources.LoadAll<Sprite>("Atlas/Pieces");
		// The dictionary is static, so clearing it drops sprites from an earlier load.
		Atlas.Clear ();
		
		foreach(Sprite sp in Sprites)
			Atlas [sp.name] = sp;

		worldNames [0] = "sea";
		worldNames [1] = "egp";
		worldNames [2] = "spc";
		worldNames [3] = "fts";

		worldDescriptions ["sea"] = "Sea";
		worldDescriptions ["egp"] = "Egypt";
		worldDescriptions ["spc"] = "Space";
		worldDescriptions ["fts"] = "Fantasy";

	}

	// Use this for initialization
	void Start () {
		CurrentWorldNumber = -1;
		Application.LoadLevel (1);
	}
	
}
