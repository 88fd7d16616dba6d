// Stand-in for the NativeUI menu library: only the members that src/YourMenu.cs calls. Menus take
// the tick's key from the script hook stand-in and are drawn as text on the console.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
    public delegate void ItemActivatedEvent(UIMenu sender, UIMenuItem selectedItem);
    public delegate void CheckboxChangeEvent(UIMenu sender, UIMenuCheckboxItem checkboxItem, bool Checked);
    public delegate void ItemCheckboxEvent(UIMenuCheckboxItem sender, bool Checked);

    public class MenuPool
    {
        private readonly List<UIMenu> _menus = new List<UIMenu>();

        public void Add(UIMenu menu) => _menus.Add(menu);

        /// <summary>Adds an item of that text to the parent, which opens the new child menu.</summary>
        public UIMenu AddSubMenu(UIMenu parent, string text)
        {
            var child = new UIMenu(parent.Title, text) { Parent = parent };
            parent.AddItem(new UIMenuItem(text) { SubMenu = child });
            Add(child);
            return child;
        }

        /// <summary>Lets the open menu take this tick's key once, then draws the menu open after it.</summary>
        public void ProcessMenus()
        {
            UIMenu menu = _menus.Find(m => m.Visible);
            if (menu == null)
            {
                return;
            }
            menu.TakeKey();
            menu = _menus.Find(m => m.Visible);
            if (menu != null)
            {
                // Menus appear as console text; NativeUI draws them on the game screen.
                Console.Write(menu.Draw());
            }
        }
    }

    public class UIMenu
    {
        private readonly List<UIMenuItem> _items = new List<UIMenuItem>();
        private int _index;

        public UIMenu(string title, string subtitle)
        {
            Title = title;
            Subtitle = subtitle;
        }

        public event CheckboxChangeEvent OnCheckboxChange;

        public string Title { get; }
        public string Subtitle { get; }
        public bool Visible { get; set; }
        internal UIMenu Parent { get; set; }

        public void AddItem(UIMenuItem item) => _items.Add(item);

        internal void TakeKey()
        {
            int count = _items.Count;
            if (Game.IsKeyPressed(Keys.Up) && count > 0)
            {
                _index = (_index + count - 1) % count;
            }
            else if (Game.IsKeyPressed(Keys.Down) && count > 0)
            {
                _index = (_index + 1) % count;
            }
            else if (Game.IsKeyPressed(Keys.Enter) && count > 0)
            {
                Select(_items[_index]);
            }
            else if (Game.IsKeyPressed(Keys.Back) || Game.IsKeyPressed(Keys.Escape))
            {
                Visible = false;
                if (Parent != null)
                {
                    Parent.Visible = true;
                }
            }
        }

        private void Select(UIMenuItem item)
        {
            if (item is UIMenuCheckboxItem checkbox)
            {
                checkbox.Checked = !checkbox.Checked;
                OnCheckboxChange?.Invoke(this, checkbox, checkbox.Checked);
                checkbox.RaiseCheckboxEvent();
                // A checkbox raises no Activated.
                return;
            }
            item.RaiseActivated(this);
            if (item.SubMenu != null)
            {
                Visible = false;
                item.SubMenu.Visible = true;
            }
        }

        internal string Draw()
        {
            var text = new StringBuilder($"== {Title} | {Subtitle} ==\n");
            for (int i = 0; i < _items.Count; i++)
            {
                string box = _items[i] is UIMenuCheckboxItem checkbox ? (checkbox.Checked ? "[x] " : "[ ] ") : "";
                text.Append(i == _index ? "> " : "  ").Append(box).AppendLine(_items[i].Text);
            }
            if (_items.Count > 0)
            {
                text.AppendLine(_items[_index].Description);
            }
            return text.ToString();
        }
    }

    public class UIMenuItem
    {
        public UIMenuItem(string text, string description = "")
        {
            Text = text;
            Description = description;
        }

        public event ItemActivatedEvent Activated;

        public string Text { get; }
        public string Description { get; }
        internal UIMenu SubMenu { get; set; }

        internal void RaiseActivated(UIMenu sender) => Activated?.Invoke(sender, this);
    }

    public class UIMenuCheckboxItem : UIMenuItem
    {
        public UIMenuCheckboxItem(string text, bool check, string description) : base(text, description)
        {
            Checked = check;
        }

        public event ItemCheckboxEvent CheckboxEvent;

        public bool Checked { get; set; }

        internal void RaiseCheckboxEvent() => CheckboxEvent?.Invoke(this, Checked);
    }
}
