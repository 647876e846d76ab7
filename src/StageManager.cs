/*
 * Runs each stage as a block puzzle followed by a monster battle. OnStartGame spawns the block
 * grid and the enemy monsters. Update turns a first tap into a selection and a second tap on that
 * selection into DoBomb. Each pop pays gold and score, spawns a player monster and compacts the
 * columns. When no block's lastCheck is false, DoFight switches every monster to fight mode, and
 * OnFightFinished → DelayFinished → OnGameFinished advances or resets the stage and saves it.
 * Awake must run before any GameManager event fires, since it subscribes the handlers and sets
 * Instance.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using EZ_Pooling;
using Percent;

public class StageManager : MonoBehaviour {

    public static StageManager Instance;
    /// <summary>
    /// Every block currently on the board; OnStartGame clears it, SpawnLine fills it, and AddByList
    /// and RemoveByList keep it free of duplicates.
    /// </summary>
    public List<Block> currentSpawnedBlock = new List<Block>();
    /// <summary>
    /// The connected group picked by the last tap; its count is the pop size used for gold, score
    /// and the spawned monster level.
    /// </summary>
    public List<Block> currentSelecetedBlocks = new List<Block>();
    /// <summary>
    /// One list per column, and the list's index is the column. ResetBallLines rewrites these lists
    /// to compact the board.
    /// </summary>
    public List<List<Block>> AllBlockListByX = new List<List<Block>>();

    public MainDucks[] ducks;
    public TutoHand TutorialFinger;
    public int CurrentStage;
    public int Score;
    public int currentTargetScore;

    [Header ("AboutMonster")]
    public List<Monster> currentSpawnedMyMonster = new List<Monster> ();
    public List<Monster> currentSpawnedEnemyMonster = new List<Monster> ();
    public Transform BreakPoint;

    /// <summary>
    /// Indexed [x, y] and rebuilt as 10×10 on every OnStartGame, so SpawnLine can fill at most ten
    /// rows of at most ten columns.
    /// </summary>
    public Block[,] BlockGrid;
    public MyBlockType currentSelectedBlockType;

    public Transform[] particleObjects;
    public Transform [] MobArray;
    public bool CheckedFinish = false;
    public bool isMoving;
    public Block[] BlockObjects;
    /// <summary>
    /// While above zero, Update ignores input and DoBomb waits before running FinishChecking.
    /// </summary>
    public int MovingCount;

    List<Block> Block_Line_1 = new List<Block>();
    List<Block> Block_Line_2 = new List<Block>();
    List<Block> Block_Line_3 = new List<Block>();
    List<Block> Block_Line_4 = new List<Block>();
    List<Block> Block_Line_5 = new List<Block>();
    List<Block> Block_Line_6 = new List<Block>();
    List<Block> Block_Line_7 = new List<Block>();
    List<Block> Block_Line_8 = new List<Block>();
    List<Block> Block_Line_9 = new List<Block>();
    List<Block> Block_Line_10 = new List<Block>();

    public Camera mainCam;
    LayerMask mask;
    /// <summary>
    /// The row SpawnLine fills next; it is reset to 0 in OnStartGame and grows by one per row.
    /// </summary>
    int yPos;

    /// <summary>
    /// Upper bound for a player monster's Init position; SpawnMob and SpawnSavedMob subtract 0.05
    /// per MyMobIndex from it.
    /// </summary>
    float RightMax = 3.5f;

    /// <summary>
    /// ScoringPoints[i] = ReturnScore(i + 1), e.g. [5, 20, 60, 80, 125, 180, ...]; it is used as
    /// enemy cost in SetTargetScore and as base HP in returnBonusHP.
    /// </summary>
    public int[] ScoringPoints; //해당 인덱스의 몬스터가 나올 점수

    public AnimationCurve ac;
    public Color ClearColor;

    public int myAllHP = 0;
    public int enemyAllHP = 0;

    bool checkedClear = false;
    public bool isClear = false;

    // 기본 정렬용
    Transform sortOrigin;

    void Awake()
    {
        Instance = this;
        GameManager.OnStartGame += OnStartGame;
        GameManager.OnGameFinished += OnGameFinished;
        GameManager.OnSceneReset += OnSceneReset;
        GameManager.OnJoinGame += OnJoinGame;
        SetBreakPoint(false);

        // Bit mask of the "Block" layer only, so the tap raycast in Update ignores every other
        // collider.
        mask = 1 << LayerMask.NameToLayer ("Block");

        // 리스트 순서로 X순서 정하기
        AllBlockListByX.Add (Block_Line_1);
        AllBlockListByX.Add (Block_Line_2);
        AllBlockListByX.Add (Block_Line_3);
        AllBlockListByX.Add (Block_Line_4);
        AllBlockListByX.Add (Block_Line_5);
        AllBlockListByX.Add (Block_Line_6);
        AllBlockListByX.Add (Block_Line_7);
        AllBlockListByX.Add (Block_Line_8);
        AllBlockListByX.Add (Block_Line_9);
        AllBlockListByX.Add (Block_Line_10);

        // Filled once here, so ReturnScore must not change at run time without refilling this
        // array.
        ScoringPoints = new int[Enums.ALL_BLOCKS_MAX];
	    for (int i = 0; i < Enums.ALL_BLOCKS_MAX; i++)
		{
            ScoringPoints[i] = ReturnScore(i + 1);
		}
    }

    void OnJoinGame()
    {
        //에소 확인
        if (DataManager.SavedStage.Equals(0)) //10판 에소가 없을때
        {
            Debug.Log("세이브 데이타 없어요");
            return; //끝내버림
        }
        isClear = false;
        GameManager.GameStarted = false;

        CurrentStage = DataManager.SavedStage; //현재 스테이지를 에소에서 가져옴

        enemyAllHP = 0;
        myAllHP = 0;

        //몬스터 생성
        for (int i = 0; i < DataManager.SavedMobCount; i++)
		{
            // Player monsters come back with their saved HP, and GameManager.OnStartGame then runs
            // this class's OnStartGame to build the board and the enemies.
            SpawnSavedMob(DataManager.MobLevels[i],DataManager.MobHPS[i]);
		}
        GameManager.OnStartGame();
    }

    void OnSceneReset()
    {
        RealeaseSelected();
        GameManager.GameStarted = false;
        GameManager.GameStats = GameSceneStats.FINISHED;
        CurrentStage = 0;

        enemyAllHP = 0;
        myAllHP = 0;
        isClear = false;


        // The lists are walked back to front, so each loop stays valid if Die or DoDespawn removes
        // the entry from its list.
        for (int i = currentSpawnedEnemyMonster.Count - 1; i >= 0; i--)
        {
            currentSpawnedEnemyMonster[i].Die();
        }

        for (int i = currentSpawnedMyMonster.Count - 1; i >= 0; i--)
        {
            currentSpawnedMyMonster[i].Die();
        }


        for (int i = currentSpawnedBlock.Count - 1; i >= 0; i--)
        {
            DoDespawn(currentSpawnedBlock[i].myTransform);
        }

        SetScore(0);
        UIManager.Instance.SetMyScoreText(Score);
    }

    void Update () {
        if (!GameManager.GameStarted) {
            return;
        }

        if (UIManager.Instance.needWating) //UI가 로딩중일땐 패스
        {
            return;
        }

        // MovingCount decides input locking, so taps are dropped while any block is still moving.
        isMoving = MovingCount > 0;
        if (isMoving) {
            return;
        }

        if (Input.GetMouseButtonDown (0)) {
            // A zero-direction 2D raycast acts as a point test: it reports the Block-layer
            // collider under the tapped world point.
            Vector3 point = mainCam.ScreenToWorldPoint (Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast (point, Vector2.zero, Mathf.Infinity, mask);
            if (hit.collider != null) {
                Block block = hit.collider.gameObject.GetComponent<Block> ();
                // A second tap on a block of the current selection pops the whole group; a tap
                // anywhere else replaces the selection.
                if (block.isSelected) {
                    StartCoroutine (DoBomb ());
                    UIManager.Instance.ShowOverlay (false, 0);

                } else {
                    if (currentSelecetedBlocks.Count != 0)
                    {
                        RealeaseSelected ();
                        block.FindSelectedBlocks ();
                    }
                    else 
                    {
                        block.FindSelectedBlocks ();
                    }
                    int popCount = returnPopCount ();
                    // The overlay only appears for groups of two or more, e.g. a 3-block group
                    // shows 3, a single block hides it.
                    UIManager.Instance.ShowOverlay (popCount > 1, popCount);
                }
            }
        }
    }

    void FinishChecking()
    {
        // An empty board goes straight to the fight. Otherwise the fight starts only if every
        // block's lastCheck returns true; one false result keeps the puzzle going.
        if (currentSpawnedBlock.Count == 0) {
            StartCoroutine (DoFight ());
            return;
        }
        for (int i = currentSpawnedBlock.Count - 1; i >= 0; i--) {
            if (!currentSpawnedBlock [i].lastCheck ()) {
                return;
            }
        }
        
        StartCoroutine (DoFight ()); //DoFight
    }

    public void SetMyAllHP(bool tru, int hp) 
    {
        // true adds hp and false subtracts it; the UI shows the running total, not the change.
        if (tru)
        {
            myAllHP = myAllHP + hp;
        }
        else 
        {
            myAllHP = myAllHP - hp;
        }

        UIManager.Instance.SetMyScoreText (myAllHP);
    }

    public void SetEnemyAllHP(bool tru, int hp) 
    {
        if (tru)
        {
            enemyAllHP = enemyAllHP + hp;
        }
        else 
        {
            enemyAllHP = enemyAllHP - hp;
        }

        UIManager.Instance.SetEnemyScoreText (enemyAllHP);
    }

    IEnumerator DoFight()
    {
        UIManager.Instance.SetFightImage (true);
        yield return new WaitForSeconds(0.5f);
        // The bar is shaken, then collapsed through SetBreakPoint(false), whose width tween starts
        // after 0.5 s and lasts 1 s.
        BreakPoint.DOShakePosition (1f, 1f, 10);
        SetBreakPoint (false);

        yield return new WaitForSeconds(2f);
        // Game state changes to FIGHTING only after the 2.5 s of lead-in, and only then do the
        // monsters switch to fight mode.
        GameManager.GameStats = GameSceneStats.FIGHTING;
        for (int i = 0; i < currentSpawnedMyMonster.Count; i++)
		{
            currentSpawnedMyMonster[i].SetFightMode ();
        }
        for (int i = 0; i < currentSpawnedEnemyMonster.Count; i++)
        {
            currentSpawnedEnemyMonster[i].SetFightMode ();
        }
    }

    public void SetBreakPoint(bool tru)
    {
        // Running tweens are killed first, so an open and a close tween never fight over the
        // scale.
        BreakPoint.DOKill ();
        if (tru) {
            BreakPoint.DOScaleX(1f,1f).SetEase(Ease.OutBack);
        } else {
            BreakPoint.DOScaleX(0f,1f).SetDelay(0.5f);
        }
    }

    public void OnFightFinished()
    {
        StartCoroutine (DelayFinished ());
    }

    IEnumerator DelayFinished()
    {
        GameManager.GameStarted = false;
        GameManager.GameStats = GameSceneStats.FINISHED;
        // The stage counts as cleared only if no enemy monster is left at the moment the fight
        // ends.
        isClear = currentSpawnedEnemyMonster.Count.Equals (0);

        yield return new WaitForSeconds (1.5f);

        for (int i = currentSpawnedMyMonster.Count - 1; i >= 0; i--)
        {
            currentSpawnedMyMonster[i].SetIdle ();
        }

        for (int i = currentSpawnedEnemyMonster.Count - 1; i >= 0; i--)
        {
            currentSpawnedEnemyMonster[i].SetIdle ();
        }


        yield return new WaitForSeconds (2f);

        // This invokes the GameManager event, which reaches OnGameFinished in this class through
        // the subscription made in Awake.
        GameManager.OnGameFinished ();
    }

    void OnStartGame()
    {
        GameManager.GameStats = GameSceneStats.PUZZLE;
        // The break point opens here and collapses again in DoFight, marking the puzzle phase.
        SetBreakPoint (true);


        //남아있는 적 엔티티가 있다면 숨겨준다
        if (currentSpawnedEnemyMonster.Count > 0)
        {
            for (int i = currentSpawnedEnemyMonster.Count - 1; i >= 0; i--)
            {
                // Enemies left over, e.g. from a lost fight, are despawned before SetTargetScore
                // spawns the new set.
                currentSpawnedEnemyMonster[i].SetDespawn();
            }
        }

        CheckedFinish = false;
        isClear = false;
        isMoving = false;
        // Board state is rebuilt from scratch, and CurrentStage must already hold the new stage
        // because SetTargetScore reads it.
        BlockGrid = new Block[10,10];
        GameManager.GameStarted = true;
        yPos = 0;

        currentSpawnedBlock.Clear ();
        currentSelecetedBlocks.Clear ();

        SpawnMapsOnStart ();
        SetTargetScore ();
        SetStage ();
    }

    void SetStage()
    {
        UIManager.Instance.SetStageText ();
    }

    public void AddByList(Block block)
    {
        if (!currentSpawnedBlock.Contains (block)) 
        {
            currentSpawnedBlock.Add (block);
        }

        // block.myX indexes the ten column lists, so it must be 0 through 9.
        if (!AllBlockListByX [block.myX].Contains (block)) 
        {
            AllBlockListByX [block.myX].Add (block);
        }
    }

    public void RemoveByList(Block block)
    {
        if (currentSpawnedBlock.Contains (block)) 
        {
            currentSpawnedBlock.Remove (block);
        }
        if (AllBlockListByX [block.myX].Contains (block)) 
        {
            AllBlockListByX [block.myX].Remove (block);
        }
    }

    void OnGameFinished()
    {
        GameManager.GameStarted = false;

        // An interstitial is attempted only when ads are not disabled and CrossPromotion reports
        // one as showable; showing it is reported back at once.
        if(!DataManager.NoADS && CrossPromotion.isInterstitialShowable())
        {
            ADManager.Instance.CheckAndShowInterstitialAd();
            CrossPromotion.reportShowInterstitial();
        }

        if (isClear) 
        {
            SoundManager.Instance.OnClearStage ();
            // A clear moves on one stage and records it as the high score. A loss returns to stage
            // 0 with the score reset. Both outcomes save the stage and the player monsters.
            CurrentStage = CurrentStage + 1;
            DataManager.SetHighScore (CurrentStage);

            UIManager.Instance.SetUIStats (2);
        } 
        else 
        {
            SoundManager.Instance.OnFailedStage ();
            UIManager.Instance.SetUIStats (2);
            enemyAllHP = 0;
            CurrentStage = 0;
            SetScore (0);

        }
        DataManager.SaveUserStageData (CurrentStage, currentSpawnedMyMonster);

        //올라왔던 블록들을 넣어준다
        for (int i = currentSpawnedBlock.Count - 1; i >= 0; i--)
        {
            DoDespawn (currentSpawnedBlock [i].myTransform);
        }
    }

    public void RealeaseSelected()
    {
        for (int i = currentSelecetedBlocks.Count - 1; i >= 0; i--)
        {
            // Undoes the selection look and flag on each block before the list is emptied.
            currentSelecetedBlocks[i].myBody.sortingOrder = Enums.BlockDefaultLayer;
            currentSelecetedBlocks[i].isSelected = false;
        }

        currentSelecetedBlocks.Clear ();
    }

    IEnumerator ResetBallLines()
    {
        // Compacts the board left to right. An empty column takes over the next non-empty column
        // to its right, and the source is cleared. A later empty column therefore pulls from
        // further right, e.g. with columns 2 and 3 empty, column 2 takes 4 and column 3 takes 5.
        if (Instance.currentSpawnedBlock.Count == 0) {
            yield break;
        }

        float delay = 0.05f;
        float movingDelay = 0.4f;
        

        for (int i = 0; i < AllBlockListByX.Count; i++)
        {
            if (AllBlockListByX[i].Count == 0)
            {
                int myArrayIndex = i;
                int targetIndex = 0;
                for (int x = i+1; x < AllBlockListByX.Count; x++)
                {
                    if (AllBlockListByX[x].Count != 0)
                    {

                        targetIndex = x;
                        //리스트를 옴길 색인 : myArrayIndex
                        //리스트에서 복사해서 붙여넣을 곳의 색인 : targetIndex
                        AllBlockListByX[myArrayIndex].AddRange(AllBlockListByX[targetIndex]);
                        // Sorting by world y makes the list index the new row, so
                        // ChangePosition(column, index) stacks blocks from the bottom without
                        // gaps.
                        AllBlockListByX[myArrayIndex].Sort(SortByYPos);
                        
                        for (int ypos = 0; ypos < AllBlockListByX[myArrayIndex].Count; ypos++)
                        {
                            Block block = AllBlockListByX[myArrayIndex][ypos];
                            block.ChangePosition(myArrayIndex, ypos , movingDelay);

                            //이동 모션 조정
                            movingDelay -= 0.02f;
                            if (movingDelay < 0.15f) {
                                movingDelay = 0.15f;
                            }

                            //효과음 출력 딜레이
                            delay -= 0.02f;
                            if (delay < 0.01f) {
                                delay = 0.01f;
                            }

                            yield return new WaitForSeconds(delay);
                        }

                        // Clearing the source after copying keeps each block in one column list
                        // only.
                        AllBlockListByX[targetIndex].Clear();
                        break;
                    }
                }
            }
            else
            {
                // A column that kept its blocks is still re-indexed, so blocks above a popped gap
                // drop to rows 0, 1, 2… in list order.
                for (int j = 0; j < AllBlockListByX[i].Count; j++)
                {
                    Block block = AllBlockListByX[i][j];
                    block.ChangePosition(i, j , 0.3f);
                }
            }
        }
    }

    public void ClearList()
    {
        for (int i = 0; i < AllBlockListByX.Count; i++)
		{
            AllBlockListByX[i].Clear ();
		}
    }

    void IntoList(Block obj)
    {
        AllBlockListByX[obj.myX].Add (obj);
    }

    IEnumerator DoBomb()
    {
        // Freezes the game for 0.05 real seconds as a hit pause before the blocks pop.
        StartCoroutine (DelayTimeScale ());
        // The count is read before RealeaseSelected empties the selection; every use below depends
        // on it.
        int popCount = returnPopCount ();
		for (int i = currentSelecetedBlocks.Count - 1; i >= 0; i--)
		{
            currentSelecetedBlocks [i].SetBomb ();
		}
        // With DoubleCoin, gold is twice the pop count, e.g. 4 blocks give 8 gold instead of 4.
        DataManager.GOLD = DataManager.GOLD + ((bool)DataManager.DoubleCoin ? popCount * 2 : popCount);
        DataManager.SaveGold ();
        UIManager.Instance.SetCoinText (2, true);
        SoundManager.Instance.Pop (popCount);
        // Score follows ReturnScore, e.g. popping 5 blocks adds 125.
        Score = Score + ReturnScore (popCount);

        //튜토리얼 비활성화

        SetTutorial (false);

        // The spawned player monster's level is pop size minus one, so a single block gives level
        // 0.
        SpawnMonsterByCombo (popCount);

        SetScore (Score);

        RealeaseSelected ();
        StartCoroutine (ResetBallLines ());

        //이동이 끝날 때 까지 기다림
        while (MovingCount > 0) {
            yield return null;
        }

        FinishChecking();
    }

    int returnPopCount()
    {
        int counted = 0;
        // Yields the same value as currentSelecetedBlocks.Count.
        for (int i = currentSelecetedBlocks.Count - 1; i >= 0; i--)
        {
            counted++;
        }
        
        return counted;
    }

    int ReturnScore(int count)
    {
        int tempScore = 0;
        // Group sizes 1–4 use the table; any other count gives 5·n², e.g. 5 → 125, 6 → 180, 0 → 0.
        switch (count)
        {
            case 1:
                tempScore = 5;
                break;
            case 2:
                tempScore = 20;
                break;
            case 3:
                tempScore = 60;
                break;
            case 4:
                tempScore = 80;
                break;
           default:
                tempScore = 5 * count * count;
                break;
        }
        return tempScore;
    }
    IEnumerator DelayTimeScale()
    {
        Time.timeScale = 0f;
        // A realtime wait is required, because a scaled wait would never end while timeScale is 0.
        yield return new WaitForSecondsRealtime (0.05f);
        Time.timeScale = 1f;
    }

    public void SpawnMapsOnStart()
    {
        for (int i = 0; i < 10; i++)
        {
            SpawnLine ();
        }
    }

    public void SpawnLine()
    {
        // Fills row yPos from x = 0 to GridMaxX inclusive with random pooled block prefabs. It
        // adds them to currentSpawnedBlock and BlockGrid, but not to the column lists.
        for (int i = 0; i <= Enums.GridMaxX; i++)
        {
            Vector3 spawnPos = new Vector3 (i, yPos, 0);
            Block newBlock = EZ_PoolManager.Spawn (BlockObjects[UnityEngine.Random.Range(0, BlockObjects.Length)].transform, spawnPos, Quaternion.identity).GetComponent<Block> ();
            
            currentSpawnedBlock.Add (newBlock);

            BlockGrid [i, yPos] = newBlock;
            newBlock.Init (i, yPos);
        }
        yPos = yPos + 1;
    }

    public static void DoDespawn(Transform tp)
    {
        EZ_PoolManager.Despawn(tp);
    }

    public Monster returnClosePlayerMob(Transform targetPosition)
    {
        sortOrigin = targetPosition;
        // Sorts the whole list in place by distance to the target and returns the nearest. The
        // list must not be empty, or indexing [0] throws.
        currentSpawnedMyMonster.Sort (SortByDistance);
        return currentSpawnedMyMonster [0];
    }
   

    public Monster returnCloseEnemyMob(Transform targetPosition)
    {
        sortOrigin = targetPosition;
        currentSpawnedEnemyMonster.Sort (SortByDistance);
        return currentSpawnedEnemyMonster [0];     
    }

    int SortByDistance(Monster c1, Monster c2) {
        // Gives an ascending order, nearest first; equal distances compare as 0.
        float dist1 = Vector2.Distance (sortOrigin.position, c1.myTransform.position);
        float dist2 = Vector2.Distance (sortOrigin.position, c2.myTransform.position);

        // 가깝게 (오름)
        if (dist1 > dist2)
            return 1;
        if (dist1 < dist2)
            return -1;

        return 0;
    }

    int SortByXPos(Block c1, Block c2) {
        float dist1 = c1.myTransform.position.x;
        float dist2 = c2.myTransform.position.x;

        // 가깝게 (오름)
        if (dist1 > dist2)
            return 1;
        if (dist1 < dist2)
            return -1;

        return 0;
    }

    int SortByYPos(Block c1, Block c2) {
        float dist1 = c1.myTransform.position.y;
        float dist2 = c2.myTransform.position.y;

        // 가깝게 (오름)
        if (dist1 > dist2)
            return 1;
        if (dist1 < dist2)
            return -1;

        return 0;
    }

    public void SpawnParticle(int index, Vector2 pos)
    {
        EZ_PoolManager.Spawn (particleObjects [index], pos, Quaternion.identity);
    }

    /// <summary>
    /// 점수에 알맞은 숫자로 타깃점수를 설정한다.
    /// </summary>
    void SetTargetScore()
    {


        // Stage 0 aims for 1005 points, and stage n for 1005 + 1000·n. This target is then spent
        // greedily on enemies, costing each by ScoringPoints.
        if (CurrentStage == 0) //튜토닝이다!
        {
            currentTargetScore = 1005;
        }
        else
        {
            //10판 넘어가면 여기서 처리됨
            currentTargetScore = 1005 + 1000 * CurrentStage;
        }

        int remainingScore = currentTargetScore;
        // Only the highest index up to min(stage + 2, length − 1) is allowed. Resetting i = i + 1
        // retries the same level until it no longer fits. At stage 0 the 1005 budget buys sixteen
        // level-2 enemies (960), two level-1 (40) and one level-0 (5).
        for (int i = Mathf.Min(CurrentStage + 2, ScoringPoints.Length - 1); i >=0; i--)
        {
            if (remainingScore >= ScoringPoints [i]) 
            {
                remainingScore = remainingScore - ScoringPoints [i];
                SpawnMob (false, i);
                i = i + 1;
            }
        }

    }

    void SetScore(int score)
    {
        Score = score;
    }

    void SpawnMonsterByCombo(int comboCount)
    {
        int level = comboCount - 1;
        SpawnMob(true, level);
    }

    public void SpawnMob(bool isPlayerMob, int mobLev)
    {
        int mobLevel = mobLev;

        // Only the prefab index is capped at 24; InitMyHp still receives the uncapped level.
        if (mobLevel > 24)
        {
            mobLevel = 24;
        }

        Vector2 spawnPos = Vector2.zero;
        
        if (isPlayerMob)
        {
            // Subtracting a negative range puts player monsters 0–1.5 units beyond myMobOutPos,
            // while enemies spawn 0–1.5 units before EnemyMobOutPos.
            spawnPos = new Vector2 (Enums.myMobOutPos - UnityEngine.Random.Range (0f, -1.5f), UnityEngine.Random.Range (Enums.SpawnMinY, Enums.SpawnMaxY));
            Monster tempSpawn = EZ_PoolManager.Spawn (MobArray[mobLevel].transform, spawnPos, Quaternion.identity).GetComponent<Monster> ();

            //위치상 너무 벽에 침범 하지 않도록 설정하였다 아오...
            float left = tempSpawn.MyMobIndex < 5 ? 1f : 0f;
            float right = RightMax - 0.05f*tempSpawn.MyMobIndex;
            tempSpawn.Init (UnityEngine.Random.Range (left, right)); //몬스터 스포너가 스폰될 포지션을 결정한다
                
            tempSpawn.InitMyHp(mobLev);
            currentSpawnedMyMonster.Add (tempSpawn);
        }
        else
        {
            spawnPos = new Vector2 (Enums.EnemyMobOutPos - UnityEngine.Random.Range (0f, 1.5f), UnityEngine.Random.Range (Enums.SpawnMinY, Enums.SpawnMaxY));
            Monster tempSpawn = EZ_PoolManager.Spawn (MobArray[mobLevel].transform, spawnPos, Quaternion.identity).GetComponent<Monster> ();
            // Enemies are given a position between 6 and 9 instead of the player range.
            tempSpawn.EnemyInit (UnityEngine.Random.Range (6f, 9f)); //몬스터 스포너가 스폰될 포지션을 결정한다
            tempSpawn.InitMyHp(mobLev);
            currentSpawnedEnemyMonster.Add (tempSpawn);
        }
    }

    public void SpawnSavedMob(int mobLev, int savedHp)
    {

        int mobLevel = mobLev;

        if (mobLevel > 24)
        {
            mobLevel = 24;
        }

        Vector2 spawnPos = new Vector2 (Enums.myMobOutPos - UnityEngine.Random.Range (0f, -1.5f), UnityEngine.Random.Range (Enums.SpawnMinY, Enums.SpawnMaxY));
        Monster tempSpawn = EZ_PoolManager.Spawn (MobArray[mobLevel].transform, spawnPos, Quaternion.identity).GetComponent<Monster> ();

        //위치상 너무 벽에 침범 하지 않도록 설정하였다 아오...
        float left = tempSpawn.MyMobIndex < 5 ? 1f : 0f;
        float right = RightMax - 0.05f * tempSpawn.MyMobIndex;
        tempSpawn.Init (UnityEngine.Random.Range (left, right)); //몬스터 스포너가 스폰될 포지션을 결정한다

        // Resumed monsters take their stored HP instead of the level-based value used by SpawnMob.
        tempSpawn.Saved_InitMyHP (savedHp);
        currentSpawnedMyMonster.Add (tempSpawn);
        
    }

    //MobScore를 스폰 인덱스로 설정하여 활용함
    public int returnBonusHP(int mobindex)
    {
        // Base HP is the mob's score value raised by 10 % per upgrade level and rounded, e.g.
        // index 2 (60) at level 3 → 78.
        int percent = ReturnBonuslevel (mobindex);
        int hp = Mathf.RoundToInt (ScoringPoints [mobindex] * (1f + (0.1f * percent)));
        return hp;
    }
    //업그레이드 레벨
    public int ReturnBonuslevel(int mobIndex)
    {
        // A result of 0–4 selects one of five upgrade levels in DataManager; any other result is
        // returned unchanged as the level.
        int number = GameManager.returnInvideIndex (mobIndex, 5);

        switch (number)
        {
            case 0:
                number = DataManager.Upgrade_1_5;
                break;
            case 1:
                number = DataManager.Upgrade_5_10;
                break;
            case 2:
                number = DataManager.Upgrade_10_15;
                break;
            case 3:
                number = DataManager.Upgrade_15_20;
                break;
            case 4:
                number = DataManager.Upgrade_20_25;
                break;
        }

        return number;
    }

    public void SetTutorial(bool tru)
    {        
        if (tru)
        {
            // The finger is shown only until the tutorial is saved as done.
            if (DataManager.DidTutorial) 
            {
                return;
            }
            Vector2 pos = Vector2.zero;
            for (int i = currentSpawnedBlock.Count - 1; i >= 0; i--)
			{
                // The finger points at the last block in the list whose lastCheck is false, or at
                // the world origin if none is found.
                if (!currentSpawnedBlock [i].lastCheck ())
                {
                    pos = currentSpawnedBlock [i].myTransform.position;
                    break;
                }

            }
            TutorialFinger.gameObject.SetActive (true);
            Vector2 ViewPos = mainCam.WorldToViewportPoint (pos);
            // Viewport coordinates (0–1) are scaled by the screen size to become the finger's
            // anchored UI position.
            Vector2 proportionalPos = new Vector2(ViewPos.x * GameManager.ScreenWidth, ViewPos.y * GameManager.ScreenHeight);

            TutorialFinger.myRect.anchoredPosition = proportionalPos;
        }
        else 
        {
            TutorialFinger.gameObject.SetActive (false);
            DataManager.SaveTutorial ();
        }
    }

    public void SetMyDucksPosition(bool tru)
    {
        if (tru)
        {
            SoundManager.Instance.OnDuckEnable ();
            float start = 0;
            for (int i = 0; i < ducks.Length; i++)
            {
                ducks[i].gameObject.SetActive (true);
                float height = UnityEngine.Random.Range (Enums.SpawnMinY, 14.5f);
                // Ducks line up leftward from x = 0 one unit apart, each at a random height
                // between SpawnMinY and 14.5.
                ducks[i].myTransform.position = new Vector2 (start, height);
                ducks[i].StartDoMove (height);
                start = start - 1;
            }
        }
        else
        {
            SoundManager.Instance.OnDuckDisable ();
            for (int i = 0; i < ducks.Length; i++)
            {
                ducks[i].DoRandomDespawn ();

            }
        }
    }
}
