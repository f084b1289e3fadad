/*
 * Declares no members beyond what MonoBehaviour provides.
 */
using System;
using UnityEngine;

[Serializable]
public class Climbable : MonoBehaviour {
}
