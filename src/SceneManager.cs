/*
 * Switches between the Game and Shop root objects by toggling them active. The Shop scene is
 * loaded additively the first time it is needed, and the game's time scale is restored on return.
 */
using UnityEngine;



using System;

using gtint = System.UInt32;			// 32bit

public class SceneManager : MonoBehaviour
{
	public GameObject game;
	public GameObject shop;

	public float gameTimeScale = 0f;

	void Start ()
	{
		if (game == null)
		{
			game = GameObject.Find("Game");
		}
	}

	public void SwitchToShop ()
	{
		// Saved so SwitchToGame can restore it when leaving the shop.
		gameTimeScale = Time.timeScale;
		game.SetActive(false);

		if (shop == null)
		{
			Application.LoadLevelAdditive("Shop");
			shop = GameObject.Find("Shop");
		}

		if (shop != null)
		{
			shop.SetActive(true);
		}
	}

	public void SwitchToGame ()
	{
		Debug.Log("SwitchToGame!!!");

		if (shop == null)
		{
			shop = GameObject.Find("Shop");
		}

		shop.SetActive(false);

		if (game == null)
		{
			Application.LoadLevelAdditive("Game");
		}

		Time.timeScale = gameTimeScale;

		if (game != null)
		{
			game.SetActive(true);
		}
	}
}
