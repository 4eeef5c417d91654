/*
 * Adds a second energy bar to the player's vitals UI and uses it to change punch damage. A Harmony
 * postfix on VitalsUI.Awake copies the fullness bar's images for the new bar. A postfix on
 * Server.FinishEatingCreature adds the creature's FullnessToRestore as energy. A transpiler on
 * PlayerPunching.HitTarget routes each LocalHit damage value through setDamage, and the plugin's
 * Update resets the hit combo. All of these share the single static EnergyBar.
 */
namespace BririZa
{
    using BepInEx;
    using BepInEx.Logging;
    using HarmonyLib;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Reflection.Emit;
    using UnityEngine;
    using UnityEngine.UI;
    [BepInPlugin("TORTENEX.kr.OnePunch", "OnePunch", "1.0.2")]
    public class ModBehaviour : BaseUnityPlugin
    {
        /// <summary>
        /// Shared by the plugin and the static patch methods; it has no images until the VitalsUI
        /// Awake postfix calls init.
        /// </summary>
        static EnergyBar energyBar = new EnergyBar();
        public class EnergyBar
        {
            private int energy = 400;
            private float startTime = 0f;
            private const int maxEnergy = 1000;

            /// <summary>
            /// Combo bonus that grows by one per hit and returns to 1 once more than a second
            /// passes without a hit.
            /// </summary>
            public int addToEnergy = 1;

            private Image energyPercent;
            private Image energyPercentLerped;

            /// <summary>
            /// The solid bar jumps to the new value, and the lighter copy behind it either eases
            /// down or snaps up to match.
            /// </summary>
            private void setPlayerEnergy(float percent)
            {
                percent = Mathf.Clamp01(percent);

                // Stops any running ease so an older tween cannot overwrite the new value.
                LeanTween.cancel(energyPercentLerped.gameObject);

                // Compared before the last line overwrites the fill. A drop eases the lagging bar down
                // over 0.5 s; a rise snaps it.
                if (energyPercent.fillAmount > percent)
                {
                    LeanTween.value(energyPercentLerped.gameObject, energyPercentLerped.fillAmount, percent, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnUpdate((float val) => {
                        energyPercentLerped.fillAmount = val;
                    });
                }
                else
                {
                    energyPercentLerped.fillAmount = percent;
                }

                energyPercent.fillAmount = percent;
            }

            private void updateBar()
            {
                // For example, the starting 400 of 1000 gives a fill of 0.4.
                setPlayerEnergy(energy / (float)maxEnergy);
            }

            public void init(Image Percent, Image PercentLerped)
            {
                // Copies the game's fullness images under the same parent, so the originals stay
                // untouched.
                energyPercentLerped = GameObject.Instantiate(PercentLerped.gameObject, PercentLerped.transform.parent).GetComponent<Image>();
                energyPercent = GameObject.Instantiate(Percent.gameObject, Percent.transform.parent).GetComponent<Image>();

                energyPercent.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, 0);
                energyPercentLerped.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, 0);

                energyPercent.color = Color.blue;
                energyPercentLerped.color = Color.deepSkyBlue;

                updateBar();
            }
            public void updateTimer()
            {
                // Called every frame from Update.
                if (Time.time - startTime > 1)
                {
                    addToEnergy = 1;
                }
            }
            public void timeAddEnergy()
            {
                startTime = Time.time;
                // Post-increment: the current bonus is added and then raised, so hits one second
                // apart or closer add 1, 2, 3 and so on.
                addEnergy(addToEnergy++);
            }

            public void addEnergy(int val)
            {
                energy += val;
                // Energy is capped at maxEnergy; no lower bound is applied here.
                energy = energy < maxEnergy ? energy : maxEnergy;
                updateBar();
            }
            public bool useEnergy()
            {
                // Only a completely full bar can be spent, and spending it always takes the whole
                // bar.
                if (energy == maxEnergy)
                {
                    energy = 0;
                    updateBar();
                    return true;
                }
                return false;
            }
        }

        Harmony harmony;

        static BepInEx.Logging.ManualLogSource Log;

        private void Awake()
        {
            harmony = new Harmony("TORTENEX.kr.OnePunch");
            harmony.PatchAll();
            Log = base.Logger;
            Log.LogInfo("OnePunch enble");
        }
        private void Update()
        {
            energyBar.updateTimer();
        }

        [HarmonyPatch(typeof(VitalsUI))]
        public class VitalsUI_Patch
        {
            [HarmonyPostfix]
            [HarmonyPatch("Awake")]
            static void Awake_Postfix(Image ____fullnessPercent, Image ____fullnessPercentLerped)
            {
                energyBar.init(____fullnessPercent, ____fullnessPercentLerped);
            }
        }
        [HarmonyPatch(typeof(Server))]
        public class Server_Patch
        {
            [HarmonyPostfix]
            [HarmonyPatch("FinishEatingCreature")]
            static void FinishEatingCreature_Postfix(Creature creature)
            {
                energyBar.addEnergy(creature.FullnessToRestore);
            }
        }
        [HarmonyPatch(typeof(PlayerPunching))]
        public class PlayerPunching_Patch
        {
            [HarmonyTranspiler]
            [HarmonyPatch("HitTarget")]
            static IEnumerable<CodeInstruction> HitTarget_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                List<CodeInstruction> codes = instructions.ToList();
                MethodInfo setDamageInfo = AccessTools.Method(typeof(PlayerPunching_Patch), nameof(setDamage));
                for (int i = 0; i < codes.Count; i++)
                {
                    // setDamage is a static int-to-int call, so it takes the int on top of the
                    // evaluation stack and puts back its result. The fixed offsets must therefore
                    // land just after the damage value is pushed.
                    if (codes[i].opcode == OpCodes.Callvirt
                        && codes[i].operand is MethodInfo md)
                    {
                        if (md.Name == "LocalHit")
                        {
                            if (md.DeclaringType == typeof(Item))
                            {
                                Debug.Log("find Item LocalHit");
                                codes.Insert(i - 5, new CodeInstruction(OpCodes.Call, setDamageInfo));
                                // The insert shifts LocalHit to i+1. Without this step the loop
                                // would find the same call again and keep inserting.
                                i++;
                            }
                            else if (md.DeclaringType == typeof(PlayerVitals))
                            {
                                Debug.Log("find PlayerVitals LocalHit");
                                codes.Insert(i - 6, new CodeInstruction(OpCodes.Call, setDamageInfo));
                                // Patching stops at the first PlayerVitals LocalHit.
                                break;
                            }
                        }
                    }
                }
                return codes;
            }

            static int setDamage(int damage)
            {
                if (energyBar.useEnergy())
                {
                    // A full bar gives a fixed damage of 9999 and empties the bar, without adding
                    // combo energy.
                    return 9999;
                }
                energyBar.timeAddEnergy();
                // addToEnergy has already been raised, so with a bonus of 1 the hit adds 1 energy
                // and returns damage + 2.
                return damage + energyBar.addToEnergy;
            }
        }
    }
}
