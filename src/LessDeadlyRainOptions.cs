/*
 * Defines the mod's settings screen for Rain World's Remix menu. The constructor binds each
 * setting to a saved config key with a starting value. Initialize builds three tabs of checkboxes
 * and drop-down lists that edit those settings. One snow drop-down object is shared by the
 * Downpour and Watcher tabs, so a tab-activation event and the per-frame Update hand it to
 * whichever of the two tabs is being shown.
 */
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace LessDeadlyRain;

/// <summary>
/// Each setting is exposed as a public readonly Configurable, so other code can read its current
/// value.
/// </summary>
public class LessDeadlyRainOptions : OptionInterface
{
    /// <summary>
    /// On/off settings. Each defaults to false, so none of them has any effect until the player
    /// ticks it.
    /// </summary>
    public readonly Configurable<bool> creaturesIgnoreCycle;
    public readonly Configurable<bool> preCycleCreatures;
    public readonly Configurable<bool> disableRumbling;
    public readonly Configurable<bool> gatesNeverFlood;
    public readonly Configurable<bool> earlyIncomingRain;
    public readonly Configurable<bool> dayNightEffect;

    /// <summary>
    /// Mode settings stored as text. The saved value is the chosen drop-down item's name, so each
    /// default in the constructor must match an item name in Initialize exactly.
    /// </summary>
    public readonly Configurable<string> rainMode;
    public readonly Configurable<string> floodMode;
    public readonly Configurable<string> zapMode;
    public readonly Configurable<string> snowMode;
    public readonly Configurable<string> sandstormMode;
    public readonly Configurable<string> lightningStrikeMode;

    /// <summary>
    /// These drop-downs are fields rather than locals because the tab events and Update refer to
    /// them after Initialize returns.
    /// </summary>
    private OpComboBox rainModeBox;
    private OpComboBox floodModeBox;
    private OpComboBox zapModeBox;
    private OpComboBox snowModeBox;
    private OpComboBox sandstormModeBox;
    private OpComboBox lightningStrikeModeBox;

    /// <summary>
    /// The tabs are kept as fields so Update can check which one is currently inactive.
    /// </summary>
    private OpTab opTabBase;
    private OpTab opTabDownpour;
    private OpTab opTabWatcher;

    public LessDeadlyRainOptions()
    {
        // Saved values are looked up by these key strings, so renaming a key would leave a
        // player's earlier choice under the old key.
        creaturesIgnoreCycle = config.Bind("fcldr_creaturesIgnoreCycle", false);

        disableRumbling = config.Bind("fcldr_disableRumbling", false);

        gatesNeverFlood = config.Bind("fcldr_gatesNeverFlood", false);

        earlyIncomingRain = config.Bind("fcldr_earlyIncomingRain", false);

        preCycleCreatures = config.Bind("fcldr_preCycleCreatures", false);

        dayNightEffect = config.Bind("fcldr_dayNightEffect", false);

        // The first item in each list is described as the game's default behavior, but several
        // starting values here pick a different item. For example, rain starts as "Survivable
        // rain", not "Deadly rain".
        rainMode = config.Bind("fcldr_rainMode", "Survivable rain");

        floodMode = config.Bind("fcldr_floodMode", "Flood half");

        zapMode = config.Bind("fcldr_zapMode", "Deadly");

        snowMode = config.Bind("fcldr_snowMode", "Cold blizzard");

        sandstormMode = config.Bind("fcldr_sandstormMode", "Deadly");

        lightningStrikeMode = config.Bind("fcldr_lightningStrikeMode", "Deadly");
    }

    public override void Initialize()
    {
        // Each string is the title shown on that tab.
        opTabBase = new OpTab(this, "Options");
        opTabDownpour = new OpTab(this, "Downpour");
        opTabWatcher = new OpTab(this, "The Watcher");

        // The order of this array sets the order in which the tabs appear.
        Tabs = new OpTab[]
        {
            opTabBase,
            opTabDownpour,
            opTabWatcher
        };

        // The base tab uses three 175-wide columns at x = 25, 225 and 425. Each drop-down sits 30
        // units below its column heading at y = 490.
        rainModeBox = new OpComboBox(rainMode, new Vector2(25, 460), 175, new List<ListItem>
        {
            new ListItem("Deadly rain", 0) { desc = "Default behavior. Rain will eventually kill you." },
            new ListItem("Survivable rain", 1) { desc = "Standing directly in rain can kill you, but you can survive indefinitely under cover." },
            new ListItem("Flux rain", 2) { desc = "Rain alternates between dangerous and harmless, allowing for careful exploration." },
            new ListItem("Harmless rain", 3) { desc = "Rain is purely visual and doesn't physically affect anything." },
            new ListItem("No rain", 4) { desc = "There's no rain at the end of the cycle." },
        })
        { description = "Change the behavior of rain at the end of the cycle." };

        floodModeBox = new OpComboBox(floodMode, new Vector2(225, 460), 175, new List<ListItem>
            {
                new ListItem("Flood completely", 0) { desc = "Default behavior. Indoor rooms fill completely with water." },
                new ListItem("Flood a lot", 1) { desc = "Indoor rooms fill up two-thirds with water." },
                new ListItem("Flood half", 2) { desc = "Indoor rooms fill up halfway with water." },
                new ListItem("Flood a little", 3) { desc = "Indoor rooms fill up one-third with water." },
                new ListItem("No flooding", 4) { desc = "Indoor rooms don't flood with water." },
            })
        { description = "Change the behavior of flooding at the end of the cycle." };

        zapModeBox = new OpComboBox(zapMode, new Vector2(425, 460), 175, new List<ListItem>
        {
            new ListItem("Deadly", 0) { desc = "Default behavior. Certain rooms can become electrified and kill you." },
            new ListItem("Harmless", 2) { desc = "Electrified rooms are harmless and can't hurt you." },
            new ListItem("Removed", 3) { desc = "Electricity effects are removed." },
        })
        { description = "Change the behavior of electrified rooms at the end of the cycle."};

        // Each checkbox row is 30 units below the previous one, from y = 400 down to 310. Each
        // label is offset by (+30, +3) so it sits beside its box.
        opTabBase.AddItems(
        [
            new OpLabel(25, 550, "Options", true),
            new OpLabel(25, 490, "Rain"),
            new OpLabel(225, 490, "Flooding"),
            new OpLabel(425, 490, "Electricity"),

            new OpCheckBox(creaturesIgnoreCycle, 25, 400) { description = "Creatures stay out post-cycle instead of taking shelter." },
            new OpLabel(55 ,403, "Creatures don't shelter from rain"),

            new OpCheckBox(disableRumbling, 25, 370) { description = "Disable rumbling. This removes screenshake and turbulent water caused by rain." },
            new OpLabel(55, 373, "Disable rumbling"),

            new OpCheckBox(gatesNeverFlood, 25, 340) { description = "Gate rooms never fill with water." },
            new OpLabel(55, 343, "Gates never flood"),

            new OpCheckBox(earlyIncomingRain, 25, 310) { description = "Effects of incoming rain will happen sooner. (Darkening, rumbling, etc.)" },
            new OpLabel(55, 313, "Early incoming rain effect"),

            new OpLabel(25, 250, "Additional options for Rain World's DLC are in the side tabs.\nNote: DLC options may contain spoilers."),

            zapModeBox,
            floodModeBox,
            rainModeBox,
        ]);

        // Only one snow drop-down exists, but it is shown on both the Downpour and Watcher tabs.
        // It sits at (25, 430), under the "Snowy Weather" heading that each of those tabs places
        // at (25, 460).
        snowModeBox = new OpComboBox(snowMode, new Vector2(25, 430), 175, new List<ListItem>
        {
            new ListItem("Cold blizzard", 0) { desc = "Default behavior. Cold snow that intensifies into a much colder blizzard." },
            new ListItem("Cold snow", 0) { desc = "Light snowy weather and consistent coldness." },
            new ListItem("Not cold", 1) { desc = "Light snowy weather and no coldness." },
            new ListItem("Removed", 2) { desc = "Snowy weather is removed. No coldness anywhere." },
        })
        { description = "Change the behavior of snow and coldness."};

        // Just before the Downpour tab activates, the shared snow drop-down is added to it. This
        // happens even if the Watcher tab held it last.
        opTabDownpour.OnPreActivate += () =>
        {
            opTabDownpour.AddItems([
                snowModeBox
            ]);
        };

        // The snow drop-down is included here at build time, so it belongs to the Downpour tab
        // first.
        opTabDownpour.AddItems(
        [
            new OpLabel(25, 550, "Downpour Options", true),
            new OpLabel(25, 520, "These options only apply when More Slugcats Expansion is enabled."),

            new OpLabel(25, 460, "Snowy Weather"),

            new OpCheckBox(preCycleCreatures, 25, 370) { description = "Creatures that only appear during pre-cycle rain will also appear in post-cycle rain." },
            new OpLabel(55, 373, "Pre-cycle creatures during post-cycle rain"),

            new OpCheckBox(dayNightEffect, 25, 340) { description = "After the cycle ends, rooms slowly turn to night. Not compatible with snow. May be incompatible with other effects." },
            new OpLabel(55, 343, "Add night effect to all rooms"),

            snowModeBox,
        ]);

        // The Watcher tab reuses the same column layout as the base tab, shifted down to y = 430.
        sandstormModeBox = new OpComboBox(sandstormMode, new Vector2(225, 430), 175, new List<ListItem>
            {
                new ListItem("Deadly", 0) { desc = "Default behavior. Sandstorms will eventually kill you." },
                new ListItem("Windy", 1) { desc = "Sandstorms are windy, but they can't kill you." },
                new ListItem("Harmless", 2) { desc = "Sandstorms are purely visual and don't physically affect anything." },
                new ListItem("Removed", 3) { desc = "Sandstorms are removed." },
            })
        { description = "Change the behavior of sandstorms at the end of the cycle."};

        lightningStrikeModeBox = new OpComboBox(lightningStrikeMode, new Vector2(425, 430), 175, new List<ListItem>
            {
                new ListItem("Deadly", 0) { desc = "Default behavior. Lightning strikes can kill you." },
                new ListItem("Harmless", 1) { desc = "Lightning strikes are purely visual and don't physically affect anything." },
                new ListItem("Removed", 2) { desc = "Lightning strikes are removed." },
            })
        { description = "Change the behavior of lightning strikes."};

        // This mirrors the Downpour handler, giving the shared snow drop-down to the Watcher tab
        // when that tab is about to show.
        opTabWatcher.OnPreActivate += () =>
        {
            opTabWatcher.AddItems([
                snowModeBox,
            ]);
        };

        // The snow drop-down is left out here. The Watcher tab's first column therefore has only
        // its heading until the activation handler or Update adds the shared box.
        opTabWatcher.AddItems(
        [
            new OpLabel(25, 550, "The Watcher Options", true),
            new OpLabel(25, 520, "These options only apply when The Watcher is enabled."),

            new OpLabel(25, 460, "Snowy Weather"),

            new OpLabel(225, 460, "Sandstorms"),
            
            new OpLabel(425, 460, "Lightning Strikes"),

            lightningStrikeModeBox,
            sandstormModeBox,
        ]);
    }

    /// <summary>
    /// Runs every frame while the menu is open and keeps re-adding the shared snow drop-down to the
    /// visible DLC tab.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // The Downpour tab is checked first. When the base tab is showing, both branches are
        // skipped and the drop-down stays where it was.
        if (!opTabDownpour.isInactive)
        {
            opTabDownpour.AddItems([
                snowModeBox,
            ]);
        }
        else if (!opTabWatcher.isInactive)
        {
            opTabWatcher.AddItems([
                snowModeBox,
            ]);
        }
    }
}
