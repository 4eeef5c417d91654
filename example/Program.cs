// Plays the BepInEx loader's and the game's part, through stubs/, to start the plug-in here.
using System;
using BririZa;
using UnityEngine;
using UnityEngine.UI;

new GameObject("BepInEx_Manager").AddComponent<ModBehaviour>();
new GameObject("VitalsUI").AddComponent<VitalsUI>();
var punching = new GameObject("Player").AddComponent<PlayerPunching>();
var item = new GameObject("Item").AddComponent<Item>();
var vitals = new GameObject("OtherPlayer").AddComponent<PlayerVitals>();
// Instantiate names its copies with "(Clone)", so these are the copied bars, not the ones VitalsUI
// made itself.
var fill = GameObject.Find("Fullness(Clone)").GetComponent<Image>();
var lagged = GameObject.Find("FullnessLerped(Clone)").GetComponent<Image>();
Console.WriteLine($"panel awake: fill {fill.fillAmount} lagged {lagged.fillAmount}");
foreach (string step in args)
{
    // Steps look like eat:300, punch:item or wait:1.5, and any punch target but item hits the
    // other player.
    string[] part = step.Split(':');
    // Only punch steps fill dealt, so only they print damage.
    string dealt = "";
    if (part[0] == "eat")
    {
        var creature = new GameObject("Creature").AddComponent<Creature>();
        creature.FullnessToRestore = int.Parse(part[1]);
        Server.Instance.FinishEatingCreature(creature);
    }
    else if (part[0] == "punch")
    {
        // One punch hits one target, so the drop in summed Hp is the damage dealt.
        int hp = item.Hp + vitals.Hp;
        punching.Punch(part[1] == "item" ? item : vitals);
        dealt = $" damage {hp - item.Hp - vitals.Hp}";
    }
    else if (part[0] == "wait")
    {
        // Frames of 1/64 s add up exactly.
        for (float time = 0; time < float.Parse(part[1]); time += 1 / 64f)
        {
            // Each frame runs every live Update, then advances tweens, so wait:0.5 runs 32 frames.
            Engine.Step(1 / 64f);
        }
    }
    Console.WriteLine($"{step}{dealt}: fill {fill.fillAmount} lagged {lagged.fillAmount}");
}
