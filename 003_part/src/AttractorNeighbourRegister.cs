/*
 * Keeps an attractor's neighbours in a linked list, each entry living only while it attracts or
 * glows. The Set methods update a matching entry in place or add one at the front, and remove it
 * once both flags would be false or its object is destroyed or inactive. Enumeration also drops
 * destroyed or inactive entries as it walks, so consumers see only live ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public	class AttractorNeighbourRegister:IEnumerable<AttractorNeighbour> {
	
	LinkedList<AttractorNeighbour> neighbours;
	System.Func<IEnumerator<AttractorNeighbour>> myGetEnumerator;
	
	public AttractorNeighbourRegister() {
		neighbours=new LinkedList<AttractorNeighbour>();
		// The non-generic GetEnumerator goes through this delegate, bound to the virtual generic
		// one.
		myGetEnumerator=this.GetEnumerator;
	}
	
	public void SetGlowing(MonoBehaviour neighbour, bool doGlow) {
		
		for(var n=neighbours.First; n!=null; n=n.Next) {
			var cn=n.Value;
			if (cn.attractor==neighbour) {
				if (cn.attractor && cn.attractor.gameObject.activeSelf) {
					// Turning glow off on an entry that does not attract removes it.
					if (!doGlow && !cn.attracted) {
						neighbours.Remove(n);
						return;
					}
					cn.glowing=doGlow;
				} else {
					neighbours.Remove(n);
				}
				return;
			}
		}
		
		// Only turning on creates an entry; turning off an unknown neighbour does nothing.
		if (doGlow) neighbours.AddFirst(new AttractorNeighbour(neighbour, false, true));
	}
	
	public void SetAttracted(MonoBehaviour neighbour, bool doAttract) {
		for(var n=neighbours.First; n!=null; n=n.Next) {
			var cn=n.Value;
			if (cn.attractor==neighbour) {
				if (cn.attractor && cn.attractor.gameObject.activeSelf) {
					if (!doAttract && !cn.glowing) {
						neighbours.Remove(n);
						return;
					}
					cn.attracted=doAttract;
				} else {
					neighbours.Remove(n);
				}
				return;
			}
		}
		
		if (doAttract) neighbours.AddFirst(new AttractorNeighbour(neighbour, true, false));
	}
	
	public void SetBoth(MonoBehaviour neighbour, bool doBoth) {
		for(var n=neighbours.First; n!=null; n=n.Next) {
			var cn=n.Value;
			if (cn.attractor==neighbour) {
				// Unlike the other setters, an inactive but existing object is kept.
				if (!doBoth || !cn.attractor) neighbours.Remove(n);
				else {
					cn.attracted=true; cn.glowing=true;
				}
				return;
			}
		}
		
		if (doBoth) neighbours.AddFirst(new AttractorNeighbour(neighbour, true, true));
	}
		
	public void Remove(AttractorNeighbour n) {
		 neighbours.Remove(n);
	}
	
	public AttractorNeighbour Search(MonoBehaviour neighbour) {
		for(var n=neighbours.First; n!=null; n=n.Next) {
			var cn=n.Value;
			if (cn.attractor==neighbour) return cn;
		}
		return null;
	}
	
	public void Clear() {
		neighbours.Clear();
	}
	
	public bool Empty() {
		return neighbours.Count==0;
	}
	
	IEnumerator IEnumerable.GetEnumerator () {
		return this.myGetEnumerator();
	}
		
	public virtual IEnumerator<AttractorNeighbour> GetEnumerator() {
		for(var n=neighbours.First; n!=null; ) {
			var q=n.Value;
			if (!q.attractor || !q.attractor.gameObject.activeSelf) {
				// Next is read before Remove, since a removed node's Next is null.
				var next=n.Next;
				neighbours.Remove(n);
				n=next;
				continue;
			}
			yield return q;
			n=n.Next;
		}
	}	
}
