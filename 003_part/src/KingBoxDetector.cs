/*
 * Reports a staff that enters this trigger to the king and/or the fake king, passing whether this
 * is the back box, the staff's position and its charge. For the front box, Update then sends the
 * staff's position every frame while it exists, and calls StopDeflecting once after it has been
 * destroyed.
 */
using UnityEngine;

[System.Serializable]
public class KingBoxDetector : KingBossElement
{
	public King king;
	public KingFakeSecSys fakeKing;
	public bool isBackBox;
	public StaffChargeHand currentStaff;
	public bool hasStaff;
	
	/// <summary>
	/// Clearing hasStaff keeps Update from sending positions or StopDeflecting after a reset.
	/// </summary>
	public override void ResetFight ()
	{
		hasStaff = false;
	}
	
	public void OnTriggerEnter (Collider col)
	{
		StaffChargeHand h = col.GetComponent<StaffChargeHand>();
		if (h)
		{
			currentStaff = h;
			hasStaff = true;
			if (king)
				king.HitByStaff(isBackBox, h.transform.position, h.charge);
			if (fakeKing)
				fakeKing.HitByStaff(isBackBox, h.transform.position, h.charge);
		}
	}
	
	public void Update ()
	{
		// The nested if makes the whole if/else below apply only to the front box. The back box
		// only reports the hit.
		if (!isBackBox)
		if (hasStaff && !currentStaff)
		{
			hasStaff = false;
			if (king)
				king.StopDeflecting();
			if (fakeKing)
				fakeKing.StopDeflecting();
		}
		else if (hasStaff && currentStaff)
		{
			if (king)
				king.UpdateStaffPosition(currentStaff.transform.position);
			if (fakeKing)
				fakeKing.UpdateStaffPosition(currentStaff.transform.position);
		}
	}
}
