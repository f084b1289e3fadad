using UnityEngine;

/// <summary>
/// Fires a staff beam from its own position, as the player's staff does: the beam is drawn to
/// where its rays hit, and a staff charge hand at the beam's end touches what is there. While
/// firing it follows the cannon every frame; beam and hand hang below the cannon in the
/// hierarchy. Starting a beam that is already firing keeps it.
/// </summary>
[System.Serializable]
public class BeamCannon : MonoBehaviour
{
	public Charge charge = Charge.Neutral;
	/// <summary>
	/// World direction of the beam.
	/// </summary>
	public Vector3 direction = Vector3.down;
	
	private StaffBeam beam;
	private StaffChargeHand hand;
	private RaycastHit hit;
	
	public void StartStaff ()
	{
		if (beam)
			return;
		GameObject handObject = new GameObject("BeamCannonHand");
		// Ignore Raycast: the beam's rays must not find the hand at their own end.
		handObject.layer = 2;
		handObject.transform.parent = transform;
		handObject.AddComponent<BoxCollider>();
		hand = handObject.AddComponent<StaffChargeHand>();
		hand.charge = charge;
		hit = new RaycastHit();
		beam = StaffBeam.CreateBeam(transform, OffsetScale(), transform.position, direction.normalized, ref hit, charge);
		PlaceHand();
	}
	
	public void StopStaff ()
	{
		// The beam takes its parent pieces with it.
		if (beam)
			Destroy(beam.gameObject);
		if (hand)
			Destroy(hand.gameObject);
		beam = null;
		hand = null;
	}
	
	public void Update ()
	{
		if (beam)
		{
			hit = new RaycastHit();
			beam.Raycast(OffsetScale(), transform.position, direction.normalized, ref hit, charge);
			PlaceHand();
		}
	}
	
	/// <summary>
	/// The beam takes only the sign of the facing.
	/// </summary>
	private Vector3 OffsetScale ()
	{
		return new Vector3(Mathf.Sign(transform.lossyScale.x), 1, 1);
	}
	
	private void PlaceHand ()
	{
		if (hit.collider)
			hand.transform.position = hit.point;
		else
			hand.transform.position = transform.position + direction.normalized * StaffBeam.range;
	}
}
