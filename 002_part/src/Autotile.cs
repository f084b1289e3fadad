using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public partial class Autotile : AutotileBase {
	[Serializable]
	internal sealed partial class IndexGenerator : GenericGenerator<int> {

		[Serializable]
		internal class Enumerator : IEnumerator<int>, IDisposable, ICloneable {
		    private Autotile.Locals owner;
		    private IEnumerator<int> rangeEnumerator;
		    private int current;
		    public Enumerator(Autotile.Locals source) { owner = source; Reset(); }
		    /// <summary>
		    /// Six indices per unit of owner.tiles, yielded as 0 to 6*tiles-1. The checked multiply
		    /// throws OverflowException rather than wrapping, and Reset starts the sequence over
		    /// from zero.
		    /// </summary>
		    public virtual void Reset() {  rangeEnumerator = Builtins.range(checked(6 * owner.tiles)).GetEnumerator(); }
		    object IEnumerator.Current { get { return current; } }
		    public virtual int Current { get { return current; } }
		    public virtual bool MoveNext() {
		        if (rangeEnumerator.MoveNext()) {
		            current = rangeEnumerator.Current;
		            return true;
		        }
		        return false;
		    }
		    /// <summary>
		    /// A shallow copy shares rangeEnumerator, so the clone and the original advance the
		    /// same sequence.
		    /// </summary>
		    public virtual object Clone() { return MemberwiseClone(); }
		    public virtual void Dispose() { rangeEnumerator.Dispose(); }
		}
	}
}
