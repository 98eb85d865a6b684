// Stand-in for the Everyplay replay-recording plugin: always supported; it keeps the recording and paused state
// and the metadata, and its sharing modal prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay {
	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	// Raised by the device's recorder when it has drawn a thumbnail into the target texture; nothing here draws one.
	public static event Action<Texture2D, bool> ThumbnailTextureReady;

	static bool recording;
	static bool paused;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }

	// Settings of the device's recorder and thumbnail texture: nothing here records pictures.
	public static void SetDisableSingleCoreDevices(bool disable) { }
	public static void SetMaxRecordingMinutesLength(int minutes) { }
	public static void SetThumbnailTargetTextureId(int textureId) { }
	public static void SetThumbnailTargetTextureWidth(int width) { }
	public static void SetThumbnailTargetTextureHeight(int height) { }
	public static void TakeThumbnail() { }

	public static void StartRecording() {
		recording = true;
		paused = false;
		metadata.Clear();
		if (RecordingStarted != null) {
			RecordingStarted();
		}
	}

	public static void StopRecording() {
		recording = false;
		paused = false;
		if (RecordingStopped != null) {
			RecordingStopped();
		}
	}

	public static void PauseRecording() { paused = true; }
	public static void ResumeRecording() { paused = false; }
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }

	public static void SetMetadata(string key, object value) {
		metadata[key] = value;
	}

	public static void ShowSharingModal() {
		Debug.Log("Everyplay sharing: recording " + recording + ", paused " + paused + ", metadata " + string.Join(", ", metadata));
	}
}
