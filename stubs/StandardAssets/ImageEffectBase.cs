// Stand-in for Unity Standard Assets' ImageEffectBase: a camera effect with a shader and the material made from it.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class ImageEffectBase : MonoBehaviour {
		public Shader shader;
		Material m_Material;

		protected Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material(shader);
				}
				return m_Material;
			}
		}
	}
}
