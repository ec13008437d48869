/*
 * Runs a cannon that replays its fire animation, spawns bullets from the shared pool, then waits
 * out a cooldown before it can play again. Start caches the Animator and fixes the world spawn
 * point from the offset. For several barrels it also fills the direction table that fire reads.
 * Update is a two-state machine: state 0 starts the animation once per cycle, and only waitState
 * moves it to state 1, where FireDelay elapses before state 0 returns. OnDrawGizmos repeats the
 * barrel math to preview the same directions.
 */
using UnityEngine;
using UnityEngine.Playables;

public class SimpleCanon : MonoBehaviour
{
    public bool CanFire;
    public GameObject Bullet;
    //使其可以從個體位置偏移
    public Vector2 Bullet_RespawnPoint;
    //發射延遲
    public float FireDelay;
    //發射角度
    public float Angle;
    //發射子彈數
    public int Iteration;
    //動畫速度控制
    public float Anime_Speed = 1f;
    public bool OnGizmos;
    //內部狀態
    int _canonState;
    //用來發射CD計時
    [Space, SerializeField] 
    float _timer;

    Animator _animeCanon;
    /// <summary>
    /// World position is computed once in Start, so bullets keep spawning there even if the cannon
    /// moves later.
    /// </summary>
    Vector2 _firePoint;
    /// <summary>
    /// One direction per barrel. With Iteration 1 the table stays unfilled, because fire uses the
    /// object's rotation instead; with Iteration 0 fire spawns nothing.
    /// </summary>
    Vector3[] _vec;

    private void OnEnable() {
        //設定初始發射狀態
        CanFire = true;
    }
    void Start() {

        _canonState = 0;
        _animeCanon = GetComponent<Animator>();
        _animeCanon.speed = Anime_Speed; //動畫控制

        //設定發射位置偏移
        _firePoint = transform.TransformPoint(Bullet_RespawnPoint);

        // The gizmo preview is switched off when play begins and draws only while this flag is
        // set.
        OnGizmos = false;

        //創造一個陣列儲存彈孔向量
        _vec = new Vector3[Iteration];

        //多孔發射向量計算
        if (Iteration > 1) {

            //initialize value
            float angle_0 = Angle * Mathf.Deg2Rad;
            float x_0 = Mathf.Cos(angle_0);
            float y_0 = Mathf.Sin(angle_0);
            Vector3 vec_0 = new Vector3(x_0, y_0);

            // vec_1 is opposite vec_0, so Vector2.Angle between them is always 180 and the last
            // barrel is one even step past the one before it.
            float angle_1 = (Angle + 180) * Mathf.Deg2Rad;
            float x_1 = Mathf.Cos(angle_1);
            float y_1 = Mathf.Sin(angle_1);
            Vector3 vec_1 = new Vector3(x_1, y_1);

            //取得共同單位角度
            float _angle = Vector2.Angle(vec_0, vec_1) / (Iteration - 1);

            //給予彈孔的向量
            for (int i = 0; i < Iteration; i++) {

                //值
                float x_value = 0;
                float y_value = 0;
                // Barrels step clockwise from Angle by 180/(Iteration-1) degrees. For example,
                // Angle 0 and Iteration 3 give a 90 degree step, so 0 and -90 here, and the last
                // slot takes vec_1 at 180.
                float angle_value = (Angle - i * _angle) * Mathf.Deg2Rad;

                // The last barrel is filled from vec_1 and return ends Start; nothing follows the
                // loop, so no later setup is skipped.
                if (i == Iteration - 1) {

                    _vec[Iteration - 1] = vec_1.normalized;
                    return;
                }

                //x和y軸值
                x_value = Mathf.Cos(angle_value);
                y_value = Mathf.Sin(angle_value);

                //設定單一向量(注意bullet要有自身轉動向量)
                Vector3 _localVec = new Vector3(x_value, y_value);

                //儲存單一向量
                _vec[i] = _localVec.normalized;
            }
        }
    }

    
    void Update() {


        //發射流程(狀態機)
        switch (_canonState) {

            // State 0 covers both waiting to fire and the firing clip itself; state 1 is the
            // cooldown, and no other value is assigned.
            case 0: //管口朝前

            //CD計算
            if (CanFire) { 
                 
                // Restarts the clip from normalized time 0 on layer 0; clearing CanFire stops the
                // clip being restarted every frame while state 0 lasts.
                _animeCanon.Play("anime_canon_simple", 0, 0f);
                CanFire = false;
            }   

            break;

            case 1://進入鎖入CD狀態

            //延遲器
            _timer += Time.deltaTime;

            // The cooldown resets the timer and re-arms CanFire, so the next frame in state 0
            // plays the animation again.
            if (_timer >= FireDelay) {

                CanFire = true;
                _timer = 0;
                _canonState = 0;
            }

           break;


        }   //State Machine

    }
    void fire() {

        //單一口
        if (Iteration == 1) {

            // With a single barrel the bullet takes the cannon's own rotation.
            Pool_Manager.Instance.Spawn(Bullet, _firePoint, transform.rotation);
        }
        
        //多口
        if (Iteration > 1) {

            for (int i = 0; i < Iteration; i++) {

                // LookRotation with up set to the reversed barrel vector turns the bullet so its
                // local down axis points along the barrel, matching the single-barrel preview ray
                // drawn along the transform's down.
                Pool_Manager.Instance.Spawn(Bullet, _firePoint, Quaternion.LookRotation(Vector3.forward, -1 * _vec[i]));

            }
        }



    }
    //發動鎖定try
    void waitState() {

        // Enters the cooldown; until this runs the machine stays in state 0 with CanFire false and
        // plays nothing more.
        _canonState = 1;
    }
    //gizmo等位
    private void OnDrawGizmos()
    {

        if (OnGizmos) {

            // Uses the live transform, unlike _firePoint, so the preview follows the object while
            // it is moved.
            Vector3 point = transform.TransformPoint(Bullet_RespawnPoint);

            //射向向量計算--------------------------------------
            if (Iteration > 1) {

                //initialize value
                float angle_0 = Angle * Mathf.Deg2Rad;
                float x_0 = Mathf.Cos(angle_0);
                float y_0 = Mathf.Sin(angle_0);
                Vector2 vec_0 = new Vector2(x_0, y_0);

                float angle_1 = (Angle + 180) * Mathf.Deg2Rad;
                float x_1 = Mathf.Cos(angle_1);
                float y_1 = Mathf.Sin(angle_1);
                Vector2 vec_1 = new Vector2(x_1, y_1);

                //取得共同單位角度
                float _angle = Vector2.Angle(vec_0, vec_1) / (Iteration - 1);

                //給予彈孔的向量
                for (int i = 0; i < Iteration; i++) {

                    //默認值
                    float x_value = 0;
                    float y_value = 0;
                    float angle_value = (Angle - i * _angle) * Mathf.Deg2Rad;

                    if (i == Iteration - 1) {

                        // Barrel rays are drawn at unit length; the single-barrel branch below
                        // draws 0.75.
                        Debug.DrawRay(point, vec_1, Color.yellow);
                        return;
                    }

                    //x和y軸值
                    x_value = Mathf.Cos(angle_value);
                    y_value = Mathf.Sin(angle_value);

                    //設定并顯示
                    Vector2 _vec = new Vector2(x_value, y_value);
                    Debug.DrawRay(point, _vec, Color.yellow);

                }

            }
            else { //單一射向
                Gizmos.color = Color.yellow;
                
                Gizmos.DrawWireSphere(point, 0.07f);

                Debug.DrawRay(point, (transform.TransformDirection(Vector2.down)) * 0.75f);
            }

            //--------------------------------------------------


        }

    }
}
