using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Autotile {
	/// <summary>
	/// The locals a tile mesh is built with, held for the IndexGenerator: the number of tiles.
	/// </summary>
	[Serializable]
	internal class Locals {
		public int tiles;
	}

	internal sealed partial class IndexGenerator {
		internal Autotile.Locals owner;

		public IndexGenerator(Autotile.Locals owner) {
			this.owner = owner;
		}

		public override IEnumerator<int> GetEnumerator() {
			return new Enumerator(owner);
		}
	}
}
