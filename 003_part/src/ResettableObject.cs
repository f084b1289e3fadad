/*
 * An empty MonoBehaviour that declares no fields or methods of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class ResettableObject : MonoBehaviour
{
}
