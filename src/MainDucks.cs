/*
 * Moves one background sprite across the scene and scales it by height so it seems farther away
 * when higher. StartDoMove sends it right toward Enums.EnemyMobOutPos on a fixed row. While
 * isPlaying is set, FixedUpdate puts it back at Enums.myMobOutPos each time it arrives.
 * DoRandomDespawn switches it to a faster exit toward the left edge at a random height, and the
 * object then deactivates itself.
 */
using UnityEngine;

public class MainDucks : MonoBehaviour
{

    SpriteRenderer myRender;
    Transform myBody;
    float myShadowDefault;
    Transform myShadow;

    public Transform myTransform;

    Vector3 targetPos;

    public float myY;

    public bool isPlaying = false;

    float speed;
    float OutSpeed;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        myBody = myTransform.Find("Body");
        myRender = myBody.GetComponent<SpriteRenderer>();
        myShadow = myTransform.Find("Shadow");
        myShadowDefault = myShadow.localScale.x;
        // Speeds are rolled once per object: 1–4 units/s while cruising and 5–11 units/s while
        // leaving.
        speed = UnityEngine.Random.Range(1f, 4f);
        OutSpeed = UnityEngine.Random.Range(5f, 11f);
    }

    private void OnEnable()
    {
        myBody.rotation = Quaternion.Euler(0, 0, 0);
    }

    void Update()
    {
        // Lower sprites get higher sorting orders and draw in front. For example, y = 12.34 gives
        // −1234, and y = 13 gives −1300.
        myRender.sortingOrder = -(Mathf.RoundToInt(myTransform.position.y * 100));  //친구들 Render

        //Lerp.. ( 시작값, 끝값, t) t는 0~1f의 값.
        float temp_size = 1 - Mathf.InverseLerp(Enums.SpawnMinY, Enums.SpawnMaxY, myTransform.position.y);//새와 그림자의 사이즈변화값
        temp_size = temp_size * 0.75f;

        float _spawnValue = 0.5f + temp_size;  //실제 스케일변화량

        // Reads the scale from before this frame's assignment below.
        float _shadowSize = myTransform.localScale.x * myShadowDefault; //값을 임시저장해놓고. spawvalue계산해서 받아온다.

        myTransform.localScale = new Vector3(_spawnValue, _spawnValue, 1f);  //새 값 대입
        myShadow.localScale = new Vector3(_shadowSize, _shadowSize, 1f); //그림자 변화를 새의변화에서 다가져옴
    }

    void FixedUpdate()
    {
        if (isPlaying)
        {
            if (Vector2.Distance(myTransform.position, targetPos) >= 0.1f)
            {
                myTransform.position = Vector3.MoveTowards(myTransform.position, targetPos, Time.fixedDeltaTime * speed);
            }
            else
            {
                // Back to the left edge on the same row, so the crossing repeats.
                myTransform.position = new Vector2(Enums.myMobOutPos, myY);  //스폰돌아감
            }
        }
        else
        {
            if (Vector2.Distance(myTransform.position, targetPos) >= 0.1f)
            {
                myTransform.position = Vector3.MoveTowards(myTransform.position, targetPos, Time.fixedDeltaTime * OutSpeed);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void StartDoMove(float yPos)
    {
        isPlaying = true;
        myTransform.rotation = Quaternion.Euler(0, 0, 0);
        myY = yPos;
        targetPos = new Vector3(Enums.EnemyMobOutPos, myY, 0);
    }

    public void DoRandomDespawn()
    {
        isPlaying = false;
        // The exit height is 11.5–14. The body turns 180° about y when the target is to the left;
        // OnEnable undoes that turn for the next use.
        targetPos = new Vector3(Enums.myMobOutPos, UnityEngine.Random.Range(Enums.SpawnMinY, 14f), 0);
        if(targetPos.x < myTransform.position.x)
        {
            myBody.rotation = Quaternion.Euler(0, 180, 0);
        }
    }
}
