/*
 * Plays a pop-in, shake and fade-out banner for a player's buff sprite. Run sets the sprite and
 * sound, then starts Appear. iTween chains OnCompletedAppear, OnCompletedShake and
 * OnCompletedDisappear through their "oncomplete" names, so renaming those methods breaks the
 * chain. lastPlayerName is shared across the chain and blocks repeat calls for the same player
 * until the fade-out finishes.
 */
using UnityEngine;

public class PlayerInfoEffect : MonoBehaviour
{
	private TweenAlpha ta;

	private string lastSpriteName = string.Empty;
	private string lastPlayerName = string.Empty;

	// Use this for initialization
	void Start ()
	{
	}

	public void Run (string spriteName, string playerName)
	{
		if (lastPlayerName == playerName)
			return;
			
		lastSpriteName = spriteName;
		lastPlayerName = playerName;

		// Several variant sprites share the base animal's buff sprite.
		if (spriteName == "PlayerCatStripe_buf")
			spriteName = "PlayerCat_buf";
		else if (spriteName == "PlayerDachshund_buf")
			spriteName = "PlayerDog_buf";
		else if (spriteName == "PlayerDuckWater_buf")
			spriteName = "PlayerMallardDuck_buf";
		else if (spriteName == "PlayerYellowPig_buf")
			spriteName = "PlayerPig_buf";

		UISprite sprite = GetComponent<UISprite>();
		sprite.spriteName = spriteName;

		if (spriteName != "PlayerMountainGoat_buf")
		{
			AudioSource audio = GetComponent<AudioSource>();
			audio.PlayDelayed(0.5f);
		}
		
		// Cancels any tweens left from a previous player before the new sequence starts.
		iTween.Stop (gameObject);

		Appear ();
	}

	private void Appear ()
	{
		GetComponent<UIWidget>().alpha = 0f;
		transform.localScale = new Vector3(3f, 0f, 0f);

		float t = 0.5f;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", t, "easetype", "easeInQuad", "ignoretimescale", true, "oncomplete", "OnCompletedAppear"));
		// The fade starts 0.1 s late and lasts 0.4 s, so it ends together with the 0.5 s scale-in.
		ta = TweenAlpha.Begin(gameObject, t - 0.1f, 1f);
		ta.from = 0f;
		ta.delay = 0.1f;
		ta.method = UITweener.Method.EaseIn;
		ta.SetOnFinished (() => {});
	}

	private void OnCompletedAppear ()
	{
		iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(0.005f, 0.005f), "time", 1f, "ignoretimescale", true, "oncomplete", "OnCompletedShake"));
	}
	private void OnCompletedShake ()
	{
		float t = 1f;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0f, 3f), "time", t, "easetype", "easeInQuad", "ignoretimescale", true, "oncomplete", "OnCompletedDisappear"));
		ta = TweenAlpha.Begin(gameObject, t, 0f);
		ta.from = 1f;
		ta.method = UITweener.Method.EaseOut;
		ta.SetOnFinished (() => { });
	}

	private void OnCompletedDisappear ()
	{
		lastPlayerName = string.Empty;
		ta.RemoveOnFinished(new EventDelegate());
	}
}
