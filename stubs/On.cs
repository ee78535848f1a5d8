// Stand-in for the game's hook events, the On.* classes that MonoMod's hook generator makes from the
// game's methods: each event hands its handler to the Hook dispatcher, through which the stand-in game
// method runs.
using MonoMod.RuntimeDetour;
using UnityEngine;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        /// <summary>
        /// Adding a second handler to one of these events replaces the first in this stub, because
        /// the dispatcher keeps one hook per handler type. MonoMod's generated events instead chain
        /// every added hook, each wrapping the one added before it.
        /// </summary>
        public static event hook_OnModsInit OnModsInit { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class ProcessManager
    {
        public delegate void orig_ActualProcessSwitch(global::ProcessManager self, global::ProcessManager.ProcessID ID, float fadeOutSeconds);
        public delegate void hook_ActualProcessSwitch(orig_ActualProcessSwitch orig, global::ProcessManager self, global::ProcessManager.ProcessID ID, float fadeOutSeconds);
        public static event hook_ActualProcessSwitch ActualProcessSwitch { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class RoomSettings
    {
        public delegate bool orig_Load_Timeline(global::RoomSettings self, global::SlugcatStats.Timeline timelinePoint);
        public delegate bool hook_Load_Timeline(orig_Load_Timeline orig, global::RoomSettings self, global::SlugcatStats.Timeline timelinePoint);
        public static event hook_Load_Timeline Load_Timeline { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class RainCycle
    {
        public delegate void orig_Update(global::RainCycle self);
        public delegate void hook_Update(orig_Update orig, global::RainCycle self);
        public static event hook_Update Update { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class RoomRain
    {
        public delegate void orig_Update(global::RoomRain self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::RoomRain self, bool eu);
        public static event hook_Update Update { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class Creature
    {
        public delegate void orig_HypothermiaUpdate(global::Creature self);
        public delegate void hook_HypothermiaUpdate(orig_HypothermiaUpdate orig, global::Creature self);
        public static event hook_HypothermiaUpdate HypothermiaUpdate { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class AbstractCreature
    {
        public delegate void orig_setCustomFlags(global::AbstractCreature self);
        public delegate void hook_setCustomFlags(orig_setCustomFlags orig, global::AbstractCreature self);
        public static event hook_setCustomFlags setCustomFlags { add => Hook.Add(value); remove => Hook.Remove(value); }

        public delegate void orig_InDenUpdate(global::AbstractCreature self, int time);
        public delegate void hook_InDenUpdate(orig_InDenUpdate orig, global::AbstractCreature self, int time);
        public static event hook_InDenUpdate InDenUpdate { add => Hook.Add(value); remove => Hook.Remove(value); }

        public delegate bool orig_WantToStayInDenUntilEndOfCycle(global::AbstractCreature self);
        public delegate bool hook_WantToStayInDenUntilEndOfCycle(orig_WantToStayInDenUntilEndOfCycle orig, global::AbstractCreature self);
        public static event hook_WantToStayInDenUntilEndOfCycle WantToStayInDenUntilEndOfCycle { add => Hook.Add(value); remove => Hook.Remove(value); }
    }
}

namespace On.MoreSlugcats
{
    public static class BlizzardGraphics
    {
        public delegate void orig_CycleUpdate(global::MoreSlugcats.BlizzardGraphics self);
        public delegate void hook_CycleUpdate(orig_CycleUpdate orig, global::MoreSlugcats.BlizzardGraphics self);
        public static event hook_CycleUpdate CycleUpdate { add => Hook.Add(value); remove => Hook.Remove(value); }
    }
}

namespace On.Watcher
{
    public static class Sandstorm
    {
        public delegate void orig_AffectObjects(global::Watcher.Sandstorm self, float amount);
        public delegate void hook_AffectObjects(orig_AffectObjects orig, global::Watcher.Sandstorm self, float amount);
        public static event hook_AffectObjects AffectObjects { add => Hook.Add(value); remove => Hook.Remove(value); }
    }

    public static class LightningMaker
    {
        public static class StrikeAOE
        {
            public delegate void orig_ctor(global::Watcher.LightningMaker.StrikeAOE self, Vector2 pos, float effectRadius, float killRadius, global::PhysicalObject[] targets, global::Room room, Color col);
            public delegate void hook_ctor(orig_ctor orig, global::Watcher.LightningMaker.StrikeAOE self, Vector2 pos, float effectRadius, float killRadius, global::PhysicalObject[] targets, global::Room room, Color col);
            public static event hook_ctor ctor { add => Hook.Add(value); remove => Hook.Remove(value); }
        }
    }
}
