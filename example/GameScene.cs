/*
 * Builds a playable scene in code. It makes music, a hidden comic viewer, a controllable player, a
 * 300-second quest and two bombs that share one explosion prefab and one kneeling controller, plus
 * a Simon-game canvas kept as a resource. Private serialized fields are filled by reflection
 * through Set. Build resets the engine, so it comes first. Wait then advances the engine in fixed
 * frames, Enter and Click inject player events, and Screen reads back the visible state as
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

// The game's scene as the editor would have saved it, built in code since no editor runs here, and
// the player's side of it: frames at 30 a second, a bomb's trigger, clicks, and what the screen shows.
public class GameScene
{
    /// <summary>
    /// One frame's length in seconds. Wait divides by it, so 1 s of waiting is 30 engine steps.
    /// </summary>
    public const float Frame = 1f / 30;
    public AudioSource music;
    public Text comicText;
    public GameObject player;
    public BaseQuest quest;
    public BombDemining[] bombs;
    /// <summary>
    /// Holds "running" until the static quest event fires, then becomes "completed" or "failed"
    /// through the handler set up in Build.
    /// </summary>
    public string questResult = "running";

    public static GameScene Build()
    {
        // Clears objects, resources and time, so this scene starts at time 0 with nothing left
        // over from an earlier Build.
        Engine.Reset();
        var scene = new GameScene();
        GTAQuestSystem.OnQuestCompleted += state => scene.questResult = state ? "completed" : "failed";
        scene.music = new GameObject("MMusic").AddComponent<AudioSource>();
        scene.music.Play();

        var shower = new GameObject("ComixShower").AddComponent<ComixShower>();
        shower.comix = Child(shower.gameObject, "Comix");
        // The comic starts inactive, so Screen reports it as "closed" until something activates
        // it.
        shower.comix.SetActive(false);
        var comix = shower.comix.AddComponent<ComixScript>();
        comix.comixImage = Child(shower.comix, "Image").AddComponent<Image>();
        comix.comixText = scene.comicText = Child(shower.comix, "Text").AddComponent<Text>();
        // Three sprites match the three texts by index.
        comix.comixSprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        comix.comixTexts = new[] { "comix_1", "comix_2", "comix_3" };

        scene.player = new GameObject("Player") { tag = "Player" };
        scene.player.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        foreach (var bone in new[] { HumanBodyBones.Hips, HumanBodyBones.Spine, HumanBodyBones.Head })
            Child(scene.player, bone.ToString());
        scene.player.AddComponent<Rigidbody>();
        scene.player.AddComponent<Collider>();
        scene.player.AddComponent<GTAThirdPersonUserControl>();
        scene.player.AddComponent<GTAThirdPersonCharacter>();

        scene.quest = new GameObject("Quest").AddComponent<BaseQuest>();
        // BaseQuest.Update subtracts each frame's delta from this and reports a failure once it
        // reaches zero.
        scene.quest.time = 300;

        var explosion = new GameObject("BigExplosion");
        // Registering it marks the explosion as a prefab, which keeps it out of the running scene;
        // Screen counts only objects named "BigExplosion(Clone)", so the prefab itself is never
        // counted.
        Engine.AddResource("BigExplosion", explosion);
        var kneeling = new RuntimeAnimatorController();
        kneeling.clips[""] = new KeyValuePair<float, string>(1.5f, "OnEndSitDownKnee");
        kneeling.clips["Standingup"] = new KeyValuePair<float, string>(1.5f, "OnEndStendingUp");
        scene.bombs = new[] { new Vector3(4, 0, 6), new Vector3(-8, 0, 12) }.Select(position =>
        {
            var bomb = new GameObject("Bomb").AddComponent<BombDemining>();
            // The bomb and its model share one position. BombModel is the first child, so
            // GetChild(0) below and in Screen both find it.
            bomb.transform.position = Child(bomb.gameObject, "BombModel").transform.position = position;
            bomb.gameObject.AddComponent<MeshRenderer>();
            bomb.gameObject.AddComponent<IndicateObjOnMap>();
            Set(bomb, "_prefabBigExplosion", explosion);
            Set(bomb, "_bomb", bomb.transform.GetChild(0).gameObject);
            Set(bomb, "_runtimeAnimatorController", kneeling);
            var trigger = bomb.gameObject.AddComponent<OnTriggerEnterSender>();
            Set(trigger, "_countSender", 1f);
            // Enter sends OnTriggerEnter to this object; the sender passes it on to the bomb's
            // handler.
            trigger.onEnter.AddListener(bomb.OnTriggerEnterPlayer);
            return bomb;
        }).ToArray();

        var canvas = new GameObject("CanvasSimonGame");
        var simon = canvas.AddComponent<SimonGame>();
        var buttons = new GameObject("PanelButtons").AddComponent<RectTransform>();
        buttons.SetParent(canvas.transform);
        var lamps = Child(canvas, "PanelLamps");
        for (int i = 1; i <= 4; i++)
            Light(Child(buttons.gameObject, "Button" + i), new Color(1, 0.8f, 0)).gameObject.AddComponent<Button>();
        for (int i = 1; i <= 3; i++)
            Light(Child(lamps, "Lamp" + i), new Color(0, 1, 0)).enabled = false;
        Set(simon, "_panelButtons", buttons);
        Set(simon, "_panelLamps", lamps.AddComponent<PanelLamps>());
        Set(simon, "_panelHint", Child(canvas, "PanelHint"));
        Set(simon, "_panelLock", Child(canvas, "PanelLock"));
        var timer = Child(canvas, "Timer");
        Set(timer.AddComponent<TimerBomb>(), "_text", timer.AddComponent<Text>());
        // This marks the canvas and all its children as prefabs. While no live Timer exists,
        // Screen reports the panel as "closed".
        Engine.AddResource("CanvasSimonGame", canvas);
        return scene;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static SelectImage Light(GameObject gameObject, Color color)
    {
        gameObject.AddComponent<Image>();
        var light = gameObject.AddComponent<SelectImage>();
        Set(light, "_color2", color);
        return light;
    }

    // a serialized private field, set as the scene file sets it
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Runs Math.Round(seconds / Frame) frames, calling afterFrame after each one. For example, 0.5
    /// s gives 15 frames, while 0.01 s rounds to 0 and nothing runs.
    /// </summary>
    public void Wait(float seconds, Action afterFrame = null)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
            afterFrame?.Invoke();
        }
    }

    // the player walks into bomb n's trigger, if he has control: the message physics would send
    public bool Enter(int n)
    {
        // Without control the method returns false and no message is sent.
        if (!player.GetComponent<GTAThirdPersonUserControl>().enabled)
            return false;
        // n is 1-based: 1 is the bomb at (4, 0, 6). A value of 0 or above 2 throws an index error.
        bombs[n - 1].gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        return true;
    }

    // a click on Simon button n; the lock panel, while shown, takes the click
    public void Click(int n)
    {
        var button = GameObject.Find("Button" + n);
        // A missing button, meaning the panel is not live, makes the click do nothing.
        if (button && !GameObject.Find("PanelLock"))
            button.GetComponent<Button>().onClick.Invoke();
    }

    public Dictionary<string, string> Screen()
    {
        // Every value is a string, so Program can detect a change with a plain comparison.
        var screen = new Dictionary<string, string>
        {
            ["time"] = Time.timeScale == 0 ? "paused" : "running",
            ["music"] = music.isPlaying ? "playing" : "stopped",
            ["comic"] = comicText && comicText.gameObject.activeInHierarchy ? comicText.text : "closed",
            ["control"] = On(player.GetComponent<GTAThirdPersonUserControl>().enabled),
            ["active bombs"] = bombs[0].GetActiveBomb().ToString(),
            ["explosions"] = UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "BigExplosion(Clone)").ToString(),
            ["quest"] = questResult
        };
        // Each bomb gets one line showing its mesh, map marker and model-child states, for example
        // "mesh on, marker on, bomb on".
        for (int i = 0; i < bombs.Length; i++)
            screen["bomb " + (i + 1)] = "mesh " + On(bombs[i].GetComponent<MeshRenderer>().enabled) + ", marker "
                + On(bombs[i].GetComponent<IndicateObjOnMap>().enabled) + ", bomb " + On(bombs[i].transform.GetChild(0).gameObject.activeSelf);
        var timer = GameObject.Find("Timer");
        // Without a Timer the panel is "closed"; otherwise it is "open", with ", hint shown" and
        // ", locked" added when those panels are found.
        screen["panel"] = !timer ? "closed" : "open" + (GameObject.Find("PanelHint") ? ", hint shown" : "") + (GameObject.Find("PanelLock") ? ", locked" : "");
        // These keys exist only while the panel is open. Lit relies on that, because it calls
        // GetComponent on whatever Find returns.
        if (timer)
        {
            screen["timer"] = timer.GetComponent<Text>().text;
            screen["buttons lit"] = Lit("Button", 4);
            screen["lamps lit"] = Lit("Lamp", 3);
        }
        return screen;
    }

    private static string On(bool on) => on ? "on" : "off";

    // a light shows in any colour but white
    private static string Lit(string name, int count)
    {
        // If Button2 and Button4 are coloured, the result is "2 4"; if every light is white, it is
        // "none".
        var lit = Enumerable.Range(1, count).Where(i => !GameObject.Find(name + i).GetComponent<Image>().color.Equals(Color.white));
        return lit.Any() ? string.Join(" ", lit) : "none";
    }
}
