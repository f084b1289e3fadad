/*
 * Declares UpHand as a ChargeHand subclass with no members of its own.
 */
using System;

[Serializable]
public class UpHand : ChargeHand
{
}
