/*
 * Moves this object between indexed targets while the increase or decrease key is held, one
 * neighbouring index at a time. A move records the start time and the vector from the current
 * position to the new target. Each frame then places the object at target − vector × (1 −
 * curve(elapsed)), with the curve value clamped to 0..1. Time comes from realtimeSinceStartup, so
 * timeScale has no effect.
 */
using System;
using UnityEngine;

        [Serializable]
        public class CurveMovement : MonoBehaviour {
            [Serializable]
            public class MovementTarget {
                public Transform target;
                public int index;
            }

            [Serializable]
            public enum MovementState {
                MovingToTarget,
                AtTarget,
            }

            public InputType increaseIndexMovementKey;
            public InputType decreaseIndexMovementKey;

            public AnimationCurve movementCurve;

            public MovementTarget[] targets;

            MovementState state = MovementState.AtTarget;
            MovementTarget curTarget;
            Vector3 curTravelVector;
            float startTime;

            public void Awake() {
                // Only records targets[0] as the current target; the object is not moved there.
                curTarget = targets[0];
            }

            public void Update() {
                if (state == MovementState.AtTarget) {
                    // is there a target on the way?
                    if (TeslagradInput.GetKey(increaseIndexMovementKey)) {
                        // is it not the last target?
                        if (curTarget.index != targets.Length - 1) {
                            // start movement
                            startTime = Time.realtimeSinceStartup;
                            // Indices are expected to run from 0 to targets.Length - 1; the lookup
                            // matches the index field, not the array position.
                            curTarget = GetTargetWithIndex(curTarget.index + 1);
                            curTravelVector = curTarget.target.position - this.transform.position;
                            state = MovementState.MovingToTarget;
                        }
                    } else if (TeslagradInput.GetKey(decreaseIndexMovementKey)) {
                        if (curTarget.index != 0) {
                            startTime = Time.realtimeSinceStartup;
                            curTarget = GetTargetWithIndex(curTarget.index - 1);
                            curTravelVector = curTarget.target.position - this.transform.position;
                            state = MovementState.MovingToTarget;
                        }
                    }
                } else if (state == MovementState.MovingToTarget) {
                    // arrived?
                    if (this.transform.position == curTarget.target.position) {
                        // Arrival needs exact equality, which is reached once the curve yields 1
                        // or more.
                        state = MovementState.AtTarget;
                    } else {
                        // Example: a curve value of 0.25 at 0.5 s gives time 0.75, which puts the
                        // object a quarter of the way along.
                        var time = 1f - Mathf.Clamp(movementCurve.Evaluate(Time.realtimeSinceStartup - startTime), 0, 1);
                        
                        // update position
                        Vector3 targetPosition = curTarget.target.position - curTravelVector * time;
                        this.transform.position = targetPosition;
                    }
                }
            }

            /// <summary>
            /// Linear search by the index field; returns null when no target has that index.
            /// </summary>
            MovementTarget GetTargetWithIndex(int index) {
                for (var i = 0; i < targets.Length; ++i)
                    if (targets[i].index == index)
                        return targets[i];

                return null;
            }
        }
