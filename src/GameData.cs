using UnityEngine;
using System;

/// <summary>
/// Serializable so the whole object can be saved and reloaded.
/// </summary>
[Serializable]
public class GameData 
{
	//highscores for each level
	public int[] levelsHighScore;
	//last played level
	public int lastlevel;
	//is high quality active
	public bool highQuality;
	//is music active
	public bool music;
	
	/// <summary>
	/// Leaves levelsHighScore null, lastlevel zero and both flags false.
	/// </summary>
	public GameData(){
	}
}
