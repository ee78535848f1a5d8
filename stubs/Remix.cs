// Stand-in for the game's Remix menu (Menu.Remix.MixedUI and MachineConnector): options with their
// configurables, tabs and the elements placed on them. Nothing is drawn; the host shows a tab with
// OpTab.Show, as the menu does when a side tab is picked, and calls Update each frame.
using System;
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();

    public static void SetRegisteredOI(string modId, OptionInterface oi) => registered[modId] = oi;

    public static OptionInterface GetRegisteredOI(string modId) => registered[modId];
}

namespace Menu.Remix.MixedUI
{
    public class OptionInterface
    {
        public readonly ConfigHolder config = new ConfigHolder();
        public OpTab[] Tabs;

        public virtual void Initialize()
        {
        }

        public virtual void Update()
        {
        }

        public class ConfigHolder
        {
            public readonly Dictionary<string, ConfigurableBase> configurables = new Dictionary<string, ConfigurableBase>();

            public Configurable<T> Bind<T>(string key, T defaultValue)
            {
                var configurable = new Configurable<T>(key, defaultValue);
                configurables[key] = configurable;
                return configurable;
            }
        }
    }

    public abstract class ConfigurableBase
    {
        public readonly string key;

        protected ConfigurableBase(string key)
        {
            this.key = key;
        }

        // The value as the menu reads and writes it; a string is converted to the value's type.
        public abstract object BoxedValue { get; set; }
    }

    public class Configurable<T> : ConfigurableBase
    {
        public T Value;

        public Configurable(string key, T defaultValue) : base(key)
        {
            Value = defaultValue;
        }

        public override object BoxedValue
        {
            get => Value;
            set => Value = (T)Convert.ChangeType(value, typeof(T));
        }
    }

    public class OpTab
    {
        public readonly OptionInterface owner;
        public readonly string name;
        public readonly List<UIelement> items = new List<UIelement>();
        public bool isInactive = true;

        public event Action OnPreActivate;

        public OpTab(OptionInterface owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        // An element sits on one tab at a time: adding it here takes it off the tab it was on.
        public void AddItems(params UIelement[] elements)
        {
            foreach (var element in elements)
            {
                element.tab?.items.Remove(element);
                element.tab = this;
                items.Add(element);
            }
        }

        // The tab is told before it shows; then it is the owner's one active tab.
        public void Show()
        {
            OnPreActivate?.Invoke();
            foreach (var tab in owner.Tabs) tab.isInactive = tab != this;
        }
    }

    public class UIelement
    {
        public string description;
        internal OpTab tab;
    }

    public class OpLabel : UIelement
    {
        public readonly string text;

        public OpLabel(float x, float y, string text, bool bigText = false)
        {
            this.text = text;
        }
    }

    public class OpCheckBox : UIelement
    {
        public readonly Configurable<bool> cfg;

        public OpCheckBox(Configurable<bool> config, float x, float y)
        {
            cfg = config;
        }
    }

    public class OpComboBox : UIelement
    {
        public readonly Configurable<string> cfg;
        public readonly List<ListItem> list;

        public OpComboBox(Configurable<string> config, Vector2 pos, float width, List<ListItem> list)
        {
            cfg = config;
            this.list = list;
        }
    }

    public class ListItem
    {
        public readonly string name;
        public string desc;

        public ListItem(string name, int value)
        {
            this.name = name;
        }
    }
}
