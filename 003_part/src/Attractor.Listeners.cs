/*
 * Declares the callbacks an attractor sends for charge changes, charge resets and chargeability
 * changes. The listener filter below runs again on every enumeration, so listeners destroyed in
 * between are dropped without extra bookkeeping.
 */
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
            // Skips null and destroyed entries so callers never have to null-check.
            foreach (IAttractorListener listener in listeners)
                if (listener is UnityEngine.Object ? (bool)(UnityEngine.Object)listener : listener != null)
                    yield return listener;
        }
    }
}
