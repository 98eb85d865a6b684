/*
 * A camera image effect. On each render it passes a ramp texture, a ramp offset and an alpha to
 * the inherited material, then blits the source image through that material into the destination.
 * It also runs in edit mode.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
		[ExecuteInEditMode]
		[AddComponentMenu ("Image Effects/Color Adjustments/GrayscaleAlpha")]
		public class GrayscaleAlpha : ImageEffectBase
		{
				public Texture textureRamp;
				public float rampOffset;
				public float alpha;

				// Called by camera to apply image effect
				void OnRenderImage (RenderTexture source, RenderTexture destination)
				{
						material.SetTexture ("_RampTex", textureRamp);
						material.SetFloat ("_RampOffset", rampOffset);
						material.SetFloat ("_Alpha", alpha);

						Graphics.Blit (source, destination, material);
				}
		}
}
