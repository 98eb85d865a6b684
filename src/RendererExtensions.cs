/*
 * Tests whether a renderer's bounding box lies at least partly inside a camera's view frustum.
 */
using UnityEngine;

public static class RendererExtensions {
	
	public static bool IsVisibleFrom (this Renderer renderer, Camera camera) 
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes (camera);
		
		return GeometryUtility.TestPlanesAABB (planes, renderer.bounds);
	}
}
