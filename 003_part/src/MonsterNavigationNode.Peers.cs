/*
 * peers lazily yields the entries of neighbours whose follow flag is true. It keeps list order and
 * reads neighbours again on each enumeration.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public partial class MonsterNavigationNode : MonoBehaviour {
    public IEnumerable<MonsterNavigationNeighbour> peers {
        get {
            foreach (MonsterNavigationNeighbour n in neighbours)
                if (n.follow)
                    yield return n;
        }
    }
}
