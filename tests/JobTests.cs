// One test a job of ../shared/jobs.md, each through the plug-in as the host joins it (see example/),
// with the branches that the job rests on.
using System.Collections.Generic;
using System.Linq;
using LessDeadlyRain;
using Menu.Remix.MixedUI;
using UnityEngine;
using Watcher;
using Xunit;
using DangerType = RoomRain.DangerType;
using Effect = RoomSettings.RoomEffect;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so each test has its own game, cycle and rain. The
/// plug-in's hooks and ModManager.MSC are static and shared, which is why the assembly attribute
/// turns off parallel runs.
/// </summary>
public class JobTests
{
    // The plug-in and its hooks are static, so it is loaded once for the whole run.
    static readonly LessDeadlyRain.LessDeadlyRain plugin = LoadPlugin();

    readonly LessDeadlyRainOptions options;
    /// <summary>
    /// The cycle is 3000 ticks, so the stub's storm helper climbs from timer 3000 to 5400 and its
    /// progress is timer/3000. The timers set below are counted from these.
    /// </summary>
    readonly RainWorldGame game = new RainWorldGame(3000);
    readonly RainCycle cycle;
    readonly GlobalRain globalRain;

    // Each test starts from the options' defaults and a new game, as the host starts them.
    public JobTests()
    {
        // Reading the static field makes sure LoadPlugin has run before OnModsInit. A class whose
        // static fields have only initializers may put them off until a field is first read.
        Assert.NotNull(plugin);
        // MSC is static and some tests turn it on, so it is turned off again here.
        ModManager.MSC = false;
        new RainWorld().OnModsInit();
        // The cast needs the registered interface to be the plug-in's own options class.
        options = (LessDeadlyRainOptions)MachineConnector.GetRegisteredOI("solvolia.lessdeadlyrain");
        // The process switch resets the flux blend, as the flux test shows, so a blend left by an
        // earlier test does not carry over.
        new ProcessManager().ActualProcessSwitch(ProcessManager.ProcessID.Game, 0f);
        cycle = game.world.rainCycle;
        globalRain = new GlobalRain(game);
    }

    static LessDeadlyRain.LessDeadlyRain LoadPlugin()
    {
        var loaded = new LessDeadlyRain.LessDeadlyRain();
        loaded.OnEnable();
        return loaded;
    }

    /// <summary>
    /// Rain and rumble start at 1, so a value below 1 after loading shows the plug-in's cap.
    /// </summary>
    static RoomSettings LoadRoom(string name, DangerType danger, params Effect[] effects) => LoadRoom(new RoomSettings { name = name, DangerType = danger, RainIntensity = 1f, RumbleIntensity = 1f, effects = [.. effects] });

    static RoomSettings LoadRoom(RoomSettings settings)
    {
        // The timeline passed is null. The stub's body returns true, so this assert checks that
        // the hook passes a true result on.
        Assert.True(settings.Load_Timeline(null));
        return settings;
    }

    static void AssertIntensities(float rain, float rumble, RoomSettings settings) => Assert.Equal((rain, rumble), (settings.RainIntensity, settings.RumbleIntensity));

    /// <summary>
    /// Rooms are 1000 pixels tall, so the flood levels tested below are pixels out of 1000.
    /// </summary>
    RoomRain RoomRain(RoomSettings settings) => new RoomRain(globalRain, new Room(game.world, settings, 1000f));

    AbstractCreature Creature(bool preCycle)
    {
        var creature = new AbstractCreature { world = game.world, preCycle = preCycle };
        // The flags are set when the creature is made, so a test that changes an option has to
        // make new creatures after the change.
        creature.setCustomFlags();
        return creature;
    }

    /// <summary>
    /// Gives the keys of check and combo boxes in tab order; labels give null and are dropped.
    /// </summary>
    static string[] Keys(OpTab tab) => tab.items.Select(item => item is OpCheckBox box ? box.cfg.key : (item as OpComboBox)?.cfg.key).Where(key => key != null).ToArray();

    // Runs the flux from where it starts until the blend is calm, and gives the room's rain on each tick.
    List<float> RunFluxUntilCalm(RoomRain rain)
    {
        var seen = new List<float>();
        // At 2640 ticks past the end the storm helper is clamped at 1, so the stub's push-around
        // is 1 and any lower value comes from the hook.
        cycle.timer = cycle.cycleLength + 2640;
        // The loop stops once the hooked push-around reaches 0, or after 2000 ticks, in which case
        // the assert below fails.
        while (globalRain.OutsidePushAround > 0f && seen.Count < 2000)
        {
            // The cycle ticks before the rain so the rain reads this tick's blend.
            cycle.Update();
            rain.Update(false);
            seen.Add(rain.intensity);
        }
        Assert.Equal(0f, globalRain.OutsidePushAround);
        return seen;
    }

    /// <summary>
    /// Twelve options: six combo modes and six check boxes, with every check box off by default.
    /// </summary>
    [Fact]
    public void LoadingRegistersTheOptionsWithTheirDefaults()
    {
        Assert.Equal(12, options.config.configurables.Count);
        Assert.All(options.config.configurables.Keys, key => Assert.StartsWith("fcldr_", key));
        Assert.Equal(["Survivable rain", "Flood half", "Deadly", "Cold blizzard", "Deadly", "Deadly"], new[] { options.rainMode, options.floodMode, options.zapMode, options.snowMode, options.sandstormMode, options.lightningStrikeMode }.Select(mode => mode.Value));
        Assert.All(new[] { options.creaturesIgnoreCycle, options.preCycleCreatures, options.disableRumbling, options.gatesNeverFlood, options.earlyIncomingRain, options.dayNightEffect }, box => Assert.False(box.Value));
    }

    [Fact]
    public void SettingsPageHasThreeTabsAndTheSnowBoxMovesToTheShownOne()
    {
        options.Initialize();
        Assert.Equal(["Options", "Downpour", "The Watcher"], options.Tabs.Select(tab => tab.name));
        var (basic, downpour, watcher) = (options.Tabs[0], options.Tabs[1], options.Tabs[2]);
        Assert.Equal(["fcldr_creaturesIgnoreCycle", "fcldr_disableRumbling", "fcldr_gatesNeverFlood", "fcldr_earlyIncomingRain", "fcldr_zapMode", "fcldr_floodMode", "fcldr_rainMode"], Keys(basic));
        Assert.Equal(["fcldr_preCycleCreatures", "fcldr_dayNightEffect", "fcldr_snowMode"], Keys(downpour));
        Assert.Equal(["fcldr_lightningStrikeMode", "fcldr_sandstormMode"], Keys(watcher));
        Assert.All(options.Tabs, tab => Assert.Contains(tab.items, item => item is OpLabel));
        // The rain combo box is the last combo box on the basic tab.
        Assert.Same(options.rainMode, basic.items.OfType<OpComboBox>().Last().cfg);

        // Show only fires OnPreActivate and sets isInactive, so this move is done by a handler on
        // that event, without Update.
        watcher.Show();
        Assert.Contains("fcldr_snowMode", Keys(watcher));
        downpour.Show();
        Assert.DoesNotContain("fcldr_snowMode", Keys(watcher));
        Assert.Contains("fcldr_snowMode", Keys(downpour));

        // Update alone moves the box to the tab that shows; when both show, Downpour keeps it.
        (downpour.isInactive, watcher.isInactive) = (true, false);
        options.Update();
        Assert.Contains("fcldr_snowMode", Keys(watcher));
        downpour.isInactive = false;
        options.Update();
        Assert.Contains("fcldr_snowMode", Keys(downpour));
    }

    /// <summary>
    /// Default Survivable rain caps a rain room at 0.6 rain and 0.06 rumble, and gives flood and
    /// no-danger rooms 0 rain and 0.03 rumble. Room D, at 0.2 and 0.01, is already under the caps
    /// and stays as it is, so the caps do not scale. Blizzard and sandstorm rooms keep 1 and 1.
    /// </summary>
    [Fact]
    public void RainModeCapsRoomsAtLoad()
    {
        AssertIntensities(0.6f, 0.06f, LoadRoom("A", DangerType.Rain));
        AssertIntensities(0f, 0.03f, LoadRoom("B", DangerType.Flood));
        AssertIntensities(0f, 0.03f, LoadRoom("C", DangerType.None));
        AssertIntensities(0.2f, 0.01f, LoadRoom(new RoomSettings { name = "D", DangerType = DangerType.Rain, RainIntensity = 0.2f, RumbleIntensity = 0.01f }));
        AssertIntensities(1f, 1f, LoadRoom("E", DLCSharedEnums.RoomRainDangerType.Blizzard));
        AssertIntensities(1f, 1f, LoadRoom("F", WatcherEnums.WatcherDangerType.Sandstorm));

        // Flux rain loads as Survivable rain does. Harmless rain caps at 0.3 and 0.02 and zeroes a
        // flood room. No rain takes the rain out of the danger type, leaving Flood from
        // FloodAndRain. Deadly rain leaves the room as it is.
        options.rainMode.Value = "Flux rain";
        AssertIntensities(0.6f, 0.06f, LoadRoom("A", DangerType.Rain));
        options.rainMode.Value = "Harmless rain";
        AssertIntensities(0.3f, 0.02f, LoadRoom("A", DangerType.Rain));
        AssertIntensities(0f, 0f, LoadRoom("B", DangerType.Flood));
        options.rainMode.Value = "No rain";
        Assert.Equal(DangerType.None, LoadRoom("A", DangerType.Rain).DangerType);
        Assert.Equal(DangerType.Flood, LoadRoom("B", DangerType.FloodAndRain).DangerType);
        options.rainMode.Value = "Deadly rain";
        AssertIntensities(1f, 1f, LoadRoom("A", DangerType.Rain));
    }

    [Fact]
    public void RainModeWhileRaining()
    {
        var lightning = new Lightning { room = new Room(game.world, LoadRoom("A", DangerType.Rain), 1000f) };
        // At 2400 ticks past the end the storm helper is 1, so the stub alone gives 1 for both
        // push-arounds and the boost. Under the default mode only the outside push stays at 1.
        cycle.timer = cycle.cycleLength + 2400;
        Assert.Equal((0f, 1f, 0f), (globalRain.InsidePushAround, globalRain.OutsidePushAround, lightning.CycleEndIntensityBoost));
        // The hook passes the tick on: the timer goes from 2400 to 2401 past the end.
        cycle.Update();
        Assert.Equal(cycle.cycleLength + 2401, cycle.timer);

        options.rainMode.Value = "Harmless rain";
        Assert.Equal(0f, globalRain.OutsidePushAround);

        // In an arena session with Harmless rain, one Update leaves the timer 900 past the end
        // instead of 2402.
        game.IsArenaSession = true;
        cycle.Update();
        Assert.Equal(cycle.cycleLength + 900, cycle.timer);

        // Deadly rain leaves the tick, the inside push and the boost as the stub gives them.
        options.rainMode.Value = "Deadly rain";
        cycle.timer = cycle.cycleLength + 2400;
        cycle.Update();
        Assert.Equal(cycle.cycleLength + 2401, cycle.timer);
        Assert.Equal((1f, 1f), (globalRain.InsidePushAround, lightning.CycleEndIntensityBoost));
    }

    [Fact]
    public void FluxRainAlternatesAndResets()
    {
        options.rainMode.Value = "Flux rain";
        var outside = RoomRain(LoadRoom("A", DangerType.Rain));
        var inside = RoomRain(LoadRoom("B", DangerType.Flood));
        // Only the first load of a name is recorded: were this one, A would count as inside.
        LoadRoom("A", DangerType.Flood);

        var seen = RunFluxUntilCalm(outside);
        inside.Update(false);
        // The room's rain peaks at 0.6 and ends at 0.3, the Survivable and Harmless caps of the
        // load test. The flood room keeps no rain and a rumble within 0.03.
        Assert.Equal((0.6f, 0.3f), (seen.Max(), seen.Last()));
        Assert.Equal(0f, inside.room.roomSettings.RainIntensity);
        Assert.InRange(inside.room.roomSettings.RumbleIntensity, 0f, 0.03f);

        // A new cycle resets the blend to full danger.
        cycle.timer = 0;
        cycle.Update();
        // The timer is set to 2400 past the end, where the stub gives 1, so reading 1 shows the
        // blend was reset; a calm blend would read 0.
        cycle.timer = cycle.cycleLength + 2400;
        Assert.Equal(1f, globalRain.OutsidePushAround);

        RunFluxUntilCalm(outside);
        // A process switch resets the blend too. After it, the room's rain, set back to 1, passes
        // through its Update unchanged.
        new ProcessManager().ActualProcessSwitch(ProcessManager.ProcessID.Game, 0f);
        Assert.Equal(1f, globalRain.OutsidePushAround);
        outside.room.roomSettings.RainIntensity = 1f;
        outside.Update(false);
        Assert.Equal(1f, outside.intensity);
    }

    [Fact]
    public void FloodingIsRemovedAtLoadAndCappedWhileRising()
    {
        // Under No flooding, FloodAndRain becomes Rain and Flood becomes None, but MS_CORE and a
        // room with InvertedWater keep Flood.
        options.floodMode.Value = "No flooding";
        Assert.Equal(DangerType.Rain, LoadRoom("A", DangerType.FloodAndRain).DangerType);
        Assert.Equal(DangerType.None, LoadRoom("B", DangerType.Flood).DangerType);
        Assert.Equal(DangerType.Flood, LoadRoom("MS_CORE", DangerType.Flood).DangerType);
        Assert.Equal(DangerType.Flood, LoadRoom("C", DangerType.Flood, new Effect(DLCSharedEnums.RoomEffectType.InvertedWater, 1f, false)).DangerType);
        options.floodMode.Value = "Flood half";
        // With gates never flooding, GATE_A_B loses its flood even under Flood half.
        options.gatesNeverFlood.Value = true;
        Assert.Equal(DangerType.None, LoadRoom("GATE_A_B", DangerType.Flood).DangerType);

        var flood = RoomRain(LoadRoom("D", DangerType.Flood));
        Assert.Equal(DangerType.Flood, flood.dangerType);
        // At full storm the stub's level is 1000. Flood half gives 500, Flood a lot 667 and Flood
        // completely 1000, while MS_CORE stays at 1000.
        cycle.timer = cycle.cycleLength + 2400;
        Assert.Equal(500f, flood.FloodLevel, 2);
        Assert.Equal(1000f, RoomRain(LoadRoom("MS_CORE", DangerType.Flood)).FloodLevel);
        options.floodMode.Value = "Flood a lot";
        Assert.Equal(667f, flood.FloodLevel, 2);
        // Under No flooding the level falls back to the room's own water: 0 with none, 700 from
        // the water object, and 800 once a water flux is set, which wins over the object.
        options.floodMode.Value = "No flooding";
        Assert.Equal(0f, flood.FloodLevel);
        flood.room.waterObject = new Water { originalWaterLevel = 700f };
        Assert.Equal(700f, flood.FloodLevel, 2);
        flood.room.waterFlux = new WaterFlux { fluxWaterLevel = 800f };
        Assert.Equal(800f, flood.FloodLevel, 2);
        options.floodMode.Value = "Flood completely";
        Assert.Equal(1000f, flood.FloodLevel);

        options.floodMode.Value = "Flood a little";
        ModManager.MSC = true;
        // At timer 0 the stub's level is 0, yet an inverted room reads 667 under Flood a little
        // with MSC on. Its water object at 900 does not change that.
        cycle.timer = 0;
        var inverted = RoomRain(LoadRoom("E", DangerType.Flood));
        inverted.room.waterInverted = true;
        Assert.Equal(667f, inverted.FloodLevel, 2);
        inverted.room.waterObject = new Water { originalWaterLevel = 900f };
        Assert.Equal(667f, inverted.FloodLevel, 2);
    }

    [Fact]
    public void ElectricityIsMadeHarmlessOrRemoved()
    {
        // Harmless halves the ElectricDeath amount, from 1 to 0.5.
        options.zapMode.Value = "Harmless";
        Assert.Equal(0.5f, LoadRoom("A", DangerType.Rain, new Effect(Effect.Type.ElectricDeath, 1f, false)).GetEffect(Effect.Type.ElectricDeath).amount);

        options.zapMode.Value = "Removed";
        // Deadly rain keeps the rain mode from changing the room. The removal drops both
        // ElectricDeath effects, keeps Coldness and turns Thunder into None. The boost at full
        // storm is then 0, where RainModeWhileRaining shows 1 under Deadly rain.
        options.rainMode.Value = "Deadly rain";
        var settings = LoadRoom("B", DangerType.Thunder, new Effect(Effect.Type.ElectricDeath, 1f, false), new Effect(Effect.Type.ElectricDeath, 1f, false), new Effect(Effect.Type.Coldness, 1f, false));
        Assert.Equal([Effect.Type.Coldness], settings.effects.Select(effect => effect.type));
        Assert.Equal(DangerType.None, settings.DangerType);
        cycle.timer = cycle.cycleLength + 2400;
        Assert.Equal(0f, new Lightning { room = new Room(game.world, settings, 1000f) }.CycleEndIntensityBoost);
    }

    [Fact]
    public void SnowModes()
    {
        var room = new Room(game.world, LoadRoom("A", DLCSharedEnums.RoomRainDangerType.Blizzard), 1000f);
        var creature = new Creature { room = room };
        var graphics = new MoreSlugcats.BlizzardGraphics { room = room };
        // Timer 6000 on a 3000-tick cycle makes the stub's progress 2 for both cold and blizzard.
        // The local Update checks that the hooks leave the timer and the length alone.
        cycle.timer = 6000;
        void Update()
        {
            creature.HypothermiaUpdate();
            graphics.CycleUpdate();
            Assert.Equal((6000, 3000), (cycle.timer, cycle.cycleLength));
        }

        Update();
        // Cold blizzard leaves both at 2, and a rain room keeps its Coldness. Cold snow brings
        // both to 0.5. Not cold zeroes the cold, keeps the blizzard at 0.5 and strips Coldness
        // from rooms.
        Assert.Equal((2f, 2f), (creature.Hypothermia, graphics.intensity));
        Assert.Single(LoadRoom("B", DangerType.Rain, new Effect(Effect.Type.Coldness, 1f, false)).effects);
        options.snowMode.Value = "Cold snow";
        Update();
        Assert.Equal((0.5f, 0.5f), (creature.Hypothermia, graphics.intensity));
        options.snowMode.Value = "Not cold";
        Update();
        Assert.Equal((0f, 0.5f), (creature.Hypothermia, graphics.intensity));
        Assert.Empty(LoadRoom("B", DangerType.Rain, new Effect(Effect.Type.Coldness, 1f, false)).effects);

        // Removed also strips Coldness, turns AerieBlizzard into Rain and turns Blizzard into
        // None.
        options.snowMode.Value = "Removed";
        Assert.Empty(LoadRoom("B", DangerType.Rain, new Effect(Effect.Type.Coldness, 1f, false)).effects);
        Assert.Equal(DangerType.Rain, LoadRoom("C", DangerType.AerieBlizzard).DangerType);
        Assert.Equal(DangerType.None, LoadRoom("D", DLCSharedEnums.RoomRainDangerType.Blizzard).DangerType);
    }

    [Fact]
    public void AerieBlizzardTurnsToRainBeforeTheCycleEnds()
    {
        var aerie = RoomRain(LoadRoom("A", DangerType.AerieBlizzard));
        // At 1200 ticks before the end the room is still an aerie blizzard. The getter is read and
        // its value dropped before intensity is checked at 0.36.
        cycle.timer = cycle.cycleLength - 1200;
        aerie.Update(false);
        Assert.Equal(DangerType.AerieBlizzard, aerie.dangerType);
        _ = aerie.OutsidePushAround;
        Assert.Equal(0.36f, aerie.intensity, 4);

        // One tick later, both the room's rain and its settings switch to Rain.
        cycle.timer++;
        aerie.Update(false);
        Assert.Equal((DangerType.Rain, DangerType.Rain), (aerie.dangerType, aerie.room.roomSettings.DangerType));

        // Under Deadly rain the aerie blizzard stays at that same tick.
        options.rainMode.Value = "Deadly rain";
        var deadly = RoomRain(LoadRoom("B", DangerType.AerieBlizzard));
        deadly.Update(false);
        Assert.Equal(DangerType.AerieBlizzard, deadly.dangerType);
    }

    [Fact]
    public void SandstormModes()
    {
        var sandstorm = new Sandstorm { lethality = 1f };
        // The default Deadly mode leaves wind and harm at the stub's 1 and 1.
        sandstorm.AffectObjects(1f);
        Assert.Equal((1f, 1f), (sandstorm.wind, sandstorm.harm));

        // Windy caps a sandstorm room at 0.5 rain and 0.1 rumble and sets lethality to 0, so harm
        // (amount times lethality) is 0 while the wind stays at 1. Harmless stills the wind too,
        // and Removed takes the danger type off.
        options.sandstormMode.Value = "Windy";
        AssertIntensities(0.5f, 0.1f, LoadRoom("A", WatcherEnums.WatcherDangerType.Sandstorm));
        sandstorm.AffectObjects(1f);
        Assert.Equal((0f, 1f, 0f), (sandstorm.lethality, sandstorm.wind, sandstorm.harm));
        options.sandstormMode.Value = "Harmless";
        sandstorm.AffectObjects(1f);
        Assert.Equal(0f, sandstorm.wind);
        options.sandstormMode.Value = "Removed";
        Assert.Equal(DangerType.None, LoadRoom("A", WatcherEnums.WatcherDangerType.Sandstorm).DangerType);
    }

    [Fact]
    public void LightningStrikeModes()
    {
        var room = new Room(game.world, LoadRoom("A", DangerType.Rain), 1000f);
        // The default mode keeps the kill radius of 100. Harmless keeps the effect radius of 200
        // and gives a kill radius of 0.
        Assert.Equal(100f, new LightningMaker.StrikeAOE(new Vector2(0f, 0f), 200f, 100f, [], room, new Color()).killRadius);
        options.lightningStrikeMode.Value = "Harmless";
        var strike = new LightningMaker.StrikeAOE(new Vector2(0f, 0f), 200f, 100f, [], room, new Color());
        Assert.Equal((200f, 0f), (strike.effectRadius, strike.killRadius));

        // Removed zeroes the SKLightning effect's first extra amount.
        options.lightningStrikeMode.Value = "Removed";
        var settings = LoadRoom("B", DangerType.Rain, new Effect(WatcherEnums.RoomEffectType.SKLightning, 1f, false) { extraAmounts = [1f] });
        Assert.Equal(0f, settings.effects[0].extraAmounts[0]);
    }

    [Fact]
    public void DisableRumblingAtLoadAndDuringFlux()
    {
        options.disableRumbling.Value = true;
        options.rainMode.Value = "Flux rain";
        // A blizzard room keeps its rain of 1, which the rain mode does not cap, but loses its
        // rumble.
        AssertIntensities(1f, 0f, LoadRoom("A", DLCSharedEnums.RoomRainDangerType.Blizzard));
        var rain = RoomRain(LoadRoom("B", DangerType.Rain));
        Assert.Equal(0f, rain.room.roomSettings.RumbleIntensity);
        // Rumble set back to 1 after loading is zeroed again by the flux ticks.
        rain.room.roomSettings.RumbleIntensity = 1f;
        RunFluxUntilCalm(rain);
        Assert.Equal(0f, rain.room.roomSettings.RumbleIntensity);
    }

    [Fact]
    public void EarlyIncomingRainInStorySessionsOnly()
    {
        // At 1200 ticks before the end the stub alone gives 1. The hooked value is 0.5, and 0.2
        // with early incoming rain.
        cycle.timer = cycle.cycleLength - 1200;
        Assert.Equal(0.5f, cycle.RainApproaching);
        options.earlyIncomingRain.Value = true;
        Assert.Equal(0.2f, cycle.RainApproaching);

        // With MSC on and a pre-timer running, or in an arena session, the early value does not
        // apply and 1 comes back.
        ModManager.MSC = true;
        cycle.preTimer = 10;
        Assert.Equal(1f, cycle.RainApproaching);
        cycle.preTimer = 0;
        game.IsArenaSession = true;
        Assert.Equal(1f, cycle.RainApproaching);
    }

    [Fact]
    public void NightEffectIsAddedToRoomsWithoutDarkPalettes()
    {
        options.dayNightEffect.Value = true;
        // Without MSC, no night effect is added.
        Assert.Empty(LoadRoom("A", DangerType.Rain).effects);

        ModManager.MSC = true;
        // With MSC, an existing DayNight effect is raised from 0.3 to 1, and one DayNightSettings
        // object with dusk 10 and night 33 is placed. A room without the effect gets one at 1.
        var room = LoadRoom("B", DangerType.Rain, new Effect(Effect.Type.DayNight, 0.3f, false));
        Assert.Equal(1f, Assert.Single(room.effects).amount);
        var night = Assert.IsType<PlacedObject.DayNightData>(Assert.Single(room.placedObjects).data);
        Assert.Equal((10, 33), (night.duskPalette, night.nightPalette));
        Assert.Equal(1f, LoadRoom("C", DangerType.Rain).GetEffect(Effect.Type.DayNight).amount);

        // Palette 10, or a fade palette of 62, leaves the room without an added night effect. A
        // room with its own DayNightSettings object keeps just that object.
        Assert.Empty(LoadRoom(new RoomSettings { name = "D", DangerType = DangerType.Rain, Palette = 10 }).effects);
        Assert.Empty(LoadRoom(new RoomSettings { name = "E", DangerType = DangerType.Rain, fadePalette = new RoomSettings.FadePalette { palette = 62 } }).effects);
        var own = new PlacedObject(PlacedObject.Type.DayNightSettings, null);
        Assert.Same(own, Assert.Single(LoadRoom(new RoomSettings { name = "F", DangerType = DangerType.Rain, placedObjects = [own] }).placedObjects));
    }

    [Fact]
    public void CreaturesDoNotShelter()
    {
        // Ignoring the cycle is off by default. The option turns it on for normal creatures only,
        // and pre-cycle creatures stay as they were.
        Assert.False(Creature(false).ignoreCycle);
        options.creaturesIgnoreCycle.Value = true;
        Assert.Equal((true, false), (Creature(false).ignoreCycle, Creature(true).ignoreCycle));
    }

    [Fact]
    public void PreCycleCreaturesLeaveTheirDensAfterTheCycle()
    {
        var preCycle = Creature(true);
        Assert.False(preCycle.ignoreCycle);
        // The pre-cycle option marks only pre-cycle creatures. The creature is made again so that
        // its flag is set after the change.
        options.preCycleCreatures.Value = true;
        preCycle = Creature(true);
        Assert.Equal((true, false), (preCycle.ignoreCycle, Creature(false).ignoreCycle));

        // At 1200 ticks past the end the creature stays in its den. One tick later it no longer
        // wants to stay, where the stub alone would say yes because maxPreTimer is 0.
        cycle.timer = cycle.cycleLength + 1200;
        preCycle.InDenUpdate(1);
        Assert.True(preCycle.inDen);
        cycle.timer++;
        Assert.False(preCycle.WantToStayInDenUntilEndOfCycle());
        Assert.Equal(0, cycle.maxPreTimer);
        // The stub's body lets a creature out only while maxPreTimer is above 0, yet the creature
        // leaves and the field still reads 0 after the call.
        preCycle.InDenUpdate(1);
        Assert.False(preCycle.inDen);
        Assert.Equal(0, cycle.maxPreTimer);
    }
}
