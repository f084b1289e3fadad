/*
 * Groups the rigidbody, force point and particles of one outer shield piece.
 */
using System;
using UnityEngine;


public partial class OrbBoss : SceneBehaviour {
	[Serializable]
	public class ShieldPiece {
		public Rigidbody		rigidbody;
		public Transform		forcePoint;
		public ParticleSystem	particles;
	}
}
