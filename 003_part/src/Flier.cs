/*
 * Flies this object forward along its local x axis every physics step and steers it on every
 * seventh step. It steers toward the player while the player is in a fly zone and negatively
 * charged. Otherwise it steers toward the position recorded in Awake, or toward homeTransform when
 * useHomeTransform is set. Near the player it speeds up from 40% toward full speed.
 */
using UnityEngine;

[System.Serializable]
public class Flier : MonoBehaviour
{
    public float speed = 10;
    public float deltaBias;
    public bool useHomeTransform;
    public Transform homeTransform;
    private Vector3 direction = Vector3.right;
    private Vector3 home;
    protected int skipCount;
    private Attractor _playerAttractor;

    public Attractor playerAttractor {
        get {
            // Lookup is retried on each access until an Attractor is found, then cached.
            if (! _playerAttractor && Player.player) {
                _playerAttractor = Player.player.GetComponent<Attractor>();
            }
            return this._playerAttractor;
        }
    }

    public bool playerInFlyArea {
        get {
            Player player = Player.player;
            return (bool) player && Player.player.inFlyZone;
        }
    }

    public bool playerCharged {
        get {
            Attractor pa = this.playerAttractor;
            return (bool) pa && pa.charge == Charge.Negative && this.playerInFlyArea;
        }
    }

    public Vector3 target {
        get {
            return this.playerCharged
                ? Player.player.transform.position
                : (!this.useHomeTransform ? this.home : this.homeTransform.position);
        }
    }

    public float reducedSpeed {
        get {
            return this.speed * 0.4f;
        }
    }

    public float effectiveSpeed {
        get {
            // Full speed at 3 units from the player, reduced speed at 12 or more. With speed 10 at
            // 7.5 units, InverseLerp gives 0.5 and the result is 7.
            return this.playerCharged ? Mathf.Lerp(this.reducedSpeed, this.speed, Mathf.InverseLerp(12f, 3f, (transform.position - this.target).magnitude)) : this.reducedSpeed;
        }
    }

    public void Awake ()
    {
        this.home = transform.position;
    }

    public void FixedUpdate ()
    {
        // skipCount counts 0 to 6, so steering runs once every seven FixedUpdate calls.
        if (skipCount == 6) {
            skipCount = 0;
            Vector3 toTarget = this.target - transform.position;
            this.deltaBias = toTarget.magnitude;
            float wobble = Random.Range(-5f, 5f);
            Quaternion towardTarget;
            Vector3 angles = transform.eulerAngles;
            angles.z = transform.eulerAngles.z + wobble;
            transform.eulerAngles = angles;
            towardTarget = Quaternion.FromToRotation(Vector3.right, toTarget);
            // The turn limit grows with distance. At 2 units, 2 * 1600 * Deg2Rad is about 55.9
            // degrees in one step. The nose is local +x, matching FromToRotation from
            // Vector3.right.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, towardTarget, this.deltaBias * 1600f * Mathf.Deg2Rad);
            angles = transform.eulerAngles;
            // x and y Euler angles are zeroed so the flier only rotates in the 2D plane.
            angles.x = 0;
            transform.eulerAngles = angles;
            angles = transform.eulerAngles;
            angles.y = 0;
            transform.eulerAngles = angles;
        } else {
            skipCount++;
        }
        // TransformPoint applies scale too, so the step length grows with the object's scale.
        transform.position = transform.TransformPoint(new Vector3(Time.fixedDeltaTime * this.effectiveSpeed, 0));
    }
}
