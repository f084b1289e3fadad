/*
 * AnimationSubSpaces yields the integer 0 once for each value Enum.GetValues returns for
 * AnimationSpace. Its length follows that enum's member count.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class Predator : MonoBehaviour, IVulnerable, IMonsterNavigatorListener, IPredator, IRainAware, IContactAware {
    public IEnumerable<int> AnimationSubSpaces {
        get {
            foreach (AnimationSpace a in Enum.GetValues(typeof(AnimationSpace)))
                yield return 0;
        }
    }
}
