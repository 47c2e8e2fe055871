using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps its state in statics, so these tests run one at a time, in one class.
public class JobTests
{
    static void Play(params string[] lines)
    {
        foreach (var line in lines)
            Assert.Equal("", Example.Run(line));
    }

    /// <summary>
    /// The press runs one frame, and the first flush of that frame builds Level 1 and starts its
    /// scripts, so the level is ready when this returns.
    /// </summary>
    static void Level1()
    {
        Example.Begin();
        Play("press Menu StartButton");
    }

    /// <summary>
    /// Searches the whole scene, inactive objects included, unlike the commands; destroyed objects
    /// leave the scene, so null means gone, and the last match is the newest of that name.
    /// </summary>
    static GameObject Get(string name) => Engine.scene.LastOrDefault(g => g.name == name);

    /// <summary>
    /// Prefab tiles are out of the scene, so only spawned tiles count, in spawn order.
    /// </summary>
    static GameObject[] Tiles => Engine.scene.Where(g => g.tag == "Movement").ToArray();

    static Vector3 At(string name) => Get(name).transform.position;

    static string Sprite(GameObject g) => g.GetComponent<SpriteRenderer>().sprite?.name;

    /// <summary>
    /// A tenth of a unit either way absorbs the 1/60 s frame steps.
    /// </summary>
    static void Near(double expected, double actual) => Assert.InRange(actual, expected - 0.1, expected + 0.1);

    /// <summary>The panel shows; the robot plays its death frames, then leaves its corpse and is removed.</summary>
    static void Dead()
    {
        Assert.True(Get("DeathPanel").activeSelf);
        // Sixty frames after the death.
        Play("wait 1");
        Assert.Null(Get("Player"));
        Assert.NotNull(Get("Corpse(Clone)"));
    }

    [Fact]
    public void Job1_SpawnedTilesShowTheirTypeAndOnlyMoveTilesHaveAHandle()
    {
        Level1();
        Play("press Manager SpawnLeftButton", "press Manager SpawnRightButton", "press Manager SpawnJumpButton", "press Manager SpawnAttackButton");
        // One tile per button, in press order; each entry is the sprite, the ActionBehaviour type
        // and whether the handle child is shown, which holds only for the two move tiles.
        Assert.Equal(new[] { "move_left MoveLeft True", "move_right MoveRight True", "jump Jump False", "attack Attack False" },
            Tiles.Select(t => $"{Sprite(t)} {t.GetComponent<ActionBehaviour>().type} {t.transform.GetChild(0).gameObject.activeSelf}"));
        // New tiles are inert and all appear at the origin, where the drags in the other tests
        // pick them up.
        Assert.All(Tiles, t => Assert.False(t.GetComponent<ActionBehaviour>().enabled));
        Assert.All(Tiles, t => Assert.Equal(new Vector3(0, 0), t.transform.position));
    }

    [Fact]
    public void Job2_TileFollowsTheDragUntilTheRunLocksIt()
    {
        Level1();
        // The grab is 0.2, 0.1 off the tile's centre, inside its unit box; dropping at 2.2, 1.1
        // leaves the centre near 2, 1, so the offset is kept.
        Play("press Manager SpawnJumpButton", "drag 0.2 0.1 2.2 1.1");
        var tile = Tiles.Single();
        Near(2, tile.transform.position.x);
        Near(1, tile.transform.position.y);
        // Once the run has started, a drag toward the bin neither moves the tile nor destroys it.
        Play("press Manager emergencyButton", "drag 2 1 0 -3");
        Assert.Same(tile, Tiles.Single());
        Near(2, tile.transform.position.x);
        Near(1, tile.transform.position.y);
    }

    [Fact]
    public void Job3_TileOverTheBinIsMarkedAndDestroyedOnlyWhenReleasedThere()
    {
        Level1();
        var bin = Get("TrashBin");
        // On the way down the tile crosses the bin: at y -2.4 its box, -2.9 to -1.9, overlaps the
        // bin's, -3.5 to -2.5. Released at -6, away from the bin, it keeps a tint and the bin
        // shows closed again.
        Play("press Manager SpawnJumpButton", "drag 0 0 0 -6");
        Assert.Equal(new Color(0, 0.596f, 1, 1), Tiles.Single().GetComponent<SpriteRenderer>().color);
        Assert.Equal("trash_closed", Sprite(bin));
        // Moved by hand, with no drag, so only the contact in the next frame acts; wait 0.02
        // rounds to that one frame.
        Tiles.Single().transform.position = new Vector3(0, -3);
        Play("wait 0.02");
        Assert.Equal("trash_open", Sprite(bin));
        Assert.Equal(0.5f, Tiles.Single().GetComponent<SpriteRenderer>().color.a);
        // Released over the bin this time, the tile is gone and the bin shows closed.
        Play("drag 0 -3 0.2 -3");
        Assert.Empty(Tiles);
        Assert.Equal("trash_closed", Sprite(bin));
    }

    [Fact]
    public void Job4_HandleStretchesAMoveTile()
    {
        Level1();
        // At x 0.5 both the tile's box and the handle's cover the point, and the handle comes
        // later in the scene, so the drag takes it. The handle's scale halves as the tile's
        // doubles, which keeps its width at 2 × 0.5 = 1 unit.
        Play("press Manager SpawnRightButton", "drag 0.5 0 1.5 0");
        var tile = Tiles.Single().transform;
        Near(2, tile.localScale.x);
        Near(0.5, tile.GetChild(0).localScale.x);
    }

    [Fact]
    public void Resize_StopsAtHalfAndLeavesJumpTilesAlone()
    {
        Level1();
        // Pulled far past the tile, its scale stops at 0.5 and the handle grows to 2 to match.
        Play("press Manager SpawnLeftButton", "drag 0.5 0 -2 0");
        Assert.Equal(0.5f, Tiles[0].transform.localScale.x);
        Assert.Equal(2f, Tiles[0].transform.GetChild(0).localScale.x);
        Play("press Manager SpawnJumpButton");
        // A jump tile's handle is hidden, so no drag through Run can reach it and the test sends
        // the messages itself; 120 pixels is two units at 60 pixels a unit, and the scale stays 1.
        var handle = Tiles[1].transform.GetChild(0).gameObject;
        handle.SendMessage("OnMouseDown");
        Input.mousePosition += new Vector3(120, 0);
        handle.SendMessage("OnMouseDrag");
        Assert.Equal(1f, Tiles[1].transform.localScale.x);
    }

    [Fact]
    public void Job5_StartTagsTheRobotWalksItRightAndLocksTiles()
    {
        Level1();
        // The first jump tile is dropped in the bin and destroyed, so the right tile at the origin
        // is the only one; a second after the start the robot has gone from -3 to about -1.
        Play("press Manager SpawnJumpButton", "drag 0 0 0 -3", "press Manager SpawnRightButton", "press Manager emergencyButton", "wait 1");
        Assert.Equal("Player", Get("Player").tag);
        Near(-1, At("Player").x);
        Assert.StartsWith("walk_right", Sprite(Get("Player")));
        // The run locks the tile, so dragging it up leaves it at the origin.
        Play("drag 0 0 0 2");
        Assert.Equal(new Vector3(0, 0), Tiles.Single().transform.position);
    }

    [Fact]
    public void Job6_TilesSteerOnlyThePlayer()
    {
        Level1();
        Play("press Manager SpawnLeftButton", "drag 0 0 -3 0", "wait 1");
        // Before the run, the robot keeps its idle sprite even with a left tile on its spot.
        Assert.Equal("robot", Sprite(Get("Player")));
        Play("drag -3 0 2 0", "press Manager SpawnJumpButton", "press Manager emergencyButton", "wait 1.5");
        Near(0, At("Player").x);
        Assert.Equal(5f, Get("Player").GetComponent<Rigidbody2D>().velocity.y);
        Play("wait 1.5");
        Near(-1, At("Player").x);
        Assert.StartsWith("walk_left", Sprite(Get("Player")));
    }

    [Fact]
    public void Job7_AttackStopsTheRobotFiresOneLaserAheadThenWalksOn()
    {
        Level1();
        // The attack tile at x 1 stops the robot near 0, where its unit box meets the tile's; the
        // laser appears 3.3 ahead, so its six-unit box spans about 0.3 to 6.3 and covers the laser
        // trigger at 4.
        Play("press Manager SpawnAttackButton", "drag 0 0 1 0", "press Manager emergencyButton", "wait 2.3");
        var robot = Get("Player");
        Near(0, robot.transform.position.x);
        Assert.StartsWith("attack_right", Sprite(robot));
        Near(3.3, At("Laser(Clone)").x - robot.transform.position.x);
        Play("wait 1");
        Assert.StartsWith("walk_right", Sprite(robot));
        Assert.InRange(robot.transform.position.x, 1, 2);
        // A single laser, and the trigger it touched is gone; the tower at 7 follows half a second
        // later.
        Assert.Single(Engine.scene, g => g.name == "Laser(Clone)");
        Assert.Null(Get("LaserTrigger"));
        Play("wait 0.5");
        Assert.Null(Get("LaserTower"));
    }

    [Fact]
    public void Job8_LaserGrowsWanesAndBringsDownWhatItTouches()
    {
        Level1();
        // The robot stops near 4.5, so the laser sits near 7.8 and spans 4.8 to 10.8: it reaches
        // the tower at 7 and the turret at 10 but not the trigger at 4, which stays.
        Play("press Manager SpawnAttackButton", "drag 0 0 5.5 0", "press Manager emergencyButton", "wait 4.5", "press Player Death");
        var laser = Get("Laser(Clone)");
        Assert.Null(Get("Turret"));
        Assert.NotNull(Get("LaserTrigger"));
        Play("wait 2");
        Assert.Null(Get("LaserTower"));
        // Two seconds on, the laser is still growing and keeps its first sprite; three more and it
        // is full height, waning and partly faded; two more and it is gone.
        Assert.InRange(laser.transform.localScale.y, 0.1, 0.9);
        Assert.Equal("laser", Sprite(laser));
        Play("wait 3");
        Near(1, laser.transform.localScale.y);
        Assert.Equal("laser_waning", Sprite(laser));
        Assert.InRange(laser.GetComponent<SpriteRenderer>().color.a, 0.1, 0.9);
        Play("wait 2");
        Assert.Null(Get("Laser(Clone)"));
    }

    [Fact]
    public void Job9_TowerShowsItsDeathFramesOnceThroughTheTrigger()
    {
        Level1();
        // The tower steps through its death frames, whether set off by the trigger's destory or by
        // Die, and is removed within the following second.
        Play("press LaserTrigger destory", "wait 0.4");
        Assert.Equal("tower_death0", Sprite(Get("LaserTower")));
        Play("press LaserTower Die", "wait 0.3");
        Assert.Equal("tower_death1", Sprite(Get("LaserTower")));
        Play("wait 1");
        Assert.Null(Get("LaserTower"));
    }

    [Fact]
    public void Job10_TurretFiresEveryFourSecondsAndItsBulletKillsThePlayer()
    {
        Level1();
        // With the tower gone from the bullet's path, the turret, whose fire point is at x 9,
        // switches to attack between 1.8 and 2.05 s, and again about four seconds later.
        Play("press LaserTower Die", "press Manager emergencyButton", "wait 1.8");
        Assert.Equal("turret_idle", Sprite(Get("Turret")));
        Assert.Null(Get("Bullet(Clone)"));
        Play("wait 0.25");
        Assert.Equal("turret_attack", Sprite(Get("Turret")));
        Assert.InRange(At("Bullet(Clone)").x, 3, 8);
        Play("wait 0.3");
        // The bullet is spent on the robot.
        Dead();
        Assert.Null(Get("Bullet(Clone)"));
        Play("wait 2");
        Assert.Equal("turret_idle", Sprite(Get("Turret")));
        Play("wait 2");
        Assert.Equal("turret_attack", Sprite(Get("Turret")));
        Play("press Turret Die");
        Assert.Null(Get("Turret"));
    }

    [Fact]
    public void Bullet_IsDestroyedByWhatItHitsAndSparesAnUntaggedRobot()
    {
        Level1();
        // Without a start, the tower at 7 stands between the fire point at 9 and the robot, and
        // the first bullet is gone by 2.1 s with the tower still there.
        Play("wait 2.1");
        Assert.Null(Get("Bullet(Clone)"));
        Assert.NotNull(Get("LaserTower"));
        // With the tower down, bullets reach the robot, which is not yet tagged Player, so they
        // are destroyed and it lives.
        Play("press LaserTower Die", "wait 4.5");
        Assert.Null(Get("Bullet(Clone)"));
        Assert.NotNull(Get("Player"));
        Assert.False(Get("DeathPanel").activeSelf);
    }

    [Fact]
    public void Job11_SpikeTrapsLaserEnemiesAndTheirBeam()
    {
        Example.Begin();
        // Loaded between frames, so the single frame of wait 0.02 builds Level 2 and starts it.
        SceneManager.LoadScene("Level 2");
        Play("wait 0.02");
        var animator = Get("LaserEnemy").GetComponent<Animator>();
        Assert.True(animator.GetBool("Attack"));
        Play("press LaserEnemy Die");
        Assert.True(animator.GetBool("Dead"));
        Play("press Manager emergencyButton", "wait 4");
        Dead();
        // Neither the laser enemy nor the spike trap changes sprite.
        Assert.Equal(new[] { "laser_enemy", "spikes" }, new[] { Get("LaserEnemy"), Get("SpikeTrap") }.Select(Sprite));
        // ReviveClick can be pressed because the panel is shown; the left tile at -1 then turns
        // the robot back toward the left-hand hazards for the second death.
        Play("press DeathPanel ReviveClick", "press Manager SpawnLeftButton", "drag 0 0 -1 0", "press Manager emergencyButton", "wait 4");
        Dead();
    }

    [Fact]
    public void Job12_DeathShowsThePanelLeavesACorpseWhereTheRobotStoppedAndUnlocksTheTiles()
    {
        Level1();
        // The jump tile goes in the bin; the left tile at -1.9 turns the robot almost at once, and
        // it walks left into the spike trap at -7, whose box it meets at -6.
        Play("press Manager SpawnJumpButton", "drag 0 0 0 -3", "press Manager SpawnLeftButton", "drag 0 0 -1.9 0", "press Manager emergencyButton", "wait 2");
        Assert.Equal("death0", Sprite(Get("Player")));
        Dead();
        Near(-6, At("Corpse(Clone)").x);
        // After the death the tile can be dragged again.
        Play("drag -1.9 0 1 0");
        Near(1, Tiles.Single().transform.position.x);
    }

    [Fact]
    public void Job13_ReviveReloadsTheLevelAndTheCameraTakesANewPlayerUnlessDead()
    {
        Level1();
        var camera = Get("Main Camera").GetComponent<CameraMovement>();
        Assert.Same(Get("Player").transform, camera.target);
        var other = Get("TrashBin");
        (camera.dead, camera.newPlayer) = (true, other);
        Play("wait 0.02");
        Assert.Same(Get("Player").transform, camera.target);
        camera.dead = false;
        Play("wait 0.02");
        Assert.Same(other.transform, camera.target);
        Assert.Null(camera.newPlayer);

        // Revive reloads the level: the robot is back at -3 and no tiles remain.
        Play("press Manager SpawnJumpButton", "press Manager emergencyButton", "wait 1", "press Player Death", "press DeathPanel ReviveClick");
        Assert.False(Get("DeathPanel").activeSelf);
        Assert.Equal(new Vector3(-3, 0), At("Player"));
        Assert.Empty(Tiles);
        // The manager's ReviveButton does the same and leaves the robot untagged until the next
        // start.
        Play("press Manager SpawnJumpButton", "press Manager emergencyButton", "wait 1", "press Manager ReviveButton");
        Assert.Equal(new Vector3(-3, 0), At("Player"));
        Assert.Equal("Untagged", Get("Player").tag);
        Assert.Empty(Tiles);
    }

    [Fact]
    public void Job14_MenusAndTheExitLoadTheirScenes()
    {
        Example.Begin();
        string Active() => $"{SceneManager.GetActiveScene().name} {SceneManager.GetActiveScene().buildIndex}";
        Assert.Equal("MainMenu 0", Active());
        // Credits is index 3 and is built by the same Menu method.
        Play("press Menu creditScene");
        Assert.Equal("Credits 3", Active());
        Play("press Menu mainMenuButton");
        Assert.Equal("MainMenu 0", Active());
        Play("press Menu StartButton");
        Assert.Equal("Level 1 1", Active());
        // Nine seconds after the start, the exit has loaded the next scene, Level 2.
        Play("wait 1.5", "press Manager emergencyButton", "wait 9");
        Assert.Equal("Level 2 2", Active());
    }

    [Fact]
    public void Job15_PlayerDeathFreezesTime()
    {
        Level1();
        Play("press Manager emergencyButton", "wait 0.5", "press Player Attack", "press Player death");
        var robot = Get("Player");
        var frame = Sprite(robot);
        Play("wait 3");
        Assert.Equal(frame, Sprite(robot));
        Assert.Equal("turret_idle", Sprite(Get("Turret")));
        Assert.Null(Get("Bullet(Clone)"));
        Assert.Null(Get("Laser(Clone)"));
    }

    [Fact]
    public void Attack_KeepsTheSpritesOfARobotThatIsNotWalkingAndFiresTheWayItWalks()
    {
        Level1();
        // A robot that never started walking keeps its sprite, fires nothing and stays at -3.
        Play("press Player Attack", "wait 2");
        Assert.Equal("robot", Sprite(Get("Player")));
        Assert.Null(Get("Laser(Clone)"));
        Assert.Equal(new Vector3(-3, 0), At("Player"));
        // The left tile turns the robot at once, the attack tile at -4.5 stops it near -3.5, and
        // the laser appears 3.3 to its left.
        Play("press Manager SpawnLeftButton", "drag 0 0 -1.9 0", "press Manager SpawnAttackButton", "drag 0 0 -4.5 0", "press Manager emergencyButton", "wait 1.2");
        Assert.StartsWith("attack_left", Sprite(Get("Player")));
        Near(-3.3, At("Laser(Clone)").x - At("Player").x);
    }
}
