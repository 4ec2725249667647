/*
 * These tests drive the game end to end through the same text commands the program accepts. xUnit
 * builds a new instance for each test, so the constructor captures console output in a fresh
 * writer and calls Program.Start before any command runs. Helpers send commands, step the engine
 * until a condition holds, and read player state, UI texts and active objects. Sounds are checked
 * by counting "sound: name" lines in the captured output. The route helpers depend on call order:
 * each one starts where the previous one stopped.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one shared world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scenes that the start builds and sends input as the start sends it.
public class GameTests
{
    /// <summary>
    /// Collects everything written to the console during one test, so that Heard counts only this
    /// test's sounds.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Redirecting output must come before Program.Start, or lines written during start-up would go
    /// to the old console.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Program.Start();
    }

    /// <summary>
    /// Each property looks its object up again on every read, so it keeps working after a scene
    /// reload replaces the player.
    /// </summary>
    private static Transform Player => Object.FindFirstObjectByType<PlayerMovement>().transform;
    private static float X => Player.position.x;
    private static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().linearVelocity;
    private static bool Alive => Player.GetComponent<PlayerHealth>().IsAlive;
    private static bool Locked => Object.FindFirstObjectByType<PlayerMovement>().isMovementLocked;
    private static int Keys => Object.FindFirstObjectByType<KeyCollect>().GetKeyCounter();
    /// <summary>
    /// The true argument includes inactive children, so jellies can be collected before they wake.
    /// </summary>
    private static JellyMovement[] Jellies => Object.FindFirstObjectByType<JellyActivate>().GetComponentsInChildren<JellyMovement>(true);
    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Single throws if no text or more than one text with that name exists under the session,
    /// which makes a missing or duplicated UI label fail the test.
    /// </summary>
    private static TextMeshProUGUI Text(string name) => Object.FindFirstObjectByType<GameSession>()
        .GetComponentsInChildren<TextMeshProUGUI>(true).Single(t => t.name == name);

    /// <summary>
    /// Only active objects count, so an object that exists but is hidden reads as not shown.
    /// </summary>
    private static bool Shown(string name) => Engine.ActiveObjects.Any(o => o.name == name);

    /// <summary>
    /// Each sound must end its own line; "sound: jump\n" is counted, while "sound: jumping\n" is
    /// not.
    /// </summary>
    private int Heard(string sound) => Regex.Matches(output.ToString(), "sound: " + sound + "\n").Count;

    private static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    /// <summary>
    /// The condition is checked before each step, so a condition that already holds costs no engine
    /// step.
    /// </summary>
    private static void Until(Func<bool> done, float seconds = 10f)
    {
        // t adds up simulated seconds rather than iterations; at 0.02 per step, the default 10
        // seconds allows 500 steps.
        for (float t = 0f; !done(); t += Time.deltaTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step();
        }
    }

    // From the start: left into the hazards' spike.
    private static void DieOnTheSpike()
    {
        Do("move -1 0");
        Until(() => !Alive);
    }

    // From the start: stomp the enemy, take three keys, jump the puzzle spike, stop at the jellies' low wall.
    private static void ToJellies()
    {
        // The jump at x 6.5 is timed to land on the enemy, and the jump at 19.6 clears the puzzle
        // spike. Stopping at 24.2 leaves the player at the jellies' low wall.
        Do("move 1 0");
        Until(() => X >= 6.5f);
        Do("jump");
        Until(() => X >= 19.6f);
        Do("jump");
        Until(() => X >= 24.2f);
        Do("move 0 0");
    }

    private static void ShootJellies(int shots)
    {
        // The one-second wait between shots lets each bullet expire before the next is fired.
        for (int i = 0; i < shots; i++) Do("attack", "wait 1");
    }

    // Back over the puzzle spike onto the button, then turn for the fourth key.
    private static void PressButton()
    {
        Do("move -1 0");
        Until(() => X <= 22.4f);
        Do("jump");
        // Waiting for the lock shows that the button was reached; moving right afterwards heads
        // for the key it reveals.
        Until(() => Locked);
        Do("move 1 0");
    }

    // The whole level up to the fourth key, then heading for the exit.
    private static void Route()
    {
        ToJellies();
        ShootJellies(8);
        PressButton();
        // Moving left after the fourth key is the direction of the exit that this key opens.
        Until(() => Keys == 4);
        Do("move -1 0");
    }

    [Fact]
    public void RunMovesAtMoveSpeedFacingTheWayAndStopsWithoutInput()
    {
        Do("start", "move -1 0", "wait 0.2");
        // A negative localScale.x is how facing left shows.
        Assert.Equal(-1f, Player.localScale.x);
        Do("move 1 0", "wait 0.5");
        // After half a second of running, the speed is exactly 3, with no ramp left.
        Assert.Equal(3f, Velocity.x);
        Assert.Equal(1f, Player.localScale.x);
        Do("move 0 0");
        Assert.Equal(0f, Velocity.x);
    }

    [Fact]
    public void JumpRisesFromTheGroundOnlyAndAnEarlyReleaseHalvesTheRise()
    {
        Do("start", "wait 0.1", "jump");
        Assert.InRange(Velocity.y, 12f, 13f);
        Do("wait 0.1");
        float rising = Velocity.y;
        Do("release");
        float halved = Velocity.y;
        // Releasing halves the upward speed; the lower bound allows up to 1 less than half.
        Assert.InRange(halved, rising / 2f - 1f, rising / 2f);
        Do("jump");
        // A second jump in the air gives no new lift, and only one jump sound is heard.
        Assert.True(Velocity.y < halved);
        Assert.Equal(1, Heard("jump"));
    }

    [Fact]
    public void WallSlideHoldsTheFallAndAWallJumpKicksAwayOncePerSide()
    {
        Do("start", "move -1 0");
        Until(() => X <= -3.6f);
        Do("jump");
        Until(() => X <= -12.99f);
        Do("jump");
        Until(() => Velocity.y < 0f);
        Do("wait 0.3");
        // Sliding holds the fall between -2.6 and -2 instead of letting it keep speeding up.
        Assert.InRange(Velocity.y, -2.6f, -2f);
        Do("jump");
        // The kick pushes right at 2 away from the left wall.
        Assert.Equal(2f, Velocity.x);
        Assert.InRange(Velocity.y, 11f, 12f);
        Until(() => X <= -12.99f);
        Do("jump");
        // Back at the same wall, a second jump gives no kick: the player still falls with no
        // sideways speed.
        Assert.True(Velocity.y < 0f);
        Assert.Equal(0f, Velocity.x);
    }

    [Fact]
    public void LadderClimbsWithoutGravityAndGravityReturnsOffIt()
    {
        Do("start", "move 1 0");
        Until(() => X >= 2.5f);
        Do("move 0 1");
        // On the ladder, up input gives a speed of 15 and gravity is 0. Stepping off restores a
        // gravity scale of 3.
        Assert.Equal(15f, Velocity.y);
        Assert.Equal(0f, Player.GetComponent<Rigidbody2D>().gravityScale);
        Do("move 1 0", "wait 0.5");
        Assert.Equal(3f, Player.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void ShotFliesFromTheGunTheWayThePlayerFacesForASecondAndNotOnceDead()
    {
        Do("start", "move -1 0", "wait 0.1", "move 0 0", "attack");
        var bullet = Object.FindFirstObjectByType<Bullet>();
        // Facing left, the bullet appears 0.8 left of the player at height 0.7 and flies at -10.
        Assert.Equal(X - 0.8f, bullet.transform.position.x, 3);
        Assert.Equal(0.7f, bullet.transform.position.y, 3);
        Assert.Equal(-10f, bullet.GetComponent<Rigidbody2D>().linearVelocity.x);
        Assert.Equal(1, Heard("shot"));
        Do("wait 0.9");
        // These checks use Unity's Object equality, under which a destroyed object compares equal
        // to null; the bullet's life ends between 0.9 and 1.1 seconds.
        Assert.True(bullet != null);
        Do("wait 0.2");
        Assert.True(bullet == null);
        DieOnTheSpike();
        Do("attack");
        Assert.Null(Object.FindFirstObjectByType<Bullet>());
    }

    [Fact]
    public void StompWithinTheJumpBufferBouncesAndRemovesTheEnemyButItsSideKills()
    {
        Do("start", "move 1 0");
        Until(() => !Alive);
        // Walking into the enemy without jumping kills the player before x 8.1.
        Assert.True(X < 8.1f);

        // Calling Program.Start again resets the world for the second half of the test.
        Program.Start();
        Do("start", "move 1 0");
        Until(() => X >= 6.5f);
        Do("jump");
        Until(() => Velocity.y > 13.5f);
        // The bounce is the jump speed times 1.1, so 13 × 1.1 = 14.3. Waiting for more than 13.5
        // skips the plain jump, which the jump test holds to 12 to 13.
        Assert.Equal(13f * 1.1f, Velocity.y, 3);
        Do("wait 0.1");
        Assert.Null(Object.FindFirstObjectByType<EnemyBehavior>());
        Assert.True(Alive);
    }

    [Fact]
    public void JelliesWakeTurnAtWallsAndDieToTheFourthBulletShowingThePuzzleButton()
    {
        Do("start");
        var jellies = Jellies;
        ToJellies();
        Assert.All(jellies, jelly => Assert.True(jelly.enabled));
        ShootJellies(3);
        // Three hits leave both jellies; the fourth removes the first, and the second is then
        // moving left.
        Assert.True(jellies[0] != null && jellies[1] != null);
        ShootJellies(1);
        Assert.True(jellies[0] == null);
        Assert.True(jellies[1].GetComponent<Rigidbody2D>().linearVelocity.x < 0f);
        Assert.False(Shown("Puzzle Button"));
        ShootJellies(4);
        Assert.True(jellies[1] == null);
        Do("wait 0.1");
        Assert.True(Shown("Puzzle Button"));

        // Without the right wall the floor's end at x 36 is a ledge: the jelly turns there and stays on the floor.
        Program.Start();
        Do("start");
        // The wall is disabled before the route, so the jelly meets the floor's end instead.
        Engine.ActiveObjects.Single(o => o.name == "Right Wall").SetActive(false);
        var jelly = Jellies[1];
        ToJellies();
        Do("wait 6");
        Assert.Equal(0.4f, jelly.transform.position.y, 2);
        Assert.True(jelly.GetComponent<Rigidbody2D>().linearVelocity.x < 0f);
    }

    [Fact]
    public void PuzzleButtonShowsTheKeyRemovesItsSpikeAndLocksMovementForTheCameraSequence()
    {
        Do("start");
        ToJellies();
        ShootJellies(8);
        Assert.False(Shown("Key"));
        PressButton();
        Assert.True(Shown("Key"));
        Assert.False(Shown("Puzzle Spike"));
        // The lock is still on 3.4 seconds after the press and is off by 3.6.
        Do("wait 3.4");
        Assert.True(Locked);
        Do("wait 0.2");
        Assert.False(Locked);
    }

    [Fact]
    public void KeysCountOnceShowOnLaterLevelsAndTheFourthOpensTheExit()
    {
        Do("start", "wait 0.1");
        Assert.False(Text("Keys").gameObject.activeSelf);
        // Scene 2 is played directly, as the engine plays a scene that is opened.
        SceneManager.LoadScene(2);
        Do("wait 0.1");
        Assert.Equal("0/4", Text("Keys").text);
        ToJellies();
        // ToJellies alone collects three keys on the way.
        Assert.Equal(3, Keys);
        Assert.Equal("3/4", Text("Keys").text);
        Assert.True(Shown("Spike"));
        ShootJellies(8);
        PressButton();
        Until(() => Keys == 4);
        Do("wait 0.1");
        Assert.Equal("4/4", Text("Keys").text);
        Assert.True(Shown("Level Exit"));
        Assert.False(Shown("Spike"));
    }

    [Fact]
    public void CoinPlaysItsSoundAndGoes()
    {
        Do("start", "move 1 0");
        var coin = Object.FindFirstObjectByType<CoinPickUp>();
        Until(() => coin == null);
        Assert.Equal(1, Heard("coin"));
    }

    [Fact]
    public void DeathTakesALifeAndReloadsUntilGameOverReturnsToTheMenu()
    {
        Do("start");
        var session = Object.FindFirstObjectByType<GameSession>();
        // Each of the first three deaths reloads the level after 2 seconds. Lives show 2, 1 and 0,
        // the coin returns, and one ScenePersist and the same session remain.
        foreach (string lives in new[] { "2", "1", "0" })
        {
            DieOnTheSpike();
            Do("wait 2");
            Assert.Equal(lives, Text("Lives").text);
            Assert.True(Alive);
            Assert.Equal(0f, X);
            Assert.NotNull(Object.FindFirstObjectByType<CoinPickUp>());
            Assert.Single(Engine.ActiveObjects, o => o.name == "ScenePersist");
            Assert.Same(session, Object.FindFirstObjectByType<GameSession>());
        }
        DieOnTheSpike();
        // The fourth death returns to the menu and removes the session; four death sounds but one
        // game-over sound are heard.
        Until(() => Scene == 0);
        Assert.Null(Object.FindFirstObjectByType<GameSession>());
        Assert.Equal(1, Heard("game over"));
        Assert.Equal(4, Heard("death"));
        Do("start", "wait 0.1");
        // Starting again shows 3 lives, so the old count is gone.
        Assert.Equal("3", Text("Lives").text);
    }

    [Fact]
    public void LevelExitLoadsTheNextSceneAfterASecond()
    {
        Do("start");
        Route();
        // The exit loads the next scene between 0.9 and 1.1 seconds after the player is back at x
        // 20.
        Until(() => X <= 20f);
        Do("wait 0.9");
        Assert.Equal(1, Scene);
        Do("wait 0.2");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void MenuStartsLevelOneDropsASessionLeftByTheWrapAndQuits()
    {
        bool quit = false;
        // The handler records whether Application.quitting is raised by the "quit" command.
        Application.quitting += () => quit = true;
        Do("start", "wait 0.1");
        Assert.Equal(1, Scene);
        // The last scene is played directly, so that its exit wraps to the menu.
        SceneManager.LoadScene(2);
        Do("wait 0.1");
        // Finishing the last scene wraps to scene 0, and the session it carried is gone there.
        Route();
        Until(() => Scene == 0);
        Do("wait 0.1");
        Assert.Null(Object.FindFirstObjectByType<GameSession>());
        Do("quit");
        Assert.True(quit);
    }

    [Fact]
    public void AnimatorShowsRunningAndClimbingAndFreezesOnDeath()
    {
        Do("start", "move 1 0", "wait 0.2");
        var animator = Player.GetComponent<Animator>();
        Assert.True(animator.GetBool("isRunning"));
        Until(() => X >= 2.5f);
        Assert.True(animator.GetBool("isClimbing"));
        Assert.False(animator.GetBool("isRunning"));
        DieOnTheSpike();
        // After death, the animator keeps its last values: Dying is set, isRunning stays true and
        // the player still faces left.
        Do("wait 0.5");
        Assert.True(animator.GetBool("Dying"));
        Assert.True(animator.GetBool("isRunning"));
        Assert.Equal(-1f, Player.localScale.x);
    }
}
