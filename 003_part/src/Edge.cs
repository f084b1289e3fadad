/*
 * A Cornerbound that requires a BoxCollider and adds no members.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class Edge : Cornerbound
{
}
