using UnityEngine;
using System;

/// <summary>
/// One of the pieces of the boss's eye shield that the staff breaks. From the fight's start, every
/// entry of a staff charge hand takes hitDamage off its health; at none left it explodes and the
/// boss loses a shield piece. Explode alone breaks it without telling the boss, as the editor's
/// fall shortcut needs. The fight's next start makes it whole again.
/// </summary>
[Serializable]
public class OrbStaffReciever : MonoBehaviour {
	public float health = 50f;
	public float hitDamage = 10f;
	/// <summary>
	/// The unbroken piece, hidden once it explodes.
	/// </summary>
	public GameObject intact;
	public ParticleSystem explosionParticles;

	private float startHealth;
	private bool armed;

	public void Awake() {
		startHealth = health;
	}

	public void StartBossFight() {
		health = startHealth;
		intact.SetActive(true);
		collider.enabled = true;
		armed = true;
	}

	public void OnTriggerEnter(Collider col) {
		if (armed && col.GetComponent<StaffChargeHand>()) {
			health -= hitDamage;
			if (health <= 0) {
				Explode();
				OrbBoss.boss.ShieldPieceExploded();
			}
		}
	}

	public void Explode() {
		armed = false;
		collider.enabled = false;
		intact.SetActive(false);
		explosionParticles.Play();
		OrbBoss.boss.ShieldPieceExplosionSound();
	}
}
