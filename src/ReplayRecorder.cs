/*
 * Wraps Everyplay gameplay recording. Awake limits recordings to one minute, hands a 256x256
 * texture to Everyplay as the thumbnail target and subscribes to its events, and OnDestroy removes
 * every subscription. The public methods check recording state first, so repeated or out-of-order
 * calls return early. TakeThumbnail does nothing until Everyplay reports that the thumbnail
 * texture is ready.
 */
using UnityEngine;
using Rect = UnityEngine.Rect;

public class ReplayRecorder : MonoBehaviour
{
	public Texture2D texThumbnail;
	private bool bThumbnailReadyToTake;

	void Awake()
	{
		Debug.Log("ReplayRecorder Awake");
		Debug.Log("IsSupported: " + Everyplay.IsSupported());
		Debug.Log("IsRecordingSupported: " + Everyplay.IsRecordingSupported());
		
		Everyplay.SetDisableSingleCoreDevices(true);
		Everyplay.SetMaxRecordingMinutesLength(1);

		texThumbnail = new Texture2D(256, 256);
		// Everyplay is given the texture's native ID and size so it can render thumbnails into
		// texThumbnail.
		Everyplay.SetThumbnailTargetTextureId(texThumbnail.GetNativeTextureID());
		Everyplay.SetThumbnailTargetTextureWidth(256);
		Everyplay.SetThumbnailTargetTextureHeight(256);
		bThumbnailReadyToTake = false;

		Everyplay.RecordingStarted += RecordingStartedDelegate;
		Everyplay.RecordingStopped += RecordingStoppedDelegate;
		Everyplay.ThumbnailTextureReady += ThumbnailTextureReadyDelegate;

	}

	void Start()
	{
		Debug.Log("ReplayRecorder Start");
		Everyplay.ReadyForRecording += OnReadyForRecording;
	}
	
	void OnDestroy()
	{
		Everyplay.ReadyForRecording -= OnReadyForRecording;
		Everyplay.RecordingStarted -= RecordingStartedDelegate;
		Everyplay.RecordingStopped -= RecordingStoppedDelegate;
		Everyplay.ThumbnailTextureReady -= ThumbnailTextureReadyDelegate;
	}

	public void RecordingStartedDelegate()
	{
		Debug.Log("Recording was started");
	}

	public void RecordingStoppedDelegate()
	{
		Debug.Log("Recording ended");
	}
	
	/// <summary>
	/// Once the texture is ready the flag stays set, so later TakeThumbnail calls also go through.
	/// </summary>
	private void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait)
	{
		bThumbnailReadyToTake = true;
		TakeThumbnail();
	}
	
	public void ShowSharingModal()
	{
		Everyplay.ShowSharingModal();
	}

	private void OnReadyForRecording(bool enabled)
	{
		if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) 
		{
			Debug.Log("Ready for Recording");
		} 
		else 
		{
			Debug.Log("Recording is not supported");
		}
	}

	public void StartRecording()
	{
		if (!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported())
		{
			return;
		}
		
		if (Everyplay.IsRecording())
		{
			return;
		}
		
		Everyplay.StartRecording();
	}

	public void StopRecording()
	{
		if (!Everyplay.IsRecording())
		{
			return;
		}
		
		Everyplay.StopRecording();
	}

	public void PauseRecording()
	{
		if (!Everyplay.IsRecording())
		{
			return;
		}

		Everyplay.PauseRecording();
	}

	public void ResumeRecording()
	{
		if (!Everyplay.IsRecording())
		{
			return;
		}
		
		// Resuming applies only to a recording that is both running and paused.
		if (Everyplay.IsPaused())
		{
			Everyplay.ResumeRecording();
		}
	}

	public void TakeThumbnail()
	{
		if (!bThumbnailReadyToTake)
			return;
		
		Everyplay.TakeThumbnail();
	}
	
	public void AddMetadata(int score, int nSteps)
	{
		// Tags the recording with the score and step count under the keys "score" and "n_steps".
		Everyplay.SetMetadata("score", score);
		Everyplay.SetMetadata("n_steps", nSteps);
	}
}
