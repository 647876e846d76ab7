/*
 * Drives one fighting unit on either side of a battle, from spawn until despawn. EnemyInit or Init
 * sets the unit's side and starts a walk toward a target X. After that, FixedUpdate runs a small
 * state machine: WALKING until the unit arrives, then IDLE, and FIGHTING once SetFightMode is
 * called. Update adds depth sorting and perspective scaling on every frame. Player units strike
 * when a target is in range, and HitEnemyMob settles each clash by comparing HP with damage. It
 * reports the HP each side loses to StageManager and calls Die, which takes the unit out of its
 * StageManager side list and despawns it after a DOTween fall-and-fade. Those side lists are the
 * shared state that every unit reads to pick targets and to detect the end of a fight.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{

    /// <summary>
    /// Decides which StageManager list the unit belongs to, which side it targets, which way it
    /// faces when idle, and whether it strikes at all, since only non-enemy units call Hit. Init
    /// sets it to false and EnemyInit sets it to true.
    /// </summary>
    [SerializeField] private bool isEnemyMonster;

    /// <summary>
    /// InitMyHp passes this to StageManager.returnBonusHP, so it must be set before that call.
    /// </summary>
    public int MyMobIndex; //지금 내 핸드셋 속 몇번째 몹인지

    /// <summary>
    /// The behaviour state that FixedUpdate reads on every step. The init methods set it to
    /// WALKING; arriving or calling SetIdle sets IDLE; SetFightMode sets FIGHTING.
    /// </summary>
    [SerializeField] private MobStats currentStats;

    private SpriteRenderer myRender;
    private Transform myBody;
    private Transform myShadow;
    public Transform myTransform;

    public float TargetX;

    /// <summary>
    /// These speeds are rolled per instance in Awake, so units move out of step with each other.
    /// speed is used to walk to the init target, FightSpeed to close on a target, backSpeed to
    /// return while idle, and rotSpeed to turn the body.
    /// </summary>
    private float speed;
    private float FightSpeed = 2f;
    private float backSpeed;
    private float rotSpeed;

    /// <summary>
    /// myHP is kept equal to myDamage, so a unit hits as hard as its remaining HP. The init methods
    /// set both together, and so does each fight branch that leaves a unit alive.
    /// </summary>
    public int myHP; //내정보 피
    public int myDamage; // 내정보 공격력
    /// <summary>
    /// The pause between a player unit's strikes. With Unity's default 0.02 s fixed step, the
    /// countdown goes from 0.01 to -0.01 on the next step, and the unit strikes on the step after
    /// that, so it strikes about every other step.
    /// </summary>
    private float hitCoolTimeMax = 0.01f;
    /// <summary>
    /// The point the unit walks to while WALKING and returns to while IDLE. Its Y is the unit's Y
    /// at the moment of init.
    /// </summary>
    public Vector3 targetPosition;
    public Monster targetMonster;
    public bool isAlive;

    /// <summary>
    /// The knock-back applied to Body's local X on a hit. FixedUpdate then eases it back to zero.
    /// </summary>
    private float HitOffsetX = 0.5f;
    public float currentHitCoolTime;

    /// <summary>
    /// The Shadow's starting X scale. Update multiplies it by Body's X scale on every frame.
    /// </summary>
    private float myShadowDefault;
    /// <summary>
    /// Melee reach: player units strike within this distance, and enemy units stop closing in once
    /// inside it.
    /// </summary>
    private float range = 1f;

    /// <summary>
    /// Caches the Body and Shadow children, which this object must have, and rolls the per-instance
    /// speeds. The FightSpeed roll replaces the field's 2f default.
    /// </summary>
    void Awake()
    {
        myTransform = GetComponent<Transform>();
        myBody = myTransform.Find("Body");
        myRender = myBody.GetComponent<SpriteRenderer>();
        myShadow = myTransform.Find("Shadow");
        myShadowDefault = myShadow.localScale.x;
        speed = UnityEngine.Random.Range(3f, 6f);
        FightSpeed = UnityEngine.Random.Range(1f, 1.5f);
        backSpeed = UnityEngine.Random.Range(2f, 3.5f);
        rotSpeed = UnityEngine.Random.Range(7f, 9f);
    }

    void Update()
    {
        if (!isAlive) return;

        // Units lower on screen draw in front: y = -1.5 gives order 150, and y = 2 gives -200.
        // This replaces the coarser order set by the init methods.
        myRender.sortingOrder = -Mathf.RoundToInt(myTransform.position.y * 100f);
        // InverseLerp clamps y into 0..1 between the spawn bounds, so the scale runs from 1.25 at
        // SpawnMinY down to 0.5 at SpawnMaxY. Halfway between them gives 0.5 + 0.375 = 0.875.
        float pers = (1f - Mathf.InverseLerp(Enums.SpawnMinY, Enums.SpawnMaxY, myTransform.position.y)) * 0.75f;
        float tpers = 0.5f + pers;

        // The yo-yo tween changes only Body's Y scale, so this product normally stays at the
        // shadow's default X scale.
        float shadowScale = myBody.transform.localScale.x * myShadowDefault;
        myTransform.localScale = new Vector3(tpers, tpers, 1f);
        myShadow.localScale = new Vector3(shadowScale, shadowScale, 1f);
    }

    void FixedUpdate()
    {
        if (!isAlive) return;

        // Eases any knock-back offset left by HitEnemyMob back to Body's rest position, closing 11
        // × the fixed step of the remaining gap on each step.
        if (myBody.localPosition != Vector3.zero)
        {
            myBody.localPosition = Vector3.Lerp(myBody.localPosition, Vector3.zero, Time.fixedDeltaTime * 11f);
        }

        if (currentStats.Equals(MobStats.IDLE))
        {
            // An idle unit drifts back to targetPosition, facing the way it moves. Once within
            // 0.1, it turns to its side's default facing: 180° yaw for enemies and 0° for players.
            if (Vector2.Distance(myTransform.position, targetPosition) >= 0.1f)
            {
                bool isRight = targetPosition.x > myTransform.position.x;
                myTransform.position = Vector3.MoveTowards(myTransform.position, targetPosition, Time.fixedDeltaTime * backSpeed);
                myBody.rotation = Quaternion.Lerp(myBody.rotation, Quaternion.Euler(0f, isRight ? 0 : 180, myBody.rotation.z), Time.fixedDeltaTime * rotSpeed);
            }
            else
            {
                myBody.rotation = Quaternion.Lerp(myBody.rotation, Quaternion.Euler(0f, isEnemyMonster ? 180 : 0, myBody.rotation.z), Time.fixedDeltaTime * rotSpeed);
            }

        }
        else if (currentStats.Equals(MobStats.WALKING))
        {
            // MoveTowards lands exactly on the target, so this check ends the walk, and
            // ArrivedTargetPos then switches the unit to IDLE.
            if (myTransform.position != targetPosition)
            {
                myTransform.position = Vector3.MoveTowards(myTransform.position, targetPosition, Time.fixedDeltaTime * speed);
            }
            else
            {
                ArrivedTargetPos();
            }
        }
        else if (currentStats.Equals(MobStats.FIGHTING))
        {
            // A missing or dead target costs one step: FindTarget picks a new one, and movement
            // resumes on the next step.
            if (targetMonster == null)
            {
                FindTarget();
                return;
            }
            if (targetMonster.isAlive == false)
            {
                FindTarget();
                return;
            }
            bool isRight = targetMonster.myTransform.position.x > myTransform.position.x;
            myBody.rotation = Quaternion.Lerp(myBody.rotation, Quaternion.Euler(0f, isRight ? 0 : 180, myBody.rotation.z), Time.fixedDeltaTime * rotSpeed);

            // Enemy units only advance until they are within range. The clash itself is resolved
            // from the player unit's side.
            if (isEnemyMonster)
            {
                if (Vector3.Distance(myTransform.position, targetMonster.myTransform.position) >= range)
                {
                    myTransform.position = Vector3.MoveTowards(myTransform.position, targetMonster.myTransform.position, Time.fixedDeltaTime * FightSpeed);
                }
            }
            else
            {
                // A player unit counts the cooldown down while in range and strikes once it
                // reaches zero or below. Because the init methods reset it to 0, the first contact
                // strikes at once.
                if (Vector3.Distance(myTransform.position, targetMonster.myTransform.position) <= range)
                {
                    if (currentHitCoolTime > 0)
                    {
                        currentHitCoolTime -= Time.fixedDeltaTime * 1f;
                    }
                    else
                    {
                        currentHitCoolTime = hitCoolTimeMax;
                        Hit();
                    }
                }
                else
                {
                    myTransform.position = Vector3.MoveTowards(myTransform.position, targetMonster.myTransform.position, Time.fixedDeltaTime * FightSpeed);
                }
            }

        }
    }

    void ArrivedTargetPos()
    {
        if (!currentStats.Equals(MobStats.IDLE))
        {
            currentStats = MobStats.IDLE;
        }
    }


    /// <summary>
    /// Calling RemoveInList again is harmless because it checks membership first. The transform is
    /// then handed to StageManager.DoDespawn.
    /// </summary>
    public void SetDespawn()
    {
        RemoveInList();
        StageManager.DoDespawn(myTransform);
    }

    /// <summary>
    /// Picks a target at once instead of waiting for the next FixedUpdate.
    /// </summary>
    public void SetFightMode()
    {
        currentStats = MobStats.FIGHTING;

        FindTarget();
    }

    /// <summary>
    /// Asks StageManager for a target from the other side's list. If that list is empty, the first
    /// unit to notice sets CheckedFinish and calls OnFightFinished, so the fight end fires only
    /// once. targetMonster keeps its old value, so FixedUpdate calls this again on every step, but
    /// the flag blocks any repeat.
    /// </summary>
    void FindTarget()
    {

        if (isEnemyMonster)
        {
            if (StageManager.Instance.currentSpawnedMyMonster.Count > 0)
            {
                targetMonster = StageManager.Instance.returnClosePlayerMob(myTransform);
            }
            else
            {
                {
                    if (!StageManager.Instance.CheckedFinish)
                    {
                        StageManager.Instance.CheckedFinish = true;
                        StageManager.Instance.OnFightFinished();
                    }
                }
            }
        }
        else
        {
            if (StageManager.Instance.currentSpawnedEnemyMonster.Count > 0)
            {
                targetMonster = StageManager.Instance.returnCloseEnemyMob(myTransform);
            }
            else
            {
                {
                    if (!StageManager.Instance.CheckedFinish)
                    {
                        StageManager.Instance.CheckedFinish = true;
                        StageManager.Instance.OnFightFinished();
                    }
                }
            }
        }
    }

    void Hit()
    {
        HitEnemyMob(targetMonster);
    }

    /// <summary>
    /// In IDLE, FixedUpdate walks the unit back to targetPosition at backSpeed.
    /// </summary>
    public void SetIdle()
    {
        currentStats = MobStats.IDLE;
    }

    /// <summary>
    /// Stops Body's tweens, including the endless yo-yo started by the init methods.
    /// </summary>
    public void OnDespawned()
    {
        myBody.DOKill();
    }

    /// <summary>
    /// Settles a clash in one call, and both units flash red and fade back to white over 0.3 s. If
    /// this unit's HP exceeds the target's damage, the target dies. For example, with myHP 10
    /// against a target whose HP and damage are both 4: the target dies, myHP and myDamage become
    /// 6, and each side's total drops by 4.
    /// </summary>
    public void HitEnemyMob(Monster target)
    {

        bool myMonhIsRight = targetMonster.myTransform.position.x < 0;
        bool enemyMonhIsRight = myTransform.position.x < 0;
        // Killing the existing colour tweens first stops an earlier fade from overriding the new
        // red flash.
        myRender.DOKill();
        targetMonster.myRender.DOKill();

        myRender.color = Color.red;
        targetMonster.myRender.color = Color.red;
        myRender.DOColor(Color.white, 0.3f);
        targetMonster.myRender.DOColor(Color.white, 0.3f);


        if (myHP > target.myDamage)
        {
            SoundManager.Instance.OnHitEnemy();
            StageManager.Instance.SetEnemyAllHP(false, target.myHP);
            target.myHP -= target.myHP;
            myHP -= target.myDamage;
            StageManager.Instance.SetMyAllHP(false, target.myDamage);
            myDamage = myHP;
            // Clearing the target before target.Die makes the next FixedUpdate call FindTarget.
            targetMonster = null;
            target.Die();
            myBody.localPosition = new Vector2(myMonhIsRight ? -HitOffsetX : HitOffsetX, myBody.localPosition.y);
        }
        else if (myHP < target.myDamage)
        {
            // Here this unit loses. For example, with myHP and myDamage 3 against a target at HP
            // 8: this side's total drops by 3, the target's HP and damage become 5, the enemy
            // total drops by 3, and this unit dies. SetMyAllHP runs before myHP is zeroed, so it
            // receives the full 3.
            SoundManager.Instance.OnHitEnemy();
            StageManager.Instance.SetMyAllHP(false, myHP);
            myHP -= myHP;
            target.myHP -= myDamage;
            target.myDamage = target.myHP;
            StageManager.Instance.SetEnemyAllHP(false, myDamage);
            target.targetMonster = null;
            target.myBody.localPosition = new Vector2(enemyMonhIsRight ? HitOffsetX : -HitOffsetX, target.myBody.localPosition.y);
            Die();
        }
        else
        {
            // With equal HP and damage, both units die. Both have left their lists by the time
            // FindTarget runs, so if the opposing list is now empty, it can trigger
            // OnFightFinished.
            SoundManager.Instance.OnHitBoth();
            myBody.localPosition = new Vector2(myMonhIsRight ? -HitOffsetX : HitOffsetX, 0f);
            target.myBody.localPosition = new Vector2(enemyMonhIsRight ? HitOffsetX : -HitOffsetX, target.myBody.localPosition.y);
            StageManager.Instance.SetEnemyAllHP(false, myDamage);
            StageManager.Instance.SetMyAllHP(false, target.myDamage);
            target.Die();
            Die();
            FindTarget();
        }

    }

    /// <summary>
    /// Marking the unit dead at once makes Update, FixedUpdate and other units' target checks skip
    /// it. Leaving the list before the animation means FindTarget never picks it. Body then slides
    /// to local X 0 over 0.3 s, tips 90° on Z with a bounce over 1 s and fades out over 0.5 s, so
    /// despawn comes about 1.8 s later.
    /// </summary>
    public void Die()
    {
        isAlive = false;
        myBody.DOKill();
        RemoveInList();
        myBody.DOLocalMoveX(0f, 0.3f).OnComplete(() =>
      {
          var isRight = Quaternion.Angle(myBody.rotation, Quaternion.Euler(0f, 180f, 0f)) < 90f;
          myBody.DOLocalRotate(new Vector3(0f, myBody.rotation.y, isRight ? -90 : 90), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce).OnComplete(() =>
           {
               myRender.DOKill();
               myRender.DOFade(0f, 0.5f).OnComplete(() =>
              {
                  SetDespawn();
              });

           });
      });

    }


    /// <summary>
    /// Drops this unit from its side's list, which holds the candidates FindTarget draws from and
    /// whose emptiness ends the fight.
    /// </summary>
    void RemoveInList()
    {
        if (isEnemyMonster)
        {
            if (StageManager.Instance.currentSpawnedEnemyMonster.Contains(this))
            {
                StageManager.Instance.currentSpawnedEnemyMonster.Remove(this);
            }
        }
        else
        {
            if (StageManager.Instance.currentSpawnedMyMonster.Contains(this))
            {
                StageManager.Instance.currentSpawnedMyMonster.Remove(this);
            }
        }
    }

    //세이브 했던 핸드셋 불러오기
    public void Saved_InitMyHP(int hp)
    {
        // Restores a saved HP, sets damage equal to it and adds it to the side total, with the
        // flag true as in InitMyHp.
        myHP = hp;
        myDamage = myHP;
        StageManager.Instance.SetMyAllHP(true, myHP);
    }
    //초기화
    public void InitMyHp(int scoringIndex) //적몹이라면 해당 라운드를 가리킴(scoringIndex)
    {
        // For enemies, scoringIndex indexes ScoringPoints and must lie within that array.
        if (isEnemyMonster)
        {
            // This branch depends on isEnemyMonster, so EnemyInit must run before this call.
            myHP = StageManager.Instance.ScoringPoints[scoringIndex];
            myDamage = myHP;
            StageManager.Instance.SetEnemyAllHP(true, myHP);
        }
        else
        {
            // Player HP comes from returnBonusHP for MyMobIndex, so Init and MyMobIndex must both
            // be set first.
            myHP = StageManager.Instance.returnBonusHP(MyMobIndex);
            myDamage = myHP;
            StageManager.Instance.SetMyAllHP(true, myHP);
        }
    }

    /// <summary>
    /// Readies a player unit. It becomes alive and WALKING toward (targetX, current Y), and its
    /// cooldown is set to 0 so its first contact strikes at once.
    /// </summary>
    public void Init(float targetX)
    {
        isAlive = true;
        currentStats = MobStats.WALKING;
        targetPosition = new Vector3(targetX, myTransform.position.y, 0f);

        isEnemyMonster = false;
        myTransform.localScale = Vector3.one;
        myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);

        currentHitCoolTime = 0f;

        // A coarse order that the next Update replaces with -round(y × 100).
        myRender.sortingOrder = Mathf.RoundToInt(myTransform.position.y) * 10;
        myRender.color = Color.white;
        myBody.rotation = Quaternion.Euler(0f, 0f, 0f);
        myBody.localPosition = Vector3.zero;
        myBody.localScale = Vector3.one;
        // An endless yo-yo of Body's Y scale between 1 and 1.1, at 0.4 s per leg. Die and
        // OnDespawned kill it, and the next init starts a fresh one.
        myBody.DOScaleY(1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
    /// <summary>
    /// The same reset as Init, but it marks the unit as an enemy and turns Body to 180° yaw, the
    /// opposite of player units.
    /// </summary>
    public void EnemyInit(float targetX)
    {
        isAlive = true;
        currentHitCoolTime = 0f;
        myTransform.localScale = Vector3.one;
        currentStats = MobStats.WALKING;
        targetPosition = new Vector3(targetX, myTransform.position.y, 0f);
        isEnemyMonster = true;
        myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
        myRender.sortingOrder = Mathf.RoundToInt(myTransform.position.y) * 10;
        myRender.color = Color.white;
        myBody.rotation = Quaternion.Euler(0f, 180f, 0f);
        myBody.localPosition = Vector3.zero;
        myBody.localScale = Vector3.one;
        myBody.DOScaleY(1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

}
