// Playing a stage: start, tutorial, select, pop, fight, result, next, continue, home, pause, rate-us.
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Flood fill from start over the four neighbours in the 10 by 10 grid, collecting blocks of
    /// the same myType. The result is what a tap on start is expected to select, worked out apart
    /// from the game's own selection code.
    /// </summary>
    static HashSet<Block> Connected(Block start)
    {
        var seen = new HashSet<Block> { start };
        // Each block is pushed only once, because seen.Add returns false for a block already
        // found, so the loop ends even though neighbours point back at each other.
        var todo = new Stack<Block>(seen);
        while (todo.Count > 0)
        {
            Block b = todo.Pop();
            foreach ((int dx, int dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                int x = b.myX + dx, y = b.myY + dy;
                // Off-grid coordinates and empty cells both become null, so blocks on the edges of
                // the grid need no special case.
                Block n = x < 0 || x > 9 || y < 0 || y > 9 ? null : Stage.BlockGrid[x, y];
                if (n != null && n.myType == start.myType && seen.Add(n)) todo.Push(n);
            }
        }
        return seen;
    }

    [Fact]
    public void StartFillsTheBoardAndSpawnsTheStageSquad()
    {
        // Three seconds after start the board is still filling, so a tap at that moment must
        // select nothing.
        Run("wait 3", "press start");
        Block early = GroupBlock();
        Tap(early);
        Assert.Empty(Stage.currentSelecetedBlocks);
        Run("wait 4");
        // 100 active blocks means every cell of the 10 by 10 grid is filled.
        Assert.Equal(100, Stage.currentSpawnedBlock.Count(b => b.gameObject.activeSelf));
        // Each block must sit in BlockGrid at its own myX and myY, which the flood fill and the
        // taps rely on.
        Assert.All(Stage.currentSpawnedBlock, b => Assert.Same(b, Stage.BlockGrid[b.myX, b.myY]));
        // The first stage's enemies, sorted by index, are one of index 0, two of index 1 and
        // sixteen of index 2, nineteen in all.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 }, Stage.currentSpawnedEnemyMonster.Select(m => m.MyMobIndex).OrderBy(i => i));
        string screen = Run("show");
        Assert.Contains("StageText: STAGE 1", screen);
        Assert.Contains("TargetScoreText: 1005", screen);
        Assert.Contains("panels: ingame", screen);
        Tap(early);
        Assert.NotEmpty(Stage.currentSelecetedBlocks);
    }

    [Fact]
    public void TutorialHandPointsAtAGroupUntilTheFirstPop()
    {
        StartStage();
        Assert.True(Active("TutoHand"));
        // A block whose lastCheck is false belongs to a group; the selection test shows that
        // tapping a block with lastCheck true selects nothing.
        Block target = Stage.currentSpawnedBlock.Last(b => !b.lastCheck());
        Vector3 view = Stage.mainCam.WorldToViewportPoint(target.transform.position);
        // The hand is placed by scaling the block's viewport point to a 1080 by 1920 canvas, so a
        // viewport point of (0.5, 0.25) lands at (540, 480).
        Assert.Equal(new Vector2(view.x * 1080, view.y * 1920), Stage.TutorialFinger.myRect.anchoredPosition);
        // The first tap selects the group and the second pops it, which counts as the first pop.
        Tap(target);
        Tap(target);
        Assert.False(Active("TutoHand"));
        Assert.True(ObscuredPrefs.GetBool("DidTutorial"));
        // The flag is read back from prefs after a relaunch, so the next stage does not show the
        // hand.
        Relaunch();
        StartStage();
        Assert.False(Active("TutoHand"));
    }

    [Fact]
    public void TapSelectsTheWholeGroupMovesItAndALoneBlockSelectsNothing()
    {
        StartStage();
        Block first = GroupBlock();
        Tap(first);
        HashSet<Block> group = Connected(first);
        Assert.True(group.SetEquals(Stage.currentSelecetedBlocks));
        Assert.All(group, b => Assert.True(b.isSelected));
        // After half a second the overlay shows the group size, the HP from returnBonusHP at group
        // size minus one, and +0% because no upgrade has been bought.
        Assert.Contains($"OverlayText: {group.Count}\nOverlayDmgText: {Stage.returnBonusHP(group.Count - 1)}\nOverlayBonusText: +0%", Run("wait 0.5", "show"));
        Block other = Stage.currentSpawnedBlock.First(b => !b.lastCheck() && !group.Contains(b));
        // Tapping a second group replaces the selection and clears isSelected on every block of
        // the first group.
        Tap(other);
        Assert.True(Connected(other).SetEquals(Stage.currentSelecetedBlocks));
        Assert.All(group, b => Assert.False(b.isSelected));
        // A lone block selects nothing, and the overlay is hidden half a second later.
        Tap(Stage.currentSpawnedBlock.First(b => b.lastCheck()));
        Assert.Empty(Stage.currentSelecetedBlocks);
        Run("wait 0.5");
        Assert.False(Active("OverlayBG"));
    }

    [Fact]
    public void PopRemovesTheGroupPaysGoldSummonsAMonsterAndCollapses()
    {
        StartStage();
        Block b = GroupBlock();
        int count = Connected(b).Count;
        Tap(b);
        // Tapping a block of the selected group again pops it, and the printed output records the
        // sound played.
        string printed = Run($"tap {b.myX} {b.myY}");
        // The pop sound index grows with group size and stops at 4: a group of 2 plays popClip[0],
        // and a group of 7 or more plays popClip[4].
        Assert.Contains($"sound popClip[{System.Math.Min(count - 2, 4)}]", printed);
        Assert.Equal(100 - count, Stage.currentSpawnedBlock.Count);
        // Gold starts at 100 and gains one per popped block, so a group of 3 leaves 103, which is
        // also written to prefs straight away.
        Assert.Equal(100 + count, (int)DataManager.GOLD);
        Assert.Equal(100 + count, ObscuredPrefs.GetInt("GOLD"));
        Monster mob = Assert.Single(Stage.currentSpawnedMyMonster);
        // The summoned monster's index is group size minus one, so a group of 3 summons index 2
        // with returnBonusHP(2) HP.
        Assert.Equal(count - 1, mob.MyMobIndex);
        Assert.Equal(Stage.returnBonusHP(count - 1), mob.myHP);
        // Right after the pop there is at least one active pop effect per removed block, and two
        // seconds later none are left.
        Assert.True(Engine.Objects.Count(g => g.name.StartsWith("Pop") && g.activeSelf) >= count);
        Run("wait 2");
        Assert.DoesNotContain(Engine.Objects, g => g.name.StartsWith("Pop") && g.activeSelf);
        Assert.True(Vector3.Distance(mob.transform.position, mob.targetPosition) < 0.01f, "the monster walked in");
        // After the collapse no column has gaps: its blocks fill rows 0 up to its height, and each
        // block's transform matches its grid cell.
        for (int x = 0; x < 10; x++)
        {
            int height = Enumerable.Range(0, 10).Count(y => Stage.BlockGrid[x, y] != null);
            Assert.All(Enumerable.Range(0, height), y => Assert.NotNull(Stage.BlockGrid[x, y]));
            Assert.All(Stage.currentSpawnedBlock.Where(k => k.myX == x), k => Assert.Equal(new Vector3(x, k.myY, 0), k.transform.position));
        }
        // With DoubleCoin set, a pop pays two gold per block.
        DataManager.DoubleCoin = true;
        b = GroupBlock();
        count = Connected(b).Count;
        int gold = DataManager.GOLD;
        Tap(b);
        Tap(b);
        Assert.Equal(gold + 2 * count, (int)DataManager.GOLD);
    }

    [Fact]
    public void FightTradesHpUntilOneSideIsEmpty()
    {
        StartStage();
        PopAll();
        Run("wait 0.5");
        Assert.True(Active("FightImage"));
        List<Monster> all = Stage.currentSpawnedMyMonster.Concat(Stage.currentSpawnedEnemyMonster).ToList();
        // Waits up to 60 one-second steps for the fight to reach FINISHED.
        for (int i = 0; i < 60 && GameManager.GameStats != GameSceneStats.FINISHED; i++) Run("wait 1");
        Assert.True(Stage.currentSpawnedMyMonster.Count == 0 || Stage.currentSpawnedEnemyMonster.Count == 0);
        // The two score totals equal the summed HP of each side's remaining monsters, and the
        // score texts show them.
        Assert.Equal(Stage.currentSpawnedMyMonster.Sum(m => m.myHP), Stage.myAllHP);
        Assert.Equal(Stage.currentSpawnedEnemyMonster.Sum(m => m.myHP), Stage.enemyAllHP);
        Assert.Contains($"MyScoreText: {Stage.myAllHP}\nTargetScoreText: {Stage.enemyAllHP}", Run("show"));
        Run("wait 3");
        // Within three seconds every monster that died in the fight has been hidden.
        Assert.All(all.Where(m => !m.isAlive), m => Assert.False(m.gameObject.activeSelf));
        Run("wait 1", "press next", "wait 4");
        PopAll();
        // Leaves one monster on each side, both with 50 HP and 50 damage, to check that a fight
        // between equals still ends.
        foreach (Monster m in Stage.currentSpawnedMyMonster.Skip(1).Concat(Stage.currentSpawnedEnemyMonster.Skip(1)).ToList()) m.Die();
        foreach (Monster m in Stage.currentSpawnedMyMonster.Concat(Stage.currentSpawnedEnemyMonster)) m.myHP = m.myDamage = 50;
        // The opening of panel index 2 is taken as the sign that the fight is over.
        for (int i = 0; i < 60 && !UIManager.Instance.Panels[2].CurrentEnable; i++) Run("wait 1");
        Assert.True(UIManager.Instance.Panels[2].CurrentEnable, "a last pair of equal HP ends the fight");
    }

    [Fact]
    public void ClearRaisesAndSavesTheStageAndNextStartsTheLargerSquad()
    {
        StartStage();
        FinishStage(win: true);
        // A win raises CurrentStage from 0 to 1 and stores 1 as the best stage.
        Assert.Equal(1, Stage.CurrentStage);
        Assert.Equal(1, ObscuredPrefs.GetInt("HighScore"));
        Assert.Contains("leaderboard", Run("press leaderboard"));
        Assert.Contains("ResultStageText: STAGE 1", Run("show"));
        // The survivors are saved as a count plus one HP entry per monster, with MobHPS0 holding
        // the first one.
        List<Monster> survivors = Stage.currentSpawnedMyMonster.ToList();
        Assert.Equal(1, ObscuredPrefs.GetInt("SavedStage"));
        Assert.Equal(survivors.Count, ObscuredPrefs.GetInt("SavedMobCount"));
        Assert.Equal(survivors[0].myHP, ObscuredPrefs.GetInt("MobHPS0"));
        Run("press next", "wait 4");
        // Next keeps the same surviving monster objects in the same order and spawns stage 2
        // enemies whose HP adds up to 2005.
        Assert.Equal(survivors, Stage.currentSpawnedMyMonster);
        Assert.Equal(2005, Stage.currentSpawnedEnemyMonster.Sum(m => m.myHP));
        Assert.Contains("StageText: STAGE 2", Run("show"));
    }

    [Fact]
    public void FailResetsTheStageAndOffersTheReward()
    {
        StartStage();
        FinishStage(win: false);
        // A loss sets the stage back to 0, clears the saved stage and leaves the best stage at 0.
        Assert.Equal(0, Stage.CurrentStage);
        Assert.Equal(0, ObscuredPrefs.GetInt("SavedStage"));
        Assert.Equal(0, (int)DataManager.HighScore);
        Assert.Equal(new Vector2(0, -100), ((RectTransform)UIManager.Instance.RewardButton).anchoredPosition);
    }

    [Fact]
    public void RelaunchAfterAClearContinuesTheSavedStage()
    {
        StartStage();
        FinishStage(win: true);
        // Records each survivor as index:HP so it can be compared with the screen after the
        // relaunch.
        string saved = string.Join(" ", Stage.currentSpawnedMyMonster.Select(m => m.MyMobIndex + ":" + m.myHP));
        Run("quit");
        // After a quit and a relaunch the game resumes the saved stage, showing STAGE 2 with the
        // same monsters in the same order.
        Relaunch();
        Run("wait 4");
        Assert.Equal(1, Stage.CurrentStage);
        string screen = Run("show");
        Assert.Contains("StageText: STAGE 2", screen);
        Assert.Contains("my monsters: " + saved + "\n", screen);
        // The stage shown is the saved value plus one, so 98 shows STAGE 99, and an enemy squad is
        // still spawned that far in.
        ObscuredPrefs.SetInt("SavedStage", 98);
        Relaunch();
        Run("wait 4");
        Assert.Contains("StageText: STAGE 99", Run("show"));
        Assert.NotEmpty(Stage.currentSpawnedEnemyMonster);
    }

    [Fact]
    public void HomeClearsThePlayAndShowsTheTitle()
    {
        StartStage();
        Tap(GroupBlock());
        Tap(Stage.currentSelecetedBlocks[0]);
        // Going home through the pause panel, even with a group selected, removes all blocks and
        // monsters and clears the saved stage.
        Run("press pause", "press home", "wait 4");
        Assert.Empty(Stage.currentSpawnedBlock);
        Assert.Empty(Stage.currentSpawnedMyMonster);
        Assert.Empty(Stage.currentSpawnedEnemyMonster);
        Assert.Equal(0, ObscuredPrefs.GetInt("SavedStage"));
        Assert.StartsWith("panels: title", Run("show"));
        StartStage();
        FinishStage(win: true);
        // Going home after a clear also clears the saved stage, so unlike a quit it leaves nothing
        // to continue.
        Run("press home", "wait 4");
        Assert.Equal(0, ObscuredPrefs.GetInt("SavedStage"));
        Assert.Empty(Stage.currentSpawnedMyMonster);
        Assert.StartsWith("panels: title", Run("show"));
    }

    [Fact]
    public void PauseStopsPlayAndItsButtonsMuteAndWarn()
    {
        StartStage();
        Run("press pause");
        // Pausing stops time, and while paused, taps on blocks select nothing.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PausePanel"));
        Tap(GroupBlock());
        Assert.Empty(Stage.currentSelecetedBlocks);
        // The sfx press still prints a sound and switches the icon to soundImages[0]; the presses
        // after it print none.
        Assert.Contains("sound", Run("press sfx"));
        Assert.Equal("soundImages[0]", UIManager.Instance.SoundImage.sprite.name);
        Assert.DoesNotContain("sound", Run("press bgm", "press homewarning true"));
        // The bgm press mutes the music, and the home warning press opens its panel.
        Assert.True(SoundManager.Instance.BGMSource.mute);
        Assert.True(Active("Pause_WarningPanel"));
        Run("press resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("PausePanel"));
        Tap(GroupBlock());
        Assert.NotEmpty(Stage.currentSelecetedBlocks);
        // Reloading the Game scene keeps both mutes: the BGM source stays muted and pressing pause
        // prints no sound.
        Engine.LoadScene("Game");
        Assert.True(SoundManager.Instance.BGMSource.mute);
        Assert.DoesNotContain("sound", Run("wait 4", "press pause"));
    }

    [Fact]
    public void RateUsOpensOnTheFifthTitleOnce()
    {
        Run("wait 3");
        // The launch counts as the first title, so these three round trips reach the fourth title
        // and the panel stays closed, while the next trip reaches the fifth.
        for (int i = 0; i < 3; i++) Run("press start", "wait 3", "press pause", "press home", "wait 3");
        Assert.False(Active("RateUsPanel"));
        Run("press start", "wait 3", "press pause", "press home", "wait 3");
        Assert.True(Active("RateUsPanel"));
        Assert.True(ObscuredPrefs.GetBool("DidRateUs"));
        // The rate button opens the store page and closes the panel.
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.puzzlebump", Run("press ratepanel"));
        Assert.False(Active("RateUsPanel"));
        // The panel is reopened by hand to check that the later button closes it too.
        UIManager.Instance.SetRateUsPanel(true);
        Run("press ratelater");
        Assert.False(Active("RateUsPanel"));
    }
}
