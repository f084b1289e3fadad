using System;
using UnityEngine;

/// <summary>
/// Marks the sun of a scene: the camera's sun shafts are cast from this transform while a rail of
/// the same scene turns them on.
/// </summary>
[Serializable]
public class ShaftCaster : MonoBehaviour
{
}
