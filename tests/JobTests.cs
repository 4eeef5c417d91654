/*
 * Checks the plug-in's fullness bar and punch combo through the stubbed engine. The static
 * constructor loads ModBehaviour and VitalsUI and finds the two bar images. These images, the
 * puncher and both targets are static and shared by every test, so each test starts with emptyBar.
 * Engine.Step moves time, running Update methods and tweens.
 */
using BririZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    static readonly Image fill, lagged;
    static readonly string woke;
    static readonly PlayerPunching punching = new GameObject("Player").AddComponent<PlayerPunching>();
    static readonly Item item = new GameObject("Item").AddComponent<Item>();
    static readonly PlayerVitals vitals = new GameObject("OtherPlayer").AddComponent<PlayerVitals>();

    static JobTests()
    {
        new GameObject("BepInEx_Manager").AddComponent<ModBehaviour>();
        new GameObject("VitalsUI").AddComponent<VitalsUI>();
        fill = GameObject.Find("Fullness(Clone)").GetComponent<Image>();
        lagged = GameObject.Find("FullnessLerped(Clone)").GetComponent<Image>();
        woke = $"{fill.fillAmount} {lagged.fillAmount}";
    }

    static void eat(int fullnessToRestore)
    {
        var creature = new GameObject("Creature").AddComponent<Creature>();
        creature.FullnessToRestore = fullnessToRestore;
        Server.Instance.FinishEatingCreature(creature);
    }

    static int punch(Component target)
    {
        int hp = item.Hp + vitals.Hp;
        punching.Punch(target);
        // One punch hits one target, so the drop in summed Hp is its damage: 200 before and 188
        // after gives 12.
        return hp - item.Hp - vitals.Hp;
    }

    static void emptyBar()
    {
        // 1000 fills the bar to its cap, and a punch on a full bar deals 9999 and leaves fill at
        // 0.
        eat(1000);
        Assert.Equal(9999, punch(item));
    }

    [Fact]
    public void LoadingPutsTheEnergyBarBesideTheFullnessBar()
    {
        Assert.Equal(new Vector2(65, 0), fill.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(65, 0), lagged.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(Color.blue, fill.color);
        Assert.Equal(Color.deepSkyBlue, lagged.color);
        Assert.Equal("0.4 0.4", woke);
    }

    [Fact]
    public void EatingAddsFullnessUpToTheCap()
    {
        emptyBar();
        eat(300);
        Assert.Equal(0.3f, fill.fillAmount);
        // The rise cancels the tween, which would end on 0.
        Engine.Step(0.5f);
        Assert.Equal(0.3f, lagged.fillAmount);
        // From 0.3, another 800 would pass 1, so fill stops at the cap.
        eat(800);
        Assert.Equal(1f, fill.fillAmount);
        Assert.Equal(9999, punch(item));
    }

    [Fact]
    public void PunchesWithinASecondRaiseTheCombo()
    {
        emptyBar();
        // A gap of over a second restarts the combo: 12 damage and 0.001 fill, then 13 and 0.002
        // more within the second, then 12 again.
        Engine.Step(1.5f);
        Assert.Equal(12, punch(item));
        Assert.Equal(0.001f, fill.fillAmount);
        Engine.Step(0.5f);
        Assert.Equal(13, punch(item));
        Assert.Equal(0.003f, lagged.fillAmount);
        Engine.Step(1.5f);
        Assert.Equal(12, punch(vitals));
        Assert.Equal(0.004f, fill.fillAmount);
    }

    [Fact]
    public void AFullBarPunchEasesTheLaggingFillDown()
    {
        emptyBar();
        Assert.Equal(0f, fill.fillAmount);
        Engine.Step(0.25f);
        Assert.InRange(lagged.fillAmount, 0.01f, 0.99f);
        Engine.Step(0.25f);
        // A finished tween reports its exact target, so 0 compares equal.
        Assert.Equal(0f, lagged.fillAmount);
    }
}
