// The host's part: registers the scenes as the game's build holds them, then plays typed lines.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Words held as keys during a line's frames; "r" is the lower-cased name Input.GetKeyDown
    /// looks up for KeyCode.R.
    /// </summary>
    static readonly string[] keys = { "left", "right", "jump", "r" };

    public static void Main()
    {
        Register();
        SceneManager.LoadScene("Title");
        // The empty first line steps one frame with nothing held, which builds the Title scene;
        // the loop ends at end of input or once Application.Quit clears isPlaying.
        for (string line = ""; line != null && Application.isPlaying; line = Console.ReadLine())
        {
            int frames = 1;
            // Keys last only for their own line: "right 30" holds right for thirty frames, and the
            // next line starts with nothing held.
            Input.held.Clear();
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (word == "start")
                {
                    // Clicks happen before any frame is stepped; a scene without the button
                    // ignores the word.
                    GameObject.FindObjectsOfType<start>().FirstOrDefault()?.OnClick();
                }
                else if (word == "exit")
                {
                    GameObject.FindObjectsOfType<Exit>().FirstOrDefault()?.OnClick();
                }
                else if (keys.Contains(word))
                {
                    Input.held.Add(word);
                }
                else if (!int.TryParse(word, out frames))
                {
                    Console.WriteLine("unknown word: " + word);
                    break;
                }
            }
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
            Console.WriteLine(Status());
        }
    }

    public static void Register()
    {
        // Set before any stage is built, since Stage reads this entry for the floor.
        LayerMask.layers["platform"] = 8;
        SceneManager.builders["Title"] = () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("start").AddComponent<start>();
            new GameObject("Exit").AddComponent<Exit>();
        };
        SceneManager.builders["End"] = () =>
        {
            new GameObject("Exit").AddComponent<Exit>();
            Hud();
        };
        for (int i = 0; i < 3; i++)
        {
            // Copied per pass so each builder keeps its own stage; capturing i would give every
            // builder 3.
            int stage = i;
            SceneManager.builders["Scene0" + i] = () => Stage(stage);
        }
    }

    static void Stage(int stage)
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        Place("SoundManager", 0).AddComponent<SoundManager>();
        // The floor spans x -3 to 16 with its top at y 0, where bodies placed at the default y 0.5
        // with unit-height colliders rest; stage 1 names it icefloor.
        GameObject floor = Place(stage == 1 ? "icefloor" : "floor", 6.5f, -0.5f);
        floor.layer = LayerMask.layers["platform"];
        floor.AddComponent<BoxCollider2D>().size = new Vector2(19, 1);
        Player player = Body("Player", 0).AddComponent<Player>();
        player.stage = stage;
        player.friction = 0.3f;
        player.speed = 0.5f;
        player.maxSpeed = 5;
        player.jumpPower = 7;
        player.collisionPower = 8;
        Enemy enemy = Body("Enemy", 5).AddComponent<Enemy>();
        enemy.EnemySpeed = 1.5f;
        enemy.NextMove = 1;
        // The coin at x 9 and the flag at x 13 are triggers, so touching them sends
        // OnTriggerEnter2D instead of stopping bodies.
        Place("coin", 9).AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject flag = Place("Finish", 13);
        flag.AddComponent<BoxCollider2D>().isTrigger = true;
        flag.AddComponent<FinishFlag>().player = player;
        Hud();
    }

    static void Hud()
    {
        GameObject hud = new GameObject("Playtime");
        hud.AddComponent<Text>();
        hud.AddComponent<timeAndTry>();
    }

    static GameObject Place(string name, float x, float y = 0.5f)
    {
        GameObject o = new GameObject(name) { tag = name };
        o.transform.position = new Vector2(x, y);
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<AudioSource>();
        return o;
    }

    static GameObject Body(string name, float x)
    {
        GameObject o = Place(name, x);
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<CapsuleCollider2D>();
        o.AddComponent<Animator>();
        return o;
    }

    static string Status()
    {
        // Scene name, then each HUD text with its line break shown as " try ", the player's state
        // with the flag open while Finish's collider is enabled, and each enemy.
        string status = SceneManager.GetActiveScene().name;
        foreach (Text hud in GameObject.FindObjectsOfType<Text>())
        {
            status += " | time " + hud.text.Replace("\n", " try ");
        }
        foreach (Player player in GameObject.FindObjectsOfType<Player>())
        {
            status += $" | player {At(player)} coin {player.coin} flag " + (GameObject.Find("Finish").GetComponent<Collider2D>().enabled ? "open" : "closed");
        }
        foreach (Enemy enemy in GameObject.FindObjectsOfType<Enemy>())
        {
            status += $" | Enemy {At(enemy)}" + (enemy.gameObject.layer == 10 ? " stomped" : "");
        }
        return status;
    }

    static string At(Component c) => $"{c.transform.position.x:0.0},{c.transform.position.y:0.0}";
}
