/*
 * Adds no members; it only gives ChargeHand a separate type.
 */
using UnityEngine;

[System.Serializable]
public class DownHand : ChargeHand
{
}
