/*
 * Empty MonoBehaviour with no members, usable only as a tag on a GameObject.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlanetSurface : MonoBehaviour
{
}
