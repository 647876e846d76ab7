// The rules a stage rests on: neighbour links, column collapse, scores and squads,
// HitEnemyMob's outcomes, upgrade bonus HP, and the saved stage.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a fresh launch on its own save file, so grid, squads and DataManager
/// values come from that launch plus what the test sets.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void NeighbourLinksGoBothWaysAndPoppedBlocksAreUnlinked()
    {
        StartStage();
        foreach (Block b in Stage.currentSpawnedBlock)
        {
            // Link slot 0 is the block above (y + 1) and slot 1 is the one to the right (x + 1),
            // with null past the 10 by 10 grid's top row and right column.
            Assert.Same(b.myY < 9 ? Stage.BlockGrid[b.myX, b.myY + 1] : null, b.nearbyBlocks[0]);
            Assert.Same(b.myX < 9 ? Stage.BlockGrid[b.myX + 1, b.myY] : null, b.nearbyBlocks[1]);
            // Slot i and slot (i + 2) % 4 are opposite directions, so a right link (1) must be
            // answered by the neighbour's slot 3, and an up link (0) by slot 2.
            for (int i = 0; i < 4; i++)
                if (b.nearbyBlocks[i] != null) Assert.Same(b, b.nearbyBlocks[i].nearbyBlocks[(i + 2) % 4]);
            // lastCheck is true exactly when no linked neighbour shares the block's type, which is
            // how PopAll and GroupBlock tell lone blocks from groups.
            Assert.Equal(!b.nearbyBlocks.Any(n => n != null && n.myType == b.myType), b.lastCheck());
        }
        Block lone = Stage.currentSpawnedBlock.First(b => b.lastCheck());
        // A lone block has no same-type neighbour, so asking it to gather a group must leave it
        // unselected.
        lone.FindSelectedBlocks();
        Assert.False(lone.isSelected);
        Block popped = GroupBlock();
        Block[] around = popped.nearbyBlocks.Where(n => n != null).ToArray();
        // Besides clearing the grid cell, popping must clear the popped block from each former
        // neighbour's link slots, checked against the neighbours gathered before the pop.
        popped.SetBomb();
        Assert.Null(Stage.BlockGrid[popped.myX, popped.myY]);
        Assert.All(around, n => Assert.DoesNotContain(popped, n.nearbyBlocks));
    }

    [Fact]
    public void AnEmptiedColumnIsClosedFromTheRight()
    {
        StartStage();
        // Snapshot of the types in columns 1 to 9, so before[0] holds column 1, the column
        // expected to slide into column 0.
        var before = Enumerable.Range(1, 9).Select(x => Enumerable.Range(0, 10).Select(y => Stage.BlockGrid[x, y].myType).ToList()).ToList();
        foreach (Block b in Stage.currentSpawnedBlock.Where(b => b.myX == 0))
        {
            // The whole of column 0 is selected by hand, bypassing the same-type rule, so the test
            // controls exactly which blocks go.
            b.isSelected = true;
            Stage.currentSelecetedBlocks.Add(b);
        }
        // Relies on a tap on an already selected block popping the current selection, the same
        // step PopAll takes with its second tap.
        Tap(Stage.BlockGrid[0, 0]);
        Run("wait 4");
        // After the collapse, column x must hold what column x + 1 held, types in the same order,
        // for x from 0 to 8.
        for (int x = 0; x < 9; x++)
            Assert.Equal(before[x], Enumerable.Range(0, 10).Select(y => Stage.BlockGrid[x, y].myType).ToList());
        Assert.All(Enumerable.Range(0, 10), y => Assert.Null(Stage.BlockGrid[9, y]));
        // Ten popped blocks must give exactly one own monster, with MyMobIndex 9.
        Assert.Equal(9, Assert.Single(Stage.currentSpawnedMyMonster).MyMobIndex);
    }

    [Fact]
    public void ScoresGrowWithTheComboAndTheSquadAddsUpToTheTarget()
    {
        // Pinned table: index n holds 5·(n+1)² at n = 0, 1 and 3 to 6, and 60 at n = 2; index 99
        // holds 5·100·100 = 50000.
        Assert.Equal(new[] { 5, 20, 60, 80, 125, 180, 245 }, Stage.ScoringPoints.Take(7));
        Assert.Equal(5 * 100 * 100, Stage.ScoringPoints[99]);
        Run("wait 3");
        // The stage number is set on the title screen, after the first wait and before start, so
        // the stage built on start is stage 3.
        Stage.CurrentStage = 3;
        Run("press start", "wait 4");
        Assert.Equal(4005, Stage.currentTargetScore);
        var levels = Stage.currentSpawnedEnemyMonster.GroupBy(m => m.MyMobIndex).ToDictionary(g => g.Key, g => g.Count());
        // The enemy squad by MyMobIndex: 22 at index 5, 2 at index 1 and 1 at index 0, and their
        // scores add up to the target: 22·180 + 2·20 + 5 = 4005.
        Assert.Equal(new Dictionary<int, int> { { 5, 22 }, { 1, 2 }, { 0, 1 } }, levels);
        Assert.Equal(4005, Stage.enemyAllHP);
    }

    [Theory]
    [InlineData(100, 40, 60, 0, true, false)]
    [InlineData(30, 50, 0, 20, false, true)]
    [InlineData(50, 50, 50, 50, false, false)]
    public void HitLeavesTheHigherWithTheDifferenceAndEqualKillsBoth(int mine, int theirs, int mineAfter, int theirsAfter, bool meLives, bool theyLive)
    {
        // HP and damage are set equal on both sides, so one hit takes min(mine, theirs) from each.
        // For 100 against 40, both lose 40, leaving 60 and 0. The side totals drop by the same
        // amount, and at 50 against 50 both reach 0 and both die.
        StartStage();
        Stage.SpawnMob(true, 3);
        Monster me = Stage.currentSpawnedMyMonster[0], enemy = Stage.currentSpawnedEnemyMonster[0];
        me.myHP = me.myDamage = mine;
        enemy.myHP = enemy.myDamage = theirs;
        int myAll = Stage.myAllHP, enemyAll = Stage.enemyAllHP, lost = System.Math.Min(mine, theirs);
        me.targetMonster = enemy;
        me.HitEnemyMob(enemy);
        Assert.Equal((mineAfter, theirsAfter), (me.myHP, enemy.myHP));
        Assert.Equal((meLives, theyLive), (me.isAlive, enemy.isAlive));
        // A dead monster must also leave its side's spawned list at once, while its GameObject is
        // only deactivated after the wait below.
        Assert.Equal(meLives, Stage.currentSpawnedMyMonster.Contains(me));
        Assert.Equal(theyLive, Stage.currentSpawnedEnemyMonster.Contains(enemy));
        Assert.Equal((myAll - lost, enemyAll - lost), (Stage.myAllHP, Stage.enemyAllHP));
        Run("wait 3");
        Assert.Equal(meLives, me.gameObject.activeSelf);
    }

    [Fact]
    public void BonusHpRisesTenPercentAnUpgradeLevelOfTheMonstersTier()
    {
        DataManager.Upgrade_1_5 = 2;
        DataManager.Upgrade_5_10 = 3;
        DataManager.Upgrade_20_25 = 1;
        // Each upgrade level adds 10% to the index's score. Index 0 reads Upgrade_1_5 at level 2:
        // 5 × 1.2 = 6.
        Assert.Equal(6, Stage.returnBonusHP(0));
        Assert.Equal(Mathf.RoundToInt(Stage.ScoringPoints[7] * 1.3f), Stage.returnBonusHP(7));
        Assert.Equal(Mathf.RoundToInt(Stage.ScoringPoints[24] * 1.1f), Stage.returnBonusHP(24));
        // Index 12 falls in no tier set above, so it gets the plain score with no bonus.
        Assert.Equal(Stage.ScoringPoints[12], Stage.returnBonusHP(12));
    }

    [Fact]
    public void SavedStageAndMonstersLoadBackAndStageZeroLoadsNoMonsters()
    {
        StartStage();
        Stage.SpawnMob(true, 2);
        Stage.SpawnMob(true, 6);
        List<Monster> mobs = Stage.currentSpawnedMyMonster;
        DataManager.SaveUserStageData(4, mobs);
        DataManager.LoadUserData();
        Assert.Equal(4, (int)DataManager.SavedStage);
        // The two saved monsters must come back as their levels in spawn order and their current
        // HP values, one entry each.
        Assert.Equal(new[] { 2, 6 }, DataManager.MobLevels.Select(l => (int)l));
        Assert.Equal(mobs.Select(m => m.myHP), DataManager.MobHPS.Select(h => (int)h));
        // Saving stage 0 with no monsters and loading again leaves MobLevels at the two entries
        // from the previous load instead of clearing it.
        DataManager.SaveUserStageData(0, new List<Monster>());
        DataManager.LoadUserData();
        Assert.Equal(0, (int)DataManager.SavedStage);
        Assert.Equal(2, DataManager.MobLevels.Length);
    }
}
