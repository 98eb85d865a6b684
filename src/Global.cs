/*
 * Static state shared across scenes and objects. It holds the play area's vertical limits, the
 * current player and game-manager references that those components set, the network flags, and
 * distance and difficulty values that GameManagerLocal.GetScore writes on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Global
{
	public const string DefaultPlayerName = "PlayerMountainGoat";
	
	static public float AreaTop = 4.0f;
	static public float AreaBottom = -4.0f;
	
	static public Player player = null;
	
	static public GameManager gameManager = null;
	static public GameManagerLocal gameManagerLocal = null;
	
	static public bool isPlaying = false;
	
	static public bool bNetworkPlayer = false;
	static public bool isServer = false;
	
	static public Dictionary<int, GameObject> htGhost = new Dictionary<int, GameObject>();	
	
	static public bool isPopupWindowOpened = false;
	
	static public string selectedPlayerName = string.Empty;
	
	static public int previousLevel = 0;
	
	static public int distancePlayed = 0;
	
	/// <summary>
	/// Starts at 0. GameManagerLocal.GetScore keeps it in [0, 1) whenever the distance is not
	/// negative.
	/// </summary>
	static public float difficultyValue = 0;
	
}
