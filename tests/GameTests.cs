using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static GameManager Manager => Get<GameManager>("GameManager");
    static Rigidbody2D PlayerBody => Get<Rigidbody2D>("Player");
    static Rigidbody2D EnemyBody => Get<Rigidbody2D>("Enemy");
    static string Scene => SceneManager.GetActiveScene().name;

    static void Begin(string scene)
    {
        Program.Register();
        foreach (GameManager kept in Object.FindObjectsOfType<GameManager>())
        {
            Object.Destroy(kept.gameObject);
        }
        SceneManager.LoadScene(scene);
        Run(1);
    }

    static void Run(int frames, params string[] keys)
    {
        Input.held.Clear();
        // A key counts as pressed only on the first frame of a call, since Input.Next compares
        // with the previous frame; held keys still act every frame.
        Input.held.UnionWith(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static object Anim(string name, string parameter) => Get<Animator>(name).parameters[parameter];

    static void Put(string name, float x, float y) => Get<Rigidbody2D>(name).position = new Vector2(x, y);

    [Fact]
    public void StartClearsTimeAndTriesAndLoadsScene00()
    {
        Begin("Title");
        Manager.Try = 3;
        Run(5);
        Get<start>("start").OnClick();
        Run(1);
        // At most one 0.02 s frame is counted after the click reset the clock.
        Assert.True(Manager.playTime < 0.03f && Manager.Try == 0 && Scene == "Scene00");
    }

    [Fact]
    public void ExitEndsTheRun()
    {
        Begin("Title");
        Get<Exit>("Exit").OnClick();
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void OneGameManagerKeepsItsCountsAndStopsItsClockOnEnd()
    {
        Begin("Title");
        GameManager manager = Manager;
        Get<start>("start").OnClick();
        Run(50, "r");
        SceneManager.LoadScene("End");
        Run(1);
        float time = manager.playTime;
        Run(10);
        // Fifty frames are about 1 s, hence above 0.9; r held that long is pressed once, so one
        // try; the clock must not move in the ten frames after End.
        Assert.True(Assert.Single(Object.FindObjectsOfType<GameManager>()) == manager && manager.Try == 1 && time > 0.9f && manager.playTime == time);
    }

    [Fact]
    public void HudShowsTimeInTenthsAndTries()
    {
        Begin("Scene00");
        Manager.playTime = 12.31f;
        Manager.Try = 2;
        Run(1);
        // 12.31 s shows in tenths, then the tries on the next line.
        Assert.Equal("12.3\n2", Get<Text>("Playtime").text);
    }

    [Fact]
    public void RunningIsCappedAndSlowsByFrictionExceptOnIce()
    {
        foreach (string scene in new[] { "Scene00", "Scene01" })
        {
            Begin(scene);
            Run(1, "left");
            Assert.True(Get<SpriteRenderer>("Player").flipX);
            Run(20, "right");
            float x = PlayerBody.position.x;
            Run(1, "right");
            // The cap of 5 allows at most 5 × 0.02 = 0.1 per frame.
            Assert.True(PlayerBody.position.x - x < 0.101f && !Get<SpriteRenderer>("Player").flipX && (bool)Anim("Player", "isWalk"));
            Run(1);
            // Released, floor friction 0.3 leaves 5 × 0.3 = 1.5, while ice keeps 5.
            Assert.Equal(scene == "Scene00" ? 1.5f : 5, PlayerBody.velocity.x, 4);
        }
    }

    [Fact]
    public void JumpLiftsOnceUntilLanding()
    {
        Begin("Scene00");
        Run(10, "jump");
        Assert.True(PlayerBody.position.y > 1 && (bool)Anim("Player", "isJump") && Get<AudioSource>("SoundManager").isPlaying);
        // Releasing for a frame makes the next jump a fresh press; the lower velocity proves no
        // second lift mid-air.
        Run(1);
        Run(1, "jump");
        Assert.True(PlayerBody.velocity.y < 5);
        Run(80);
        Assert.False((bool)Anim("Player", "isJump"));
        Run(1, "jump");
        // Landed, a fresh press sets exactly the jump power 7.
        Assert.Equal(7, PlayerBody.velocity.y);
    }

    [Fact]
    public void EnemyWalksThinksTurnsAtLedgesAndIsRemovedWhenFallen()
    {
        Begin("Scene00");
        Enemy enemy = Get<Enemy>("Enemy");
        Run(95);
        Assert.True(EnemyBody.velocity.x == 1.5f && !Get<Animator>("Enemy").parameters.ContainsKey("WalkSpeed"));
        Run(10);
        Assert.Equal(enemy.NextMove, Anim("Enemy", "WalkSpeed"));
        // Overwriting WalkSpeed with a value unlike NextMove shows the later match was written
        // again.
        Get<Animator>("Enemy").SetInteger("WalkSpeed", enemy.NextMove + 7);
        Run(100);
        Assert.Equal(enemy.NextMove, Anim("Enemy", "WalkSpeed"));
        enemy.NextMove = 1;
        // x 15.5 is by the floor's right end at 16, so one frame turns the enemy.
        Put("Enemy", 15.5f, 0.5f);
        Run(1);
        Assert.Equal(-1, enemy.NextMove);
        Put("Enemy", 30, 0.5f);
        Run(80);
        Assert.Null(GameObject.Find("Enemy"));
    }

    [Fact]
    public void LandingOnTheEnemyStompsIt()
    {
        Begin("Scene00");
        // Dropped from above the enemy at x 5, the player lands on it and bounces.
        Put("Player", 5, 2.5f);
        Run(24);
        Assert.True(PlayerBody.velocity.y > 0 && GameObject.Find("Enemy").layer == 10 && Get<AudioSource>("Enemy").isPlaying && Get<SpriteRenderer>("Enemy").color.a < 1);
        Assert.False(Get<CapsuleCollider2D>("Enemy").enabled);
        float speed = EnemyBody.velocity.x;
        Get<Enemy>("Enemy").NextMove = -1;
        Run(1);
        Assert.Equal(speed, EnemyBody.velocity.x);
    }

    [Fact]
    public void WalkingIntoTheEnemyKnocksThePlayerOutAndRestarts()
    {
        Begin("Scene00");
        GameObject player = GameObject.Find("Player");
        Run(70, "right");
        float speed = PlayerBody.velocity.x;
        Run(1, "right");
        // The knockback speed holds exactly a frame later, with the player's collider off.
        Assert.True(player.layer == 10 && speed < 0 && PlayerBody.velocity.x == speed && !Get<CapsuleCollider2D>("Player").enabled);
        Run(200);
        Assert.True(Manager.Try == 1 && GameObject.Find("Player") != player);
    }

    [Fact]
    public void TheCoinOpensTheFlag()
    {
        Begin("Scene00");
        // Touching the flag before the coin leaves it faded and loads nothing.
        Put("Player", 13, 0.5f);
        Run(2);
        Assert.True(Get<SpriteRenderer>("Finish").color.a < 1 && Scene == "Scene00");
        Put("Player", 9, 0.5f);
        Run(1);
        Assert.True(Get<Player>("Player").coin && Get<AudioSource>("Player").isPlaying && GameObject.Find("coin") == null);
        Assert.True(Get<SpriteRenderer>("Finish").color.a == 1 && Get<Collider2D>("Finish").enabled);
    }

    [Fact]
    public void TheOpenFlagLoadsTheNextStageOrEnd()
    {
        foreach (string scene in new[] { "Scene00", "Scene02" })
        {
            Begin(scene);
            // One frame passes with the coin set before the player touches the flag; Scene02's
            // flag leads to End.
            Get<Player>("Player").coin = true;
            Run(1);
            Put("Player", 13, 0.5f);
            Run(2);
            Assert.Equal(scene == "Scene00" ? "Scene01" : "End", Scene);
        }
    }

    [Fact]
    public void RestartByKeyOrPitCountsOneTry()
    {
        Begin("Scene00");
        GameObject player = GameObject.Find("Player");
        Run(20, "r");
        Assert.True(Manager.Try == 1 && GameObject.Find("Player") != player);
        // x -6 is past the floor's left end at -3, so the player falls into the pit.
        Put("Player", -6, 0.5f);
        Run(100);
        Assert.Equal(2, Manager.Try);
    }
}
