// Stand-in for the game itself: the classes, fields and methods that src/ and the start use, each doing
// the plain thing its name says. The methods and getters that the plug-in hooks run through
// MonoMod.RuntimeDetour.Hook.Run, so that what a hook changes shows in what they compute.
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour;
using UnityEngine;

public class ExtEnum<T>
{
    public readonly string value;

    public ExtEnum(string value)
    {
        this.value = value;
    }

    public override string ToString() => value;
}

public static class ModManager
{
    public static bool MSC;
}

public class RainWorld
{
    public void OnModsInit() => Hook.Run<object>(typeof(On.RainWorld.hook_OnModsInit), (RainWorld self) => { }, this);
}

public class ProcessManager
{
    public ProcessID currentMainLoop;

    public void ActualProcessSwitch(ProcessID ID, float fadeOutSeconds) => Hook.Run<object>(typeof(On.ProcessManager.hook_ActualProcessSwitch), (ProcessManager self, ProcessID id, float fade) => { self.currentMainLoop = id; }, this, ID, fadeOutSeconds);

    public class ProcessID : ExtEnum<ProcessID>
    {
        public static readonly ProcessID Game = new ProcessID("Game");

        public ProcessID(string value) : base(value)
        {
        }
    }
}

public class SlugcatStats
{
    public class Timeline : ExtEnum<Timeline>
    {
        public Timeline(string value) : base(value)
        {
        }
    }
}

public class RainWorldGame
{
    public World world;
    public bool IsArenaSession;

    public bool IsStorySession => !IsArenaSession;

    public RainWorldGame(int cycleLength)
    {
        world = new World { game = this };
        world.rainCycle = new RainCycle { world = world, cycleLength = cycleLength };
    }
}

public class World
{
    public RainWorldGame game;
    public RainCycle rainCycle;
}

public class RainCycle
{
    public World world;
    public int timer;
    public int cycleLength;
    public int preTimer;
    public int maxPreTimer;

    public int TimeUntilRain => cycleLength - timer;

    // Falls from 1 to 0 over the last 1200 ticks before the rain.
    public float RainApproaching => Hook.Run<float>(MethodBase.GetCurrentMethod(), (RainCycle self) => Mathf.InverseLerp(0f, 1200f, self.TimeUntilRain), this);

    // How far the storm has come since the cycle's end, 0 to 1 over 2400 ticks: flood, push-arounds
    // and the lightning boost follow it.
    internal float Storm => Mathf.InverseLerp(cycleLength, cycleLength + 2400, timer);

    // How far the cycle has come, past 1 after its end: cold and the blizzard follow it.
    internal float Progress => (float)timer / cycleLength;

    public void Update() => Hook.Run<object>(typeof(On.RainCycle.hook_Update), (RainCycle self) => { self.timer++; }, this);
}

public class GlobalRain
{
    public RainWorldGame game;

    public GlobalRain(RainWorldGame game)
    {
        this.game = game;
    }

    public float InsidePushAround => Hook.Run<float>(MethodBase.GetCurrentMethod(), (GlobalRain self) => self.game.world.rainCycle.Storm, this);

    public float OutsidePushAround => Hook.Run<float>(MethodBase.GetCurrentMethod(), (GlobalRain self) => self.game.world.rainCycle.Storm, this);
}

public class RoomSettings
{
    public string name;
    public bool isTemplate;
    public RoomRain.DangerType DangerType;
    public float RainIntensity;
    public float RumbleIntensity;
    public int Palette;
    public FadePalette fadePalette;
    public List<RoomEffect> effects = new List<RoomEffect>();
    public List<PlacedObject> placedObjects = new List<PlacedObject>();

    public RoomEffect GetEffect(RoomEffect.Type type) => effects.Find(effect => effect.type == type);

    // The host hands the settings over as they are to be loaded.
    public bool Load_Timeline(SlugcatStats.Timeline timelinePoint) => Hook.Run<bool>(typeof(On.RoomSettings.hook_Load_Timeline), (RoomSettings self, SlugcatStats.Timeline timeline) => true, this, timelinePoint);

    public class FadePalette
    {
        public int palette;
    }

    public class RoomEffect
    {
        public Type type;
        public float amount;
        public float[] extraAmounts = new float[1];

        public RoomEffect(Type type, float amount, bool inherited)
        {
            this.type = type;
            this.amount = amount;
        }

        public class Type : ExtEnum<Type>
        {
            public static readonly Type ElectricDeath = new Type("ElectricDeath");
            public static readonly Type Coldness = new Type("Coldness");
            public static readonly Type DayNight = new Type("DayNight");

            public Type(string value) : base(value)
            {
            }
        }
    }
}

public class PlacedObject
{
    public Type type;
    public Data data;

    public PlacedObject(Type type, Data data)
    {
        this.type = type;
        this.data = data;
    }

    public class Type : ExtEnum<Type>
    {
        public static readonly Type DayNightSettings = new Type("DayNightSettings");

        public Type(string value) : base(value)
        {
        }
    }

    public class Data
    {
        public Data(PlacedObject owner)
        {
        }
    }

    public class DayNightData : Data
    {
        public int duskPalette;
        public int nightPalette;

        public DayNightData(PlacedObject owner) : base(owner)
        {
        }
    }
}

public class Room
{
    public World world;
    public RoomSettings roomSettings;
    public AbstractRoom abstractRoom;
    public Water waterObject;
    public WaterFlux waterFlux;
    public bool waterInverted;
    /// <summary>
    /// PixelHeight is set by the constructor in this stub, whereas the game's Room computes it from
    /// the room's height in tiles.
    /// </summary>
    public float PixelHeight;

    public Room(World world, RoomSettings roomSettings, float pixelHeight)
    {
        this.world = world;
        this.roomSettings = roomSettings;
        abstractRoom = new AbstractRoom { name = roomSettings.name };
        PixelHeight = pixelHeight;
    }
}

public class AbstractRoom
{
    public string name;
}

public class Water
{
    public float originalWaterLevel;
}

public class WaterFlux
{
    public float fluxWaterLevel;
}

public class RoomRain
{
    public GlobalRain globalRain;
    public Room room;
    public DangerType dangerType;
    public float intensity;

    public RoomRain(GlobalRain globalRain, Room room)
    {
        this.globalRain = globalRain;
        this.room = room;
        dangerType = room.roomSettings.DangerType;
    }

    public void Update(bool eu) => Hook.Run<object>(typeof(On.RoomRain.hook_Update), (RoomRain self, bool e) => { self.intensity = self.room.roomSettings.RainIntensity; }, this, eu);

    public float OutsidePushAround => Hook.Run<float>(MethodBase.GetCurrentMethod(), (RoomRain self) => self.globalRain.OutsidePushAround * self.intensity, this);

    // A flooding room fills up as the storm comes on.
    public float FloodLevel => Hook.Run<float>(MethodBase.GetCurrentMethod(), (RoomRain self) => self.dangerType == DangerType.Flood || self.dangerType == DangerType.FloodAndRain ? self.room.PixelHeight * self.room.world.rainCycle.Storm : 0f, this);

    public class DangerType : ExtEnum<DangerType>
    {
        public static readonly DangerType None = new DangerType("None");
        public static readonly DangerType Rain = new DangerType("Rain");
        public static readonly DangerType Flood = new DangerType("Flood");
        public static readonly DangerType FloodAndRain = new DangerType("FloodAndRain");
        public static readonly DangerType AerieBlizzard = new DangerType("AerieBlizzard");
        public static readonly DangerType Thunder = new DangerType("Thunder");

        public DangerType(string value) : base(value)
        {
        }
    }
}

public class Lightning
{
    public Room room;

    public float CycleEndIntensityBoost => Hook.Run<float>(MethodBase.GetCurrentMethod(), (Lightning self) => self.room.world.rainCycle.Storm, this);
}

public class PhysicalObject
{
    public Room room;
}

public class Creature : PhysicalObject
{
    public float Hypothermia;

    public void HypothermiaUpdate() => Hook.Run<object>(typeof(On.Creature.hook_HypothermiaUpdate), (Creature self) => { self.Hypothermia = self.room.world.rainCycle.Progress; }, this);
}

public class AbstractCreature
{
    public World world;
    public bool preCycle;
    public bool ignoreCycle;
    public bool inDen = true;

    public void setCustomFlags() => Hook.Run<object>(typeof(On.AbstractCreature.hook_setCustomFlags), (AbstractCreature self) => { }, this);

    // A pre-cycle creature leaves its den once pre-cycle rain is allowed.
    public void InDenUpdate(int time) => Hook.Run<object>(typeof(On.AbstractCreature.hook_InDenUpdate), (AbstractCreature self, int t) => { if (self.preCycle && self.world.rainCycle.maxPreTimer > 0) self.inDen = false; }, this, time);

    // A pre-cycle creature stays in its den while no pre-cycle rain is allowed.
    public bool WantToStayInDenUntilEndOfCycle() => Hook.Run<bool>(typeof(On.AbstractCreature.hook_WantToStayInDenUntilEndOfCycle), (AbstractCreature self) => self.preCycle && self.world.rainCycle.maxPreTimer == 0, this);
}

namespace MoreSlugcats
{
    public class BlizzardGraphics
    {
        public Room room;
        public float intensity;

        public void CycleUpdate() => Hook.Run<object>(typeof(On.MoreSlugcats.BlizzardGraphics.hook_CycleUpdate), (BlizzardGraphics self) => { self.intensity = self.room.world.rainCycle.Progress; }, this);
    }
}

namespace Watcher
{
    public class Sandstorm
    {
        public float lethality;
        public float wind;
        public float harm;

        // Objects are blown by the amount and harmed by the amount times the lethality.
        public void AffectObjects(float amount) => Hook.Run<object>(typeof(On.Watcher.Sandstorm.hook_AffectObjects), (Sandstorm self, float a) => { self.wind = a; self.harm = a * self.lethality; }, this, amount);
    }

    public class LightningMaker
    {
        public class StrikeAOE
        {
            public float effectRadius;
            public float killRadius;

            public StrikeAOE(Vector2 pos, float effectRadius, float killRadius, PhysicalObject[] targets, Room room, Color col)
            {
                Hook.Run<object>(typeof(On.Watcher.LightningMaker.StrikeAOE.hook_ctor), (StrikeAOE self, Vector2 p, float effect, float kill, PhysicalObject[] t, Room r, Color c) => { self.effectRadius = effect; self.killRadius = kill; }, this, pos, effectRadius, killRadius, targets, room, col);
            }
        }
    }

    public static class WatcherEnums
    {
        public static class WatcherDangerType
        {
            public static readonly RoomRain.DangerType Sandstorm = new RoomRain.DangerType("Sandstorm");
        }

        public static class RoomEffectType
        {
            public static readonly RoomSettings.RoomEffect.Type SKLightning = new RoomSettings.RoomEffect.Type("SKLightning");
        }
    }
}

namespace DLCSharedEnums
{
    public static class RoomRainDangerType
    {
        public static readonly RoomRain.DangerType Blizzard = new RoomRain.DangerType("Blizzard");
    }

    public static class RoomEffectType
    {
        public static readonly RoomSettings.RoomEffect.Type InvertedWater = new RoomSettings.RoomEffect.Type("InvertedWater");
    }
}
