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
        GameScene.Set(sender, "_countSender", 3f);
        var sent = new List<string>();
        sender.onEnter.AddListener(t => sent.Add("enter " + t.gameObject.name));
        sender.onExit.AddListener(t => sent.Add("exit " + t.gameObject.name));
        sender.onStay.AddListener(t => sent.Add("stay " + t.gameObject.name));
        never.onEnter.AddListener(t => sent.Add("never"));

        // the strangers take the cooldown and the count; the cooldown holds at 2, 7 and 12; the enter at 31 is over the count
        var touches = new[] { "1 Enter stranger", "2 Enter", "6 Enter", "7 Exit", "11 Exit stranger", "12 Stay", "16 Stay stranger", "21 Exit", "26 Stay", "31 Enter" };
        foreach (var touch in touches)
        {
            var words = touch.Split(' ');
            Engine.Step(int.Parse(words[0]) - Time.time);
            sender.gameObject.SendMessage("OnTrigger" + words[1], words.Length > 2 ? stranger : playerCollider);
            never.gameObject.SendMessage("OnTriggerEnter", playerCollider);
        }

        Assert.Equal(new[] { "enter Hand", "exit Hand", "stay Hand" }, sent);
    }
}
