/*
 * Weakens Rain World's end-of-cycle hazards (rain, flooding, snow, sandstorms, lightning and zaps)
 * according to the player's option values, and adds a day/night effect. OnEnable installs On-hooks
 * and MonoMod getter detours. Room settings are capped once when they load. In Flux rain mode,
 * RainCycleUpdate computes the current intensities each tick into shared fields, and
 * RoomRainUpdate writes them into rooms whose original values were cached at load. Several hooks
 * temporarily overwrite rain cycle fields (timer, cycleLength, maxPreTimer) around the original
 * call and restore them afterwards. Every hook reads the static options, so OnModsInit must have
 * created it first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using MonoMod.RuntimeDetour;
using UnityEngine;
using Watcher;
using static PlacedObject;
using static RoomSettings.RoomEffect;
using static RoomRain;
using DLCSharedEnums;

namespace LessDeadlyRain
{
    /// <summary>
    /// The GUID string here is the same one passed to MachineConnector.SetRegisteredOI when the
    /// options are registered.
    /// </summary>
    [BepInPlugin("solvolia.lessdeadlyrain", "Less Deadly Rain", "2.1.1")]

    public class LessDeadlyRain : BaseUnityPlugin
    {
        /// <summary>
        /// Static so that the static getter detours further down can read the selected modes.
        /// </summary>
        static LessDeadlyRainOptions options;
        /// <summary>
        /// Maps a lowercased room name to its rain intensity, rumble intensity and inside flag,
        /// captured before capping. Only Flux rain mode fills it, and the first load of a name
        /// wins. It is cleared whenever the Game process starts.
        /// </summary>
        Dictionary<string, (float, float, bool)> roomSettingsOrig;
        System.Random rand;

        /// <summary>
        /// Ticks left in the current flux phase, and whether that phase is the dangerous one.
        /// </summary>
        private int fluxTimer = 0;
        private bool fluxDanger = false;

        /// <summary>
        /// Flux intensities recomputed by RainCycleUpdate each tick and then copied into rooms by
        /// RoomRainUpdate.
        /// </summary>
        private float currentOutsideRain = 0f;
        private float currentInsideRain = 0f;
        private float currentOutsideRumble = 0f;
        private float currentInsideRumble = 0f;

        // normal storm strength
        static readonly float outsideRainDanger = 0.6f;
        /// <summary>
        /// The safe values are the caps for Harmless rain and the low end of the flux
        /// interpolation.
        /// </summary>
        static readonly float outsideRainSafe = 0.3f;

        /// <summary>
        /// Both inside rain caps are 0, so the Survivable, Harmless and Flux modes cap an interior
        /// room's rain intensity at zero.
        /// </summary>
        static readonly float insideRainDanger = 0f;
        static readonly float insideRainSafe = 0f;

        static readonly float outsideRumbleDanger = 0.06f;
        static readonly float outsideRumbleSafe = 0.02f;

        static readonly float insideRumbleDanger = 0.03f;
        static readonly float insideRumbleSafe = 0f;

        /// <summary>
        /// Caps applied to sandstorm rooms whenever sandstormMode is not Deadly.
        /// </summary>
        static readonly float sandstormRumble = 0.1f;
        static readonly float sandstormRain = 0.5f;


        /// <summary>
        /// 1 means full danger and 0 means safe. It is static so that
        /// GlobalRainOutsidePushAround_get can scale push by it, and it is reset to 1 before each
        /// flux period.
        /// </summary>
        static float fluxDangerLerp = 1f;
        /// <summary>
        /// A full swing between 0 and 1 takes about 134 ticks (1 / 0.0075). Mathf.Lerp clamps its
        /// t, so a small overshoot past either end has no effect.
        /// </summary>
        static readonly float fluxDangerLerpSpeed = 0.0075f;

        /// <summary>
        /// System.Random.Next excludes the upper bound, so danger phases last 350–549 ticks and
        /// safe phases last 700–999 ticks.
        /// </summary>
        static readonly int fluxTimerDangerMin = 350;
        static readonly int fluxTimerDangerMax = 550;

        static readonly int fluxTimerSafeMin = 700;
        static readonly int fluxTimerSafeMax = 1000;

        /// <summary>
        /// Rooms whose Palette or fade palette is in this list are skipped by the day/night
        /// injection in RoomSettingsLoadTimeline.
        /// </summary>
        static readonly List<int> darkPalettes = new List<int> { 10, 17, 31, 45, 62 };

        /// <summary>
        /// Creates fresh state and registers every hook. The getter detours are created as Hook
        /// objects and are never stored or disposed.
        /// </summary>
        public void OnEnable()
        {
            roomSettingsOrig = new Dictionary<string, (float, float, bool)>();
            rand = new System.Random();
            On.RainWorld.OnModsInit += OnModsInitHook;

            On.ProcessManager.ActualProcessSwitch += ProcessManagerActualProcessSwitch;
            On.RoomSettings.Load_Timeline += RoomSettingsLoadTimeline;
            On.RainCycle.Update += RainCycleUpdate;

            // GENERAL
            On.RoomRain.Update += RoomRainUpdate;

            // MSC
            On.MoreSlugcats.BlizzardGraphics.CycleUpdate += BlizzardGraphicsCycleUpdate;
            On.Creature.HypothermiaUpdate += CreatureHypothermiaUpdate;

            // WATCHER
            On.Watcher.Sandstorm.AffectObjects += SandstormAffectObjects;
            On.Watcher.LightningMaker.StrikeAOE.ctor += StrikeAOEctor;

            // CREATURES
            On.AbstractCreature.setCustomFlags += AbstractCreatureSetCustomFlags;
            On.AbstractCreature.InDenUpdate += AbstractCreatureInDenUpdate;
            On.AbstractCreature.WantToStayInDenUntilEndOfCycle += AbstractCreatureWantToStayInDenUntilEndOfCycle;

            // MonoMod redirects each property getter to the static method named here.
            // GetMethod(string) finds only public methods, so each target must stay public with
            // this exact name, and its signature must take the matching orig delegate followed by
            // the instance.
            new Hook(typeof(GlobalRain).GetProperty("InsidePushAround").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("GlobalRainInsidePushAround_get"));
            new Hook(typeof(GlobalRain).GetProperty("OutsidePushAround").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("GlobalRainOutsidePushAround_get"));
            new Hook(typeof(RoomRain).GetProperty("OutsidePushAround").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("RoomRainOutsidePushAround_get"));
            new Hook(typeof(RoomRain).GetProperty("FloodLevel").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("RoomRainFloodLevel_get"));
            new Hook(typeof(RainCycle).GetProperty("RainApproaching").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("RainCycleRainApproaching_get"));
            new Hook(typeof(Lightning).GetProperty("CycleEndIntensityBoost").GetGetMethod(), typeof(LessDeadlyRain).GetMethod("LightningCycleEndIntensityBoost_get"));
        }

        private void OnModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            // The game's own mod initialisation runs before the options interface is created and
            // registered.
            orig(self);

            // If creating the options throws, the error is only logged and options stays unset.
            try
            {
                options = new LessDeadlyRainOptions();
                MachineConnector.SetRegisteredOI("solvolia.lessdeadlyrain", options);
            }
            catch (Exception e)
            {
                Logger.LogError("Error creating options: " + e);
            }


        }

        /// <summary>
        /// Entering the Game process clears the room cache and flux state before the switch runs,
        /// so a new session starts from an empty cache with full danger.
        /// </summary>
        private void ProcessManagerActualProcessSwitch(On.ProcessManager.orig_ActualProcessSwitch orig, ProcessManager self, ProcessManager.ProcessID ID, float fadeOutSeconds)
        {

            if (ID == ProcessManager.ProcessID.Game)
            {
                roomSettingsOrig = new Dictionary<string, (float, float, bool)>();
                fluxTimer = 0;
                fluxDanger = false;
                fluxDangerLerp = 1f;
            }



            orig(self, ID, fadeOutSeconds);
        }

        private void RainCycleUpdate(On.RainCycle.orig_Update orig, RainCycle self)
        {
            orig(self);

            // Until the cycle ends, the flux state is held at zero, not dangerous, and a lerp of
            // 1. On the first flux tick, fluxTimer drops to -1, which starts a danger phase at
            // full strength.
            if (self.timer < self.cycleLength && (fluxTimer != 0 || fluxDanger))
            {
                fluxTimer = 0;
                fluxDanger = false;
                fluxDangerLerp = 1f;
            }

            // In arenas, unless Deadly rain is selected, the timer is pinned at 900 ticks past the
            // cycle's end, so the end-of-cycle state stops advancing there.
            if (self.world.game.IsArenaSession && options.rainMode.Value != "Deadly rain")
            {
                if (self.timer > self.cycleLength + 900) self.timer = self.cycleLength + 900;
            }

            // Flux begins 2640 ticks after the cycle ends. The countdown alternates the phases,
            // and each new phase draws a random length.
            if (options.rainMode.Value == "Flux rain" && self.timer > self.cycleLength + 2640)
            {
                fluxTimer -= 1;
                if (fluxTimer < 0)
                {
                    if (fluxDanger)
                    {
                        fluxDanger = false;
                        fluxTimer = rand.Next(fluxTimerSafeMin, fluxTimerSafeMax);
                    }
                    else
                    {
                        fluxDanger = true;
                        fluxTimer = rand.Next(fluxTimerDangerMin, fluxTimerDangerMax);
                    }
                }

                // The lerp moves only one step per tick toward the phase's target, so storm
                // strength ramps instead of jumping.
                if (fluxDanger)
                {
                    if (fluxDangerLerp < 1f) fluxDangerLerp += fluxDangerLerpSpeed;
                }
                else
                {
                    if (fluxDangerLerp > 0f) fluxDangerLerp -= fluxDangerLerpSpeed;
                }

                // Example: with a lerp of 0.5, outside rain is 0.45 and outside rumble is 0.04,
                // while inside rain stays 0 because both of its ends are 0.
                currentOutsideRain = Mathf.Lerp(outsideRainSafe, outsideRainDanger, fluxDangerLerp);
                currentInsideRain = Mathf.Lerp(insideRainSafe, insideRainDanger, fluxDangerLerp);

                currentOutsideRumble = Mathf.Lerp(outsideRumbleSafe, outsideRumbleDanger, fluxDangerLerp);
                currentInsideRumble = Mathf.Lerp(insideRumbleSafe, insideRumbleDanger, fluxDangerLerp);

            }
        }

        /// <summary>
        /// After the original load, rewrites a non-template room's danger type, caps its
        /// intensities, removes or neutralises effects, and may inject day/night settings.
        /// </summary>
        private bool RoomSettingsLoadTimeline(On.RoomSettings.orig_Load_Timeline orig, RoomSettings self, SlugcatStats.Timeline timelinePoint)
        {
            var result = orig(self, timelinePoint);

            if (self.isTemplate) return result;

            // The name is lowercased so that it matches the key RoomRainUpdate builds from
            // abstractRoom.name.
            var name = self.name.ToLowerInvariant();

            bool inside = false;
            bool blizzard = false;
            bool sandstorm = false;
            bool invertedWater = false;

            // The room is classified from its danger type before any option changes it. Flood and
            // None both count as inside.
            if (self.DangerType == DangerType.Flood || self.DangerType == DangerType.None) inside = true;
            if (self.DangerType == DLCSharedEnums.RoomRainDangerType.Blizzard) blizzard = true;
            if (self.DangerType == Watcher.WatcherEnums.WatcherDangerType.Sandstorm) sandstorm = true;

            // Rooms with the InvertedWater effect are kept out of the no-flooding rewrite below.
            var invertedWaterEffect = self.GetEffect(DLCSharedEnums.RoomEffectType.InvertedWater);
            if (invertedWaterEffect != null) invertedWater = true;



            // These rewrites run in sequence. Example: under Removed snow plus No rain, an
            // AerieBlizzard room becomes Rain and then None.
            if (options.snowMode.Value == "Removed")
            {
                if (self.DangerType == DangerType.AerieBlizzard) self.DangerType = DangerType.Rain;
                if (self.DangerType == DLCSharedEnums.RoomRainDangerType.Blizzard) self.DangerType = DangerType.None;
            }

            if (options.rainMode.Value == "No rain")
            {
                if (self.DangerType == DangerType.Rain) self.DangerType = DangerType.None;
                if (self.DangerType == DangerType.FloodAndRain) self.DangerType = DangerType.Flood;
            }

            // Gate rooms can be exempted on their own by name prefix, while ms_core always keeps
            // its flooding.
            if ((options.floodMode.Value == "No flooding" || (options.gatesNeverFlood.Value && name.StartsWith("gate_"))) && !invertedWater)
            {
                if (name != "ms_core")
                {
                    if (self.DangerType == DangerType.FloodAndRain) self.DangerType = DangerType.Rain;
                    if (self.DangerType == DangerType.Flood) self.DangerType = DangerType.None;
                }
            }

            if (options.sandstormMode.Value == "Removed")
            {
                if (self.DangerType == Watcher.WatcherEnums.WatcherDangerType.Sandstorm) self.DangerType = DangerType.None;
            }

            // A cap of 1 applies whenever no mode below lowers it, for example under Deadly rain
            // or in blizzard rooms.
            float checkRain = 1f;
            float checkRumble = 1f;

            // Blizzard and sandstorm rooms skip the rain caps and are handled separately.
            if (!blizzard && !sandstorm)
            {
                if (options.rainMode.Value == "Flux rain")
                {
                    // The intensities are recorded before the caps below lower them, so flux can
                    // later compare against the room's own values.
                    if (!roomSettingsOrig.ContainsKey(name))
                        roomSettingsOrig.Add(name, (self.RainIntensity, self.RumbleIntensity, inside));
                }

                // Flux rooms load with the danger caps. RoomRainUpdate then replaces these with
                // the flux intensities once the flux period starts.
                if (options.rainMode.Value == "Survivable rain" || options.rainMode.Value == "Flux rain")
                {
                    if (inside)
                    {
                        checkRain = insideRainDanger;
                        checkRumble = insideRumbleDanger;
                    }
                    else
                    {
                        checkRain = outsideRainDanger;
                        checkRumble = outsideRumbleDanger;
                    }
                }

                if (options.rainMode.Value == "Harmless rain")
                {
                    if (inside)
                    {
                        checkRain = insideRainSafe;
                        checkRumble = insideRumbleSafe;
                    }
                    else
                    {
                        checkRain = outsideRainSafe;
                        checkRumble = outsideRumbleSafe;
                    }
                }
            }

            // A sandstorm room that is not left Deadly gets fixed caps, replacing any rain-mode
            // caps.
            if (sandstorm)
            {
                if (options.sandstormMode.Value != "Deadly")
                {
                    checkRumble = sandstormRumble;
                    checkRain = sandstormRain;
                }
            }

            // Turning rumbling off overrides every rumble cap with 0.
            if (options.disableRumbling.Value) checkRumble = 0f;

            // The caps only ever lower values, so a room already below a cap keeps its own
            // intensity.
            if (self.RainIntensity > checkRain) self.RainIntensity = checkRain;
            if (self.RumbleIntensity > checkRumble) self.RumbleIntensity = checkRumble;

            if (options.zapMode.Value == "Harmless")
            {
                // Harmless sets the ElectricDeath amount to exactly 0.5, whatever it was before.
                var effect = self.GetEffect(RoomSettings.RoomEffect.Type.ElectricDeath);
                if (effect != null) effect.amount = 0.5f;
            }

            if (options.zapMode.Value == "Removed")
            {
                // The loop walks backwards so that RemoveAt does not shift an unvisited entry into
                // the current index.
                for (int i = self.effects.Count - 1; i >= 0; i--)
                {
                    if (self.effects[i].type == RoomSettings.RoomEffect.Type.ElectricDeath) self.effects.RemoveAt(i);
                }

                if (self.DangerType == DangerType.Thunder) self.DangerType = DangerType.None;
            }

            if (options.snowMode.Value == "Not cold" || options.snowMode.Value == "Removed")
            {
                for (int i = self.effects.Count - 1; i >= 0; i--)
                {
                    if (self.effects[i].type == RoomSettings.RoomEffect.Type.Coldness) self.effects.RemoveAt(i);
                }
            }

            if (options.lightningStrikeMode.Value == "Removed")
            {
                for (int i = self.effects.Count - 1; i >= 0; i--)
                {
                    // The SKLightning effect stays in place, but its first extra amount is set to
                    // 0.
                    if (self.effects[i].type == Watcher.WatcherEnums.RoomEffectType.SKLightning) self.effects[i].extraAmounts[0] = 0f;
                }
            }

            // The day/night effect is added only with MSC active and the option on.
            if (ModManager.MSC && options.dayNightEffect.Value)
            {
                if (darkPalettes.Contains(self.Palette) || (self.fadePalette != null && darkPalettes.Contains(self.fadePalette.palette)))
                {
                    // This early return skips only the day/night step, because every earlier
                    // change has already been applied to self.
                    return result;
                }

                var dayNight = self.GetEffect(RoomSettings.RoomEffect.Type.DayNight);

                if (dayNight != null)
                {
                    // An existing DayNight effect is raised to at least 1, and a room without one
                    // gets a new effect at 1.
                    if (dayNight.amount < 1)
                        dayNight.amount = 1;
                }
                else
                {
                    self.effects.Add(new RoomSettings.RoomEffect(RoomSettings.RoomEffect.Type.DayNight, 1, false));
                }

                bool hasCycle = false;

                // Settings are added only if the room lacks a DayNightSettings placed object, so
                // an existing one is never duplicated.
                for (var i = 0; i < self.placedObjects.Count; i++)
                {
                    if (self.placedObjects[i].type == PlacedObject.Type.DayNightSettings)
                    {
                        hasCycle = true;
                        break;
                    }
                }

                if (!hasCycle)
                {
                    var placedObject = new PlacedObject(PlacedObject.Type.DayNightSettings, null);
                    placedObject.data = new DayNightData(placedObject) { duskPalette = 10, nightPalette = 33 };

                    self.placedObjects.Add(placedObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs before the original update, so intensities rewritten here take effect in the same
        /// frame.
        /// </summary>
        private void RoomRainUpdate(On.RoomRain.orig_Update orig, RoomRain self, bool eu)
        {
            if (options.rainMode.Value == "Flux rain" && self.globalRain.game.world.rainCycle.timer > self.globalRain.game.world.rainCycle.cycleLength + 2640)
            {
                var name = self.room.abstractRoom.name.ToLowerInvariant();

                // Only rooms loaded while Flux rain was selected are cached, so other rooms are
                // left alone.
                if (roomSettingsOrig.ContainsKey(name))
                {
                    var settings = roomSettingsOrig[name];

                    bool inside = settings.Item3;

                    RoomSettings currentSettings = self.room.roomSettings;

                    float checkRain;
                    float checkRumble;

                    if (inside)
                    {
                        checkRain = currentInsideRain;
                        checkRumble = currentInsideRumble;
                    }
                    else
                    {
                        checkRain = currentOutsideRain;
                        checkRumble = currentOutsideRumble;
                    }

                    if (options.disableRumbling.Value) checkRumble = 0f;

                    // The comparison uses the cached original, not the current value, so a room
                    // can rise back toward the cap. Example: an outside room with original rain of
                    // 1.0 gets 0.3 in a safe phase and 0.6 at full danger.
                    if (settings.Item1 > checkRain) currentSettings.RainIntensity = checkRain;
                    if (settings.Item2 > checkRumble) currentSettings.RumbleIntensity = checkRumble;
                }

            }

            // Unless Deadly rain is selected, an AerieBlizzard room turns into plain Rain from
            // 1200 ticks before the cycle ends. The change is written to both the rain object and
            // the room settings.
            if (self.dangerType == DangerType.AerieBlizzard && options.rainMode.Value != "Deadly rain")
            {
                if (self.globalRain.game.world.rainCycle.timer > self.globalRain.game.world.rainCycle.cycleLength - 1200)
                {
                    self.dangerType = DangerType.Rain;
                    self.room.roomSettings.DangerType = self.dangerType;
                }
            }

            orig(self, eu);
        }

        // SNOW METHODS

        private void BlizzardGraphicsCycleUpdate(On.MoreSlugcats.BlizzardGraphics.orig_CycleUpdate orig, MoreSlugcats.BlizzardGraphics self)
        {
            // The rain cycle is temporarily set to its halfway point (5000 of 10000), so blizzard
            // graphics update as they would mid-cycle. The real timer and length are restored
            // afterwards.
            if (options.snowMode.Value == "Cold snow" || options.snowMode.Value == "Not cold")
            {
                var rain = self.room.world.rainCycle;

                int timer = rain.timer;
                int length = rain.cycleLength;

                rain.timer = 5000;
                rain.cycleLength = 10000;

                orig(self);

                rain.timer = timer;
                rain.cycleLength = length;
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Cold snow runs hypothermia with the same mid-cycle trick. Not cold lets the original run
        /// and then clears Hypothermia.
        /// </summary>
        private void CreatureHypothermiaUpdate(On.Creature.orig_HypothermiaUpdate orig, Creature self)
        {
            if (options.snowMode.Value == "Cold snow")
            {
                var rain = self.room.world.rainCycle;

                int timer = rain.timer;
                int length = rain.cycleLength;

                rain.timer = 5000;
                rain.cycleLength = 10000;

                orig(self);

                rain.timer = timer;
                rain.cycleLength = length;
            }
            else if (options.snowMode.Value == "Not cold")
            {
                orig(self);
                self.Hypothermia = 0f;
            }
            else
            {
                orig(self);
            }
        }

        // WATCHER METHODS

        private void SandstormAffectObjects(On.Watcher.Sandstorm.orig_AffectObjects orig, Sandstorm self, float amount)
        {
            // Any mode other than Deadly removes lethality. Harmless also passes a zero amount, so
            // objects are not affected.
            if (options.sandstormMode.Value != "Deadly")
            {
                self.lethality = 0f;
            }

            if (options.sandstormMode.Value == "Harmless")
            {
                amount = 0f;
            }

            orig(self, amount);
        }

        private void StrikeAOEctor(On.Watcher.LightningMaker.StrikeAOE.orig_ctor orig, Watcher.LightningMaker.StrikeAOE self, Vector2 pos, float effectRadius, float killRadius, PhysicalObject[] targets, Room room, Color col)
        {
            // A zero kill radius keeps the strike's effect radius but removes its kill area.
            if (options.lightningStrikeMode.Value == "Harmless")
            {
                killRadius = 0f;
            }

            orig(self, pos, effectRadius, killRadius, targets, room, col);
        }

        // CREATURE METHODS

        private void AbstractCreatureSetCustomFlags(On.AbstractCreature.orig_setCustomFlags orig, AbstractCreature self)
        {
            // These run after the original sets its flags, so the options override them. One
            // option covers non-pre-cycle creatures and the other covers pre-cycle ones.
            orig(self);

            if (options.creaturesIgnoreCycle.Value)
            {
                if (!self.preCycle)
                {
                    self.ignoreCycle = true;
                }
            }

            if (options.preCycleCreatures.Value)
            {
                if (self.preCycle)
                {
                    self.ignoreCycle = true;
                }
            }

        }

        private void AbstractCreatureInDenUpdate(On.AbstractCreature.orig_InDenUpdate orig, AbstractCreature self, int time)
        {
            // From 1200 ticks past the cycle's end, pre-cycle creatures run their den logic with
            // maxPreTimer set to 2000. The saved value is then restored.
            if (options.preCycleCreatures.Value && self.preCycle && self.world.rainCycle.timer > self.world.rainCycle.cycleLength + 1200)
            {
                int save = self.world.rainCycle.maxPreTimer;

                self.world.rainCycle.maxPreTimer = 2000;

                orig(self, time);

                self.world.rainCycle.maxPreTimer = save;
            }
            else
            {
                orig(self, time);
            }
        }

        private bool AbstractCreatureWantToStayInDenUntilEndOfCycle(On.AbstractCreature.orig_WantToStayInDenUntilEndOfCycle orig, AbstractCreature self)
        {
            // This uses the same window and the same temporary maxPreTimer as
            // AbstractCreatureInDenUpdate, so both den decisions see the same value.
            if (options.preCycleCreatures.Value && self.preCycle && self.world.rainCycle.timer > self.world.rainCycle.cycleLength + 1200)
            {
                int save = self.world.rainCycle.maxPreTimer;

                self.world.rainCycle.maxPreTimer = 2000;

                var result = orig(self);

                self.world.rainCycle.maxPreTimer = save;

                return result;
            }
            else
            {
                return orig(self);
            }

        }

        /// <summary>
        /// The delegate takes the instance as its only parameter, matching the property getter
        /// being detoured.
        /// </summary>
        public delegate float orig_InsidePushAround(GlobalRain self);
        public static float GlobalRainInsidePushAround_get(orig_InsidePushAround orig, GlobalRain self)
        {
            float result = orig(self);

            // Every mode except Deadly rain removes the inside push entirely.
            if (options.rainMode.Value != "Deadly rain") result = 0f;


            return result;
        }

        public delegate float orig_OutsidePushAround(GlobalRain self);
        public static float GlobalRainOutsidePushAround_get(orig_OutsidePushAround orig, GlobalRain self)
        {
            float result = orig(self);

            if (options.rainMode.Value == "Harmless rain") result = 0f;
            // Flux scales the push by the danger lerp. For example, a lerp of 0.25 leaves a
            // quarter of the original push, and before flux starts the lerp is 1, so push is full.
            if (options.rainMode.Value == "Flux rain") result = Mathf.Lerp(0f, result, fluxDangerLerp);

            return result;
        }

        public delegate float orig_RoomRainOutsidePushAround(RoomRain self);
        public static float RoomRainOutsidePushAround_get(orig_RoomRainOutsidePushAround orig, RoomRain self)
        {
            float result = orig(self);

            // The return value is unchanged. As a side effect, each read scales the object's
            // intensity by the room's RainIntensity.
            if (self.dangerType == DangerType.AerieBlizzard)
            {
                self.intensity *= self.room.roomSettings.RainIntensity;
            }

            return result;
        }

        public delegate float orig_FloodLevel(RoomRain self);
        public static float RoomRainFloodLevel_get(orig_FloodLevel orig, RoomRain self)
        {
            // Full flooding, or MS_CORE compared here in upper case, uses the original flood
            // level.
            if (options.floodMode.Value == "Flood completely" || self.room.abstractRoom.name == "MS_CORE")
            {
                return orig(self);
            }
            else
            {
                // The result is a cap expressed as a fraction of room height. Any mode not listed
                // here, such as No flooding, leaves the fraction at 0.
                float result = 0f;

                if (options.floodMode.Value == "Flood a lot") result = 0.667f;
                if (options.floodMode.Value == "Flood half") result = 0.5f;
                if (options.floodMode.Value == "Flood a little") result = 0.333f;

                if (self.room.waterObject != null)
                {
                    // Never cap the flood below the room's own resting water level; otherwise the
                    // water would be pushed down from where the room places it.
                    // In inverted water the level is mirrored like the flux line below.
                    float restLevel = self.room.waterObject.originalWaterLevel / self.room.PixelHeight;

                    if (ModManager.MSC && self.room.waterInverted)
                    {
                        restLevel = 1f - restLevel;
                    }

                    if (result < restLevel)
                    {
                        result = restLevel;
                    }
                }

                // The flux water line is also used as a floor, converted to a fraction of room
                // height in the same way.
                if (self.room.waterFlux != null)
                {
                    float checkLevel = self.room.waterFlux.fluxWaterLevel / self.room.PixelHeight;


                    if (ModManager.MSC && self.room.waterInverted)
                    {
                        checkLevel = 1f - checkLevel;
                    }

                    if (result < checkLevel) result = checkLevel;
                }

                // The original flood is in pixels. Example: with PixelHeight 1000 and Flood half,
                // the flood is capped at 500. In inverted water the fraction becomes 1 − result,
                // and the flood is instead kept at or above that height.
                float flood = orig(self);

                if (ModManager.MSC && self.room.waterInverted)
                {
                    result = 1f - result;
                    if (flood < self.room.PixelHeight * result)
                    {
                        flood = self.room.PixelHeight * result;
                    }
                }
                else
                {
                    if (flood > self.room.PixelHeight * result)
                    {
                        flood = self.room.PixelHeight * result;
                    }
                }


                return flood;
            }

        }

        public delegate float orig_RainApproaching(RainCycle self);
        /// <summary>
        /// Outside story sessions, and while an MSC pre-cycle timer is running, the original value
        /// is returned. Otherwise the value rises from 0 to 1 over the last 2400 ticks, or 6000
        /// ticks with early warning on. Example: 3000 ticks left with early warning gives 0.5.
        /// </summary>
        public static float RainCycleRainApproaching_get(orig_RainApproaching orig, RainCycle self)
        {
            if (!self.world.game.IsStorySession) return orig(self);

            if (ModManager.MSC && self.preTimer > 0) return orig(self);

            float earlyMult = 1f;

            if (options.earlyIncomingRain.Value) earlyMult = 2.5f;

            return Mathf.InverseLerp(0f, 2400f * earlyMult, self.TimeUntilRain);
        }

        public delegate float orig_CycleEndIntensityBoost(Lightning self);
        public static float LightningCycleEndIntensityBoost_get(orig_CycleEndIntensityBoost orig, Lightning self)
        {
            // The lightning boost at cycle end is removed when zaps are removed or whenever rain
            // is not Deadly.
            if (options.zapMode.Value == "Removed" || options.rainMode.Value != "Deadly rain")
            {
                return 0f;
            }
            else return orig(self);
        }
    }
}
