/*
 * Score crystal. After Bump throws it up with random spin, it waits until it touches something. It
 * is then pushed each frame toward its owner car on the horizontal plane, with a sideways
 * component that makes it curve. Once it has followed for 1.5 seconds, it returns itself to the
 * pool when close enough to the car; that reach grows with the car's scale.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 晶石 —— 增加分数的媒介，爆开之后向车体游走，最终会被回收，也就是所谓捡起来了……
/// </summary>
public class Spar : MonoBehaviour {

    private const float MAX_SPEED = 12;
    private const float PICK_DIS = 0.8f;
    private const float MIN_FOLLOW_TIME = 1.5f;

    private Rigidbody rbd;
    private bool landed;
    private float followTimeCounter;
    private float followTimer;

    /// <summary>
    /// 这个晶石属于哪个玩家
    /// </summary>
    public CarBase Owner {
        get {
            return owner;
        }
        set {
            owner = value;

            // The first spar for a car stores its instance material on the car; every spar uses
            // that one shared material, set to the car color.
            if (value != null) {
                // 设置正确的颜色
                var mrs = GetComponentsInChildren<MeshRenderer>(true);
                foreach (var mr in mrs) {
                    if (value.SparMaterial == null) {
                        value.SparMaterial = mr.material;
                    }
                    value.SparMaterial.color = value.CarColor;
                    mr.material = value.SparMaterial;
                }
            }
        }
    }

    /// <summary>
    /// 这个晶石的分数
    /// </summary>
    public int Score { get; set; }

    private CarBase owner;

    // 追踪的时候Fx之后的量
    private float followMag = 1;
    private float sideMag = 0.5f;

    void Awake() {
        rbd = GetComponent<Rigidbody>();
    }

    void OnEnable() {
        // Randomized per use so spars from one burst spread out: pull strength 0.65–1, sideways
        // weight 0.3–0.6, uniform scale 1–2.5.
        followMag = Random.Range(0.65f, 1);
        sideMag = Random.Range(0.3f, 0.6f);
        float magScale = Random.Range(1, 2.5f);
        this.transform.localScale = new Vector3(magScale, magScale, magScale);
        followTimer = 0;
        followTimeCounter = 0;
        landed = false;
    }

    void OnCollisionStay(Collision coll) {
        landed = true;
    }


    void OnCollisionEnter(Collision coll) {
        this.OnCollisionStay(coll);
    }


    void Update() {

        // Nothing moves toward the car until the first collision, so followTimer also starts
        // counting only after landing.
        if (Owner == null || !landed) {
            return;
        }

        float dt = Time.deltaTime;
        if (rbd.velocity.magnitude > MAX_SPEED) {
            rbd.velocity = rbd.velocity.normalized * MAX_SPEED;
        }

        var dis = Owner.transform.position - transform.position;
        // Height is dropped so the pull stays horizontal.
        dis.y = 0;
        this.UpdateFollow(dt, dis);
        this.UpdatePick(dt, dis);

    }

    void UpdateFollow(float dt, Vector3 dis) {

        var forCross = dis.normalized;
        // Crossing with up gives a horizontal direction perpendicular to the car direction, which
        // bends the path into a curve.
        var crossDir = Vector3.Cross(forCross, Vector3.up);

        // The boost grows from 1 to 2.8 over the first 5 seconds after the pick window opens. At
        // 2.5 seconds it is 1 + 0.5 × 1.8 = 1.9.
        float timeMag = 1 + Mathf.Clamp01(followTimeCounter / 5) * 1.8f;

        rbd.AddForce((forCross + crossDir * sideMag).normalized * 60 * followMag * timeMag);

        followTimer += dt;

    }

    void UpdatePick(float dt, Vector3 dis) {

        if (followTimer < MIN_FOLLOW_TIME) {
            return;
        }

        // 计数
        followTimeCounter += dt;

        // Reach is 0.8 times the car's y scale: 0.8 at normal size, 1.6 for a car grown to 2.
        if (dis.magnitude < PICK_DIS + (owner.transform.localScale.y - 1) * PICK_DIS) {

            XGameObjectPool.Current.DestroyToPool(gameObject);

        }

    }


    public void Bump() {

        rbd.AddRelativeTorque(Random.insideUnitSphere * 250);
        var v = Random.insideUnitCircle;
        // Integer Random.Range gives a speed of 7, 8, 9 or 10. The y component of 2, against a
        // horizontal part of at most 1, keeps the launch at least about 63 degrees above
        // horizontal.
        rbd.velocity = new Vector3(v.x, 2, v.y).normalized * Random.Range(7, 11);

    }

}
