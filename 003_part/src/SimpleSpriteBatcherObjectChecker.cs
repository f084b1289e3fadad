/*
 * Decides whether a GameObject can join a sprite batch by checking its renderer, mesh filter,
 * texture and components, and optionally its shader.
 */
using System;
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class SimpleSpriteBatcherObjectChecker : MonoBehaviour
{
	public static SimpleChildBatchType GetChildBatchType(Shader mainShader, GameObject child, bool checkShader, bool allowAutotiles)
	{
		Material material = null;
		
		var rend = child.GetComponent<MeshRenderer> ();
		var filter = child.GetComponent<MeshFilter> ();
		if (rend)
			material = rend.sharedMaterial;
		var monos = child.GetComponents<MonoBehaviour> ();
		var anima = child.GetComponent<ParticleAnimator> ();

		// Main requires an enabled MeshRenderer whose shared material has a main texture, a
		// MeshFilter, no ParticleAnimator, and no MonoBehaviour except one Autotile when allowed.
		// With checkShader set, the material's shader must also equal mainShader.
		return material && material.mainTexture && rend.enabled && filter &&
						(monos.Length == 0 || allowAutotiles && monos.Length == 1 && monos[0] is Autotile) &&
						!anima &&
						(!checkShader || material.shader == mainShader) ?
							SimpleChildBatchType.Main : SimpleChildBatchType.Not;
	}
}
