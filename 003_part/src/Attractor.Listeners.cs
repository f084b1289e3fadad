using System;
using System.Collections.Generic;

using UnityEngine;

public interface IAttractorListener {
    void OnChargeChange(Charge old_c, Charge new_c);
    void OnChargeReset(Charge c);
    void OnChargeableChange(bool chargeable);
}

public partial class Attractor : SceneBehaviour {
    public IEnumerable<IAttractorListener> activeListeners {
        get {
            // Skips null and destroyed entries so callers never have to null-check. The cast lets a
            // serialized collection of a wider element type be enumerated as listeners.
            foreach (IAttractorListener listener in (IEnumerable<IAttractorListener>)listeners)
                if (listener is UnityEngine.Object ? (bool)(UnityEngine.Object)listener : listener != null)
                    yield return listener;
        }
    }
}
