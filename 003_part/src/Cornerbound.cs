/*
 * Stores an object's flattened local scale, its local position and the corner of the parent it
 * sits in. The hidden fields are filled only by the Update methods, which this class never calls
 * itself, and Reset, Awake and OnDrawGizmos are empty virtual hooks.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class Cornerbound : MonoBehaviour
{
	public CornerboundMode cornerMode;

	[HideInInspector]
	public Vector3 targetScale;

	[HideInInspector] public Vector3 targetPos;

	[HideInInspector]
	public Vector3 parentScale;
	[HideInInspector]
	public GameObject parent;
	[HideInInspector]
	public bool doNotUseParentLossyScale;
	
	[HideInInspector]
	public float zOffset = 0;
	
	public Cornerbound()
	{
		targetPos = Vector3.zero;
	}

	public virtual void Reset()
	{
	}
	
	public virtual void Awake()
	{
	}

	public virtual void OnDrawGizmos() {}

	/// <summary>
	/// Reads localScale when doNotUseParentLossyScale is set, else the world lossyScale; the object
	/// must have a parent.
	/// </summary>
	public Vector3 ParentScale()
    {
        return doNotUseParentLossyScale
            ? transform.parent.localScale
            : transform.parent.lossyScale;
    }

    public void UpdateParentScale()
    {
        parentScale = ParentScale();
    }
	
	public void UpdateTargetScale()
	{
        const float flatZScale = 1.0F;
        var scale = transform.localScale;
        scale.z = flatZScale;
        transform.localScale = scale;
        targetScale = transform.localScale;
	}

    public void UpdateTargetPos(Vector2 offset)
    {
        targetPos = transform.localPosition;

        if (parent)
        {
            // Strict comparisons mean a position exactly on offset's x or y gives None; offset
            // (0,0) and position (-1,2) give UpLeft.
            if (targetPos.x < offset.x && targetPos.y < offset.y) cornerMode = CornerboundMode.DownLeft;
            else if (targetPos.x < offset.x && targetPos.y > offset.y) cornerMode = CornerboundMode.UpLeft;
            else if (targetPos.x > offset.x && targetPos.y > offset.y) cornerMode = CornerboundMode.UpRight;
            else if (targetPos.x > offset.x && targetPos.y < offset.y) cornerMode = CornerboundMode.DownRight;
            else cornerMode = CornerboundMode.None;
        }
        else cornerMode = CornerboundMode.None;
    }

    public void Update()
    {
    }
}
