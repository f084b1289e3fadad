/*
 * Each frame, writes a transform's centred, aspect-scaled viewport x into the target material's
 * "_XDisplacement", the same way MapElement does.
 */
using System;
using UnityEngine;

[Serializable]
public class MapShaderLink : MonoBehaviour
{
	public Transform positionTransform;
	public Camera targetCamera;
	public MeshRenderer targetRenderer;

	public MapShaderLink()
	{
	}

	public void Update()
	{
		float newX = (targetCamera.WorldToViewportPoint(positionTransform.position).x - 0.5f) * targetCamera.aspect;
		targetRenderer.material.SetFloat("_XDisplacement", newX);
	}
}
