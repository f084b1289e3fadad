/*
 * Declares the predator, predator-part and navigator-listener interfaces plus MonsterDirection.
 * reachableNodes pairs each reachable neighbour of currentNode with its NavigationHint. It reads
 * currentNode only when enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public interface IPredator {
    void ledgeLand(Ledge l);
    void endAttack();
    void endLaunch();
    void endExtraordinaryAnimation();
    void giveUpSound();
    void endGiveUp();
    void footstepSound();
}

public interface IPredatorPart {
    /// <summary>
    /// The property is write-only, so implementers receive their predator but expose no getter for
    /// it.
    /// </summary>
    IPredator predator {
        set;
    }
}
public interface IMonsterNavigatorListener {
    void OnNewHint(MonsterNavigationHint hint);
    bool Grounded();
}

[Serializable]
public enum MonsterDirection {
    Right,
    Left
}

public partial class MonsterNavigator : MonoBehaviour {
    public IEnumerable<MonsterNavigationPathNode> reachableNodes {
        get {
            foreach (MonsterNavigationNeighbour n in currentNode.reachableNeighbours)
                yield return new MonsterNavigationPathNode(n, NavigationHint(n));
        }
    }
}
