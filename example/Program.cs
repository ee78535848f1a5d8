// The start: plays the host's part. It loads the plug-in as the mod loader does, opens its settings as
// the Remix menu does, loads rooms and runs one story cycle of the stand-in game, printing what the
// plug-in changes. Options are given as key=value, e.g. fcldr_rainMode="Flux rain".
using System;
using System.Linq;
using Menu.Remix.MixedUI;
using UnityEngine;
using Watcher;
using DangerType = RoomRain.DangerType;
using Effect = RoomSettings.RoomEffect;

// OnEnable comes before OnModsInit because OnModsInit reaches the plug-in only through a handler
// added to its event beforehand. With none added, the stub's body does nothing.
var plugin = new LessDeadlyRain.LessDeadlyRain();
plugin.OnEnable();
new RainWorld().OnModsInit();

// The lookup throws KeyNotFoundException if nothing registered this id during the three calls
// above.
var options = MachineConnector.GetRegisteredOI("solvolia.lessdeadlyrain");
foreach (var arg in args)
{
    // Split cuts at the first '=' only, so a value may itself hold '='. An argument without '='
    // makes pair[1] throw, and an unknown key throws in the dictionary lookup. The string is
    // converted to the option's type, so a check box takes true or false.
    var pair = arg.Split('=', 2);
    options.config.configurables[pair[0]].BoxedValue = pair[1];
}

// Initialize builds the tabs; Tabs is null before it.
options.Initialize();
foreach (var tab in options.Tabs)
{
    // Show, then Update, as the menu does when a side tab is picked and on the frame after. The
    // tests show that both can move the snow box.
    tab.Show();
    options.Update();
    Console.WriteLine($"Tab {tab.name}:");
    foreach (var item in tab.items)
    {
        Console.WriteLine("  " + item switch
        {
            OpLabel label => "label: " + label.text.Replace("\n", " "),
            OpCheckBox box => $"check box {box.cfg.key} = {box.cfg.Value}",
            OpComboBox box => $"combo box {box.cfg.key} = {box.cfg.Value} ({string.Join(" | ", box.list.Select(listItem => listItem.name))})",
            _ => item.ToString()
        });
    }
    // This runs after each tab is shown, so the output traces where the single snow combo box sits
    // as the shown tab changes. First throws if no tab holds it.
    var snowTab = options.Tabs.First(t => t.items.OfType<OpComboBox>().Any(box => box.cfg.key == "fcldr_snowMode"));
    Console.WriteLine($"  the snow box is on: {snowTab.name}");
}

// MSC is switched on before the game starts and the rooms load, since the tests show branches that
// act only with it on, such as the added night effect and the pre-timer case of the approaching
// rain.
ModManager.MSC = true;
var manager = new ProcessManager();
// The process switch is where the plug-in resets its flux blend, as the flux test shows.
manager.ActualProcessSwitch(ProcessManager.ProcessID.Game, 0f);
Console.WriteLine($"\nProcess: {manager.currentMainLoop}; MSC on");

RoomSettings[] settings =
[
    new RoomSettings { name = "OUTSIDE", DangerType = DangerType.Rain, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "FLOODED", DangerType = DangerType.Flood, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "GATE_A_B", DangerType = DangerType.FloodAndRain, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "MS_CORE", DangerType = DangerType.Flood, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "BLIZZARD", DangerType = DLCSharedEnums.RoomRainDangerType.Blizzard, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "AERIE", DangerType = DangerType.AerieBlizzard, RainIntensity = 0.8f, RumbleIntensity = 0.2f },
    new RoomSettings { name = "SANDSTORM", DangerType = WatcherEnums.WatcherDangerType.Sandstorm, RainIntensity = 1f, RumbleIntensity = 0.2f },
    new RoomSettings
    {
        name = "STORMY", DangerType = DangerType.Thunder, RainIntensity = 1f, RumbleIntensity = 0.2f, Palette = 10,
        effects = [new Effect(Effect.Type.ElectricDeath, 1f, false), new Effect(Effect.Type.Coldness, 1f, false), new Effect(WatcherEnums.RoomEffectType.SKLightning, 1f, false) { extraAmounts = [1f] }]
    },
];

Console.WriteLine("\nRooms after loading:");
foreach (var room in settings)
{
    // Loading runs the plug-in's load hook, which may rewrite the danger type, intensities,
    // effects and placed objects printed below.
    room.Load_Timeline(new SlugcatStats.Timeline("Survivor"));
    var effects = room.effects.Select(effect => $"{effect.type} {effect.amount} ({effect.extraAmounts[0]})");
    var placed = room.placedObjects.Select(placedObject => placedObject.data is PlacedObject.DayNightData night ? $"{placedObject.type} dusk {night.duskPalette} night {night.nightPalette}" : placedObject.type.ToString());
    Console.WriteLine($"  {room.name}: {room.DangerType}, rain {room.RainIntensity}, rumble {room.RumbleIntensity}, effects [{string.Join(", ", effects)}], objects [{string.Join(", ", placed)}]");
}

// With a 3000-tick cycle, the stub's storm helper climbs from tick 3000 to 5400, and the cycle's
// progress reaches 1 at tick 3000.
var game = new RainWorldGame(3000);
var cycle = game.world.rainCycle;
var globalRain = new GlobalRain(game);
// Every room is 1000 pixels tall, so flood levels print as pixels out of 1000.
var rooms = settings.Select(room => new Room(game.world, room, 1000f)).ToArray();
var rains = rooms.Select(room => new RoomRain(globalRain, room)).ToArray();
// rooms[4] is BLIZZARD and rooms[7] is STORMY in the array above. The cold, blizzard and lightning
// objects read the cycle through their room's world.
var blizzardRoom = rooms[4];
var creature = new Creature { room = blizzardRoom };
var blizzard = new MoreSlugcats.BlizzardGraphics { room = blizzardRoom };
var sandstorm = new Sandstorm { lethality = 1f };
var lightning = new Lightning { room = rooms[7] };
var normal = new AbstractCreature { world = game.world };
var preCycle = new AbstractCreature { world = game.world, preCycle = true };
// setCustomFlags runs the creature hook once, so ignoreCycle reflects the options as they are at
// this point.
normal.setCustomFlags();
preCycle.setCustomFlags();
Console.WriteLine($"\nCreatures ignore the cycle: normal {normal.ignoreCycle}, pre-cycle {preCycle.ignoreCycle}");

Console.WriteLine($"Story cycle of {cycle.cycleLength} ticks; rain and flood per room: {string.Join(", ", settings.Select(room => room.name))}");
// The loop runs to 5200 ticks past the cycle's end. The storm is full 2400 ticks after the end,
// and the tests start the flux at 2640 past, so the later ticks show the flux settling.
while (cycle.timer < cycle.cycleLength + 5200)
{
    // The cycle ticks first so every update and the print read the new timer.
    cycle.Update();
    foreach (var rain in rains) rain.Update(false);
    creature.HypothermiaUpdate();
    blizzard.CycleUpdate();
    sandstorm.AffectObjects(1f);
    normal.InDenUpdate(1);
    preCycle.InDenUpdate(1);

    // Prints every 400 ticks, e.g. t=2800 and t=3200 on either side of the cycle's end at 3000.
    if (cycle.timer % 400 == 0)
    {
        var roomsNow = rains.Select(rain => $"{rain.intensity:0.00}/{rain.FloodLevel:0}");
        Console.WriteLine($"  t={cycle.timer}: approaching {cycle.RainApproaching:0.00}, push in {globalRain.InsidePushAround:0.00} out {globalRain.OutsidePushAround:0.00} room {rains[0].OutsidePushAround:0.00}, boost {lightning.CycleEndIntensityBoost:0.00}, rooms {string.Join(" ", roomsNow)}, hypothermia {creature.Hypothermia:0.00}, blizzard {blizzard.intensity:0.00}, sandstorm wind {sandstorm.wind:0.00} harm {sandstorm.harm:0.00}, in den: normal {normal.inDen} pre-cycle {preCycle.inDen}");
    }
}

// The strike is built after the loop with effect radius 200 and kill radius 100. The strike test
// shows Harmless mode keeps the first and zeroes the second.
var strike = new LightningMaker.StrikeAOE(new Vector2(100f, 100f), 200f, 100f, [], rooms[7], new Color());
Console.WriteLine($"Lightning strike: effect radius {strike.effectRadius}, kill radius {strike.killRadius}");
