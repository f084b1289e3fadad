using System;
using UnityEngine;

/// <summary>
/// Marks an object for the triggers that look for it.
/// </summary>
[Serializable]
public class Tag : MonoBehaviour
{
}
