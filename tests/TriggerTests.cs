/*
 * Checks that an OnTriggerEnterSender fires its enter, exit and stay events only for a collider
 * under the Player-tagged object, and only within its count and cooldown. It does this by sending
 * trigger messages at set game times. The engine's scene is static, so tests in this assembly run
 * one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// the engine's scene is one for the whole process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TriggerTests
{
    [Fact]
    public void TriggerSendsForThePlayerOnlyWithinItsCountAndCooldown()
    {
        Engine.Reset();
        var player = new GameObject("Player") { tag = "Player" };
        var hand = new GameObject("Hand");
        hand.transform.SetParent(player.transform);
        var playerCollider = hand.AddComponent<Collider>();
        var stranger = new GameObject("Stranger").AddComponent<Collider>();
        var sender = new GameObject("Trigger").AddComponent<OnTriggerEnterSender>();
        var never = new GameObject("Never").AddComponent<OnTriggerEnterSender>();
        // Sets the sender's private _countSender to 3 through GameScene.Set; the sender named
        // "never" keeps its defaults.
        GameScene.Set(sender, "_countSender", 3f);
        var sent = new List<string>();
        sender.onEnter.AddListener(t => sent.Add("enter " + t.gameObject.name));
        sender.onExit.AddListener(t => sent.Add("exit " + t.gameObject.name));
        sender.onStay.AddListener(t => sent.Add("stay " + t.gameObject.name));
        never.onEnter.AddListener(t => sent.Add("never"));

        // the strangers take neither the cooldown nor the count; the cooldown holds at 4, 6 and 9; the enter at 26 is over the count
        var touches = new[] { "1 Enter stranger", "2 Enter", "4 Enter", "6 Exit", "7 Exit stranger", "8 Exit", "9 Stay", "13 Stay", "18 Stay stranger", "19 Enter stranger", "20 Enter", "26 Enter" };
        foreach (var touch in touches)
        {
            var words = touch.Split(' ');
            // Steps by the difference, so Time.time reaches the touch's second: from 2 to 4 is a 2
            // s step.
            Engine.Step(int.Parse(words[0]) - Time.time);
            sender.gameObject.SendMessage("OnTrigger" + words[1], words.Length > 2 ? stranger : playerCollider);
            // At every touch "never" gets an enter with the player's collider and must send
            // nothing.
            never.gameObject.SendMessage("OnTriggerEnter", playerCollider);
        }

        Assert.Equal(new[] { "enter Hand", "exit Hand", "stay Hand", "enter Hand" }, sent);
    }
}
