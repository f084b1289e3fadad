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
		    private Autotile.o owner;
		    private IEnumerator<int> rangeEnumerator;
		    private int current;
		    public Enumerator(Autotile.o source) { owner = source; Reset(); }
		    /// <summary>
		    /// Six indices per unit of owner.ej, yielded as 0 to 6*ej-1. The checked multiply
		    /// throws OverflowException rather than wrapping, and Reset starts the sequence over
		    /// from zero.
		    /// </summary>
		    public virtual void Reset() {  rangeEnumerator = Builtins.range(checked(6 * owner.ej)).GetEnumerator(); }
		    object IEnumerator.Current { get { return (object) current; } }
		    public virtual int Current { get { return current; } }
		    public virtual bool MoveNext() {
		        int b;
		        if (rangeEnumerator.MoveNext()) {
		            int value = rangeEnumerator.Current;
		            current = value;
		            b = 1;
		        }
		        else b = 0;
		        return b != 0;
		    }
		    /// <summary>
		    /// A shallow copy shares rangeEnumerator, so the clone and the original advance the
		    /// same sequence.
		    /// </summary>
		    public virtual object Clone() { return MemberwiseClone(); }
		    public virtual void Dispose() { (rangeEnumerator).Dispose(); }
		}
	}
}
