/*
 * Places a camera at z -10, looking along its default forward, and checks that IsVisibleFrom is
 * true for a renderer at the origin in view, but false for one 30 to the side and for one behind
 * the camera.
 */
using UnityEngine;
using Xunit;

public class RendererExtensionsTests
{
	[Fact]
	public void ARendererIsVisibleOnlyInFrontOfTheCamera() {
		Engine.Reset();
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		Renderer front = new GameObject("Front").AddComponent<MeshRenderer>();
		Renderer beside = new GameObject("Beside").AddComponent<MeshRenderer>();
		beside.transform.position = new Vector3(30, 0, 0);
		Renderer behind = new GameObject("Behind").AddComponent<MeshRenderer>();
		behind.transform.position = new Vector3(0, 0, -20);

		Assert.True(front.IsVisibleFrom(camera));
		Assert.False(beside.IsVisibleFrom(camera));
		Assert.False(behind.IsVisibleFrom(camera));
	}
}
