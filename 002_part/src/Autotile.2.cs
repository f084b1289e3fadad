using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Autotile {
	/// <summary>
	/// The locals a tile mesh is built with, held for the IndexGenerator: ej is the number of
	/// tiles.
	/// </summary>
	[Serializable]
	internal class o {
		public int ej;
	}

	internal sealed partial class IndexGenerator {
		internal Autotile.o owner;

		public IndexGenerator(Autotile.o owner) {
			this.owner = owner;
		}

		public override IEnumerator<int> GetEnumerator() {
			return new Enumerator(owner);
		}
	}
}
