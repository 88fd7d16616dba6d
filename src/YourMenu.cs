/*
 * Builds a NativeUI menu tree under one main menu, shown and hidden with F5, whose items change
 * the local player, their weapons and vehicle, their position, their wanted level and the world
 * weather through the script hook and game natives. The constructor builds every submenu once and
 * wires each item to a handler. Most items act at once through Activated or checkbox events, but
 * the Vehicle Godmode checkbox has no handler and is polled instead. Each game tick processes the
 * menu pool, refreshes the cached vehicle the player is sitting in, applies a changed vehicle
 * godmode setting and keeps repairing that vehicle while it is on. Handlers that need a vehicle or
 * a weapon check for one first and show a subtitle when there is none.
 */
using System;
using System.Collections.Generic;

using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;
using System.Windows.Forms;
using NativeUI;
using Screen = GTA.UI.Screen;


public class YourMenu : GTA.Script
{
    //OPTIONS

    private bool godmodeEnabled = false;
    /// <summary>
    /// Mirrors the Vehicle Godmode checkbox as of the last tick, so onTick can spot a change by
    /// comparing the two.
    /// </summary>
    private bool vehicleGodmodeEnabled = false;

    // Menus

    private MenuPool _menuPool;
    private UIMenu _mainMenu;
    private UIMenu _weatherMenu;

    // menu items

    private UIMenuItem _godmodeItem;
    /// <summary>
    /// Refreshed from the player's current vehicle on every tick, so it is null whenever the player
    /// is on foot; the repair, upgrade and vehicle godmode code all read it rather than asking the
    /// game again.
    /// </summary>
    private Vehicle _playerVehicle;
    private UIMenuCheckboxItem _vehicleGodmodeItem;
    private UIMenu _teleportMenu;
    private UIMenu _playerOptionsMenu;
    private UIMenu _weaponsMenu;
    private UIMenu _vehicleSpawnerMenu;

    public YourMenu()
    {
        // The pool must exist before any submenu is added, because every Create method registers
        // its submenus through it.
        _menuPool = new MenuPool();
        _mainMenu = new UIMenu("Fire Menu", "Made by Velvirix");
        _menuPool.Add(_mainMenu);

        // Submenus appear in the main menu in the order they are added here. CreateWeaponsMenu
        // must run before CreatePlayerOptionsMenu, which adds its Give All Weapons item to
        // _weaponsMenu and would find that field null otherwise.
        CreateVehicleOptionsMenu();
        CreateMenuItems();
        KeyDown += onKeyDown;
        // onTick reads _vehicleGodmodeItem, which CreateVehicleOptionsMenu has already assigned
        // above.
        Tick += onTick;
        CreateWeaponsMenu();
        CreatePlayerOptionsMenu();
        CreateTeleportOptionsMenu();
        CreateVehicleSpawnerMenu();
        CreateWeatherMenu();
    }

    private void CreateMenuItems()
    {
    }

    private void CreatePlayerOptionsMenu()
    {
        // Create sub-menu
        UIMenu playerMenu = _menuPool.AddSubMenu(_mainMenu, "Player Options");

        // Godmode toggle item with checkbox
        _godmodeItem = new UIMenuCheckboxItem("Godmode", godmodeEnabled, "Enable or disable Godmode.");
        playerMenu.AddItem(_godmodeItem);
        // The handler is attached to the whole submenu, so it fires for any checkbox in it; the
        // identity test keeps only the Godmode checkbox.
        playerMenu.OnCheckboxChange += (sender, item, checkedState) =>
        {
            if (item == _godmodeItem)
            {
                godmodeEnabled = checkedState;
                ToggleGodmode(godmodeEnabled);
            }
        };

        // Add $100,000 item
        UIMenuItem addMoneyItem = new UIMenuItem("Add $100,000", "Add $100,000 to your money.");
        playerMenu.AddItem(addMoneyItem);
        addMoneyItem.Activated += (sender, item) => AddMoney(100000);

        // Faster Speed
        UIMenuCheckboxItem fasterSpeedItem = new UIMenuCheckboxItem("Faster speed", false, "Makes you go faster");
        playerMenu.AddItem(fasterSpeedItem);
        // Checking the box sets the sprint multiplier to 1.49 and unchecking restores 1.0; nothing
        // else stores this state.
        fasterSpeedItem.CheckboxEvent += (item, checkedState) => Function.Call(Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, Game.Player, checkedState ? 1.49f : 1.0f);

        // Give All Weapons item
        UIMenuItem giveAllWeaponsItem = new UIMenuItem("Give All Weapons", "Receive all weapons in the game.");
        // The item is built here but lives in the Weapons submenu, which is why that menu must
        // already exist.
        _weaponsMenu.AddItem(giveAllWeaponsItem);
        giveAllWeaponsItem.Activated += (sender, item) => GiveAllWeapons();

        // Add Never Wanted item
        UIMenuItem neverWantedItem = new UIMenuItem("Never Wanted", "Toggle never wanted status.");
        playerMenu.AddItem(neverWantedItem);
        neverWantedItem.Activated += (sender, item) => ToggleNeverWanted();

        // Add Remove Wanted Level item
        UIMenuItem removeWantedLevelItem = new UIMenuItem("Remove Wanted Level", "Remove your wanted level.");
        playerMenu.AddItem(removeWantedLevelItem);
        removeWantedLevelItem.Activated += (sender, item) => RemoveWantedLevel();
    }
    private void CreateVehicleOptionsMenu()
    {
        // Create sub-menu
        UIMenu vehicleMenu = _menuPool.AddSubMenu(_mainMenu, "Vehicle Options");

        // Add items to the vehicle sub-menu
        UIMenuItem repairVehicleItem = new UIMenuItem("Repair Vehicle", "Repair the player's vehicle.");
        vehicleMenu.AddItem(repairVehicleItem);

        UIMenuItem upgradePerformanceItem = new UIMenuItem("Upgrade Performance", "Upgrade the performance of the player's vehicle.");
        vehicleMenu.AddItem(upgradePerformanceItem);

        // Attach event handlers for actions
        repairVehicleItem.Activated += (sender, item) => RepairVehicle();

        // Initialize Vehicle Godmode checkbox item
        _vehicleGodmodeItem = new UIMenuCheckboxItem("Vehicle Godmode", vehicleGodmodeEnabled, "Enable or disable vehicle godmode.");
        vehicleMenu.AddItem(_vehicleGodmodeItem);

        upgradePerformanceItem.Activated += (sender, item) => UpgradeVehiclePerformance();
    }
    /// <summary>
    /// Sets invincibility on the player's character as it is at the moment of the call, then
    /// reports the new state for 2.5 seconds.
    /// </summary>
    private void ToggleGodmode(bool enable)
    {
        Ped player = Game.Player.Character;

        if (enable)
        {
            player.IsInvincible = true;
            Screen.ShowSubtitle("Godmode enabled!", 2500);
        }
        else
        {
            player.IsInvincible = false;
            Screen.ShowSubtitle("Godmode disabled!", 2500);
        }
    }
    private void ToggleVehicleGodmode(bool enable)
    {
        // Only a cached vehicle that still exists gets the flags; a null or deleted one falls
        // through to the "not in a vehicle" message.
        if (_playerVehicle != null && _playerVehicle.Exists())
        {
            // Both flags are the inverse of enable, so turning godmode on makes the vehicle proof
            // to visible damage and tire bursts, and turning it off restores both.
            _playerVehicle.CanBeVisiblyDamaged = !enable;
            _playerVehicle.CanTiresBurst = !enable;

            if (enable)
            {
                Screen.ShowSubtitle("Vehicle godmode enabled!", 2500);
            }
            else
            {
                Screen.ShowSubtitle("Vehicle godmode disabled!", 2500);
            }
        }
        else
        {
            Screen.ShowSubtitle("You are not in a vehicle.", 2500);
        }
    }
    private void CreateWeatherMenu()
    {
        _weatherMenu = _menuPool.AddSubMenu(_mainMenu, "Weather");
        // Item labels are the enum member names, and each handler turns its own name back into the
        // enum value. The foreach variable is fresh per pass, so every lambda keeps its own name.
        foreach (var weatherName in Enum.GetNames(typeof(Weather)))
        {
            UIMenuItem weatherItem = new UIMenuItem(weatherName, $"Set weather to {weatherName}");
            _weatherMenu.AddItem(weatherItem);
            weatherItem.Activated += (sender, item) => ChangeWeather((Weather)Enum.Parse(typeof(Weather), weatherName));
        }
    }
    private void ChangeWeather(Weather weather)
    {
        // The script hook passes the game's weather name, which differs from some enum member names.
        World.Weather = weather;
        Screen.ShowSubtitle("Weather set to " + weather, 2500);
    }


    private void ToggleInfiniteAmmo(bool enable)
    {
        Player player = Game.Player;
        Weapon currentWeapon = player.Character.Weapons.Current;

        if (currentWeapon != null)
        {
            // Applies only to the weapon held at this moment; switching weapons later does not
            // carry the setting over.
            currentWeapon.InfiniteAmmoClip = enable;
            Screen.ShowSubtitle($"Infinite Ammo in Clip {(enable ? "Enabled" : "Disabled")} for {currentWeapon.LocalizedName}", 2500);
        }
        else
        {
            Screen.ShowSubtitle("No weapon selected.", 2500);
        }
    }

    private WeaponHash _currentWeapon;

    private bool _flamingBulletsEnabled = false;
    private void CreateWeaponsMenu()
    {
        _weaponsMenu = _menuPool.AddSubMenu(_mainMenu, "Weapons");

        // Create Max Ammo item
        UIMenuItem maxAmmoItem = new UIMenuItem("Give Max Ammo", "Give the player max ammo for the current weapon.");
        _weaponsMenu.AddItem(maxAmmoItem);

        // Create Infinite Ammo Checkbox item
        UIMenuCheckboxItem infiniteAmmoItem = new UIMenuCheckboxItem("Infinite Ammo in Clip", false, "Toggle infinite ammo in the current weapon's clip.");
        _weaponsMenu.AddItem(infiniteAmmoItem);

        // Handle max ammo event
        maxAmmoItem.Activated += (sender, item) => GiveMaxAmmo();

        // Handle infinite ammo checkbox event
        infiniteAmmoItem.CheckboxEvent += (item, checkedState) => ToggleInfiniteAmmo(checkedState);
    }

    private void GiveMaxAmmo()
    {
        // Get the player's current weapon
        Player player = Game.Player;
        Weapon currentWeapon = player.Character.Weapons.Current;

        if (currentWeapon != null)
        {
            // Fills the held weapon's reserve up to that weapon's own maximum.
            currentWeapon.Ammo = currentWeapon.MaxAmmo;
            Screen.ShowSubtitle($"Max ammo given for {currentWeapon.LocalizedName}", 2500);
        }
        else
        {
            Screen.ShowSubtitle("No weapon selected.", 2500);
        }



    }

    private bool _neverWantedEnabled = false;

    private void ToggleNeverWanted()
    {
        // Each activation flips the state. Both directions clear the current wanted level first.
        _neverWantedEnabled = !_neverWantedEnabled;
        Game.Player.WantedLevel = 0;
        // Clears the current level, then caps the maximum at 0 so no new level can be gained.
        // Turning it off restores the game's maximum of 5.
        Function.Call(Hash.SET_MAX_WANTED_LEVEL, _neverWantedEnabled ? 0 : 5);
        Screen.ShowSubtitle(_neverWantedEnabled ? "You are now never wanted!" : "You can be wanted again!", 2500);
    }

    private void RemoveWantedLevel()
    {
        Game.Player.WantedLevel = 0; // Remove the wanted level
        Screen.ShowSubtitle("Wanted level removed!", 2500);
    }

    private void CreateVehicleSpawnerMenu()
    {
        _vehicleSpawnerMenu = _menuPool.AddSubMenu(_mainMenu, "Vehicle Spawner");

        // Create submenus for each vehicle class
        foreach (VehicleClass vehicleClass in Enum.GetValues(typeof(VehicleClass)))
        {
            UIMenu classMenu = _menuPool.AddSubMenu(_vehicleSpawnerMenu, vehicleClass.ToString());

            // Each vehicle class gets its own submenu. A class with no matching models still gets
            // a submenu, just an empty one.
            foreach (VehicleHash vehicleHash in GetVehicleModelsInClass(vehicleClass))
            {
                UIMenuItem vehicleItem = new UIMenuItem(vehicleHash.ToString(), $"Spawn a {vehicleHash}");
                classMenu.AddItem(vehicleItem);
                // vehicleHash is a VehicleHash, so this call picks the VehicleHash overload of
                // SpawnVehicle rather than the string one.
                vehicleItem.Activated += (sender, item) => SpawnVehicle(vehicleHash);
            }
        }
    }

    /// <summary>
    /// Asks the game for the class of every VehicleHash member and keeps the matches, so building
    /// the spawner makes one native call per model for every class.
    /// </summary>
    private IEnumerable<VehicleHash> GetVehicleModelsInClass(VehicleClass vehicleClass)
    {
        var models = new List<VehicleHash>();
        foreach (VehicleHash vehicleHash in Enum.GetValues(typeof(VehicleHash)))
        {
            if (Function.Call<int>(Hash.GET_VEHICLE_CLASS_FROM_NAME, vehicleHash) == (int)vehicleClass)
            {
                models.Add(vehicleHash);
            }
        }
        return models;
    }

    private void SpawnVehicle(VehicleHash vehicleHash)
    {
        // Request waits up to 500 ms; if the model is still not loaded, nothing is spawned and the
        // subtitle names the model.
        Model vehicleModel = new Model(vehicleHash);
        vehicleModel.Request(500); // Timeout in milliseconds, wait up to 500ms for the model to load
        if (!vehicleModel.IsLoaded)
        {
            Screen.ShowSubtitle($"Could not load {vehicleModel}", 2500);
            return;
        }
        // Spawns at the player's own position, with no offset or heading.
        World.CreateVehicle(vehicleModel, Game.Player.Character.Position);
        Screen.ShowSubtitle($"Spawned {vehicleModel}", 2500);
    }

    private void onKeyDown(object sender, KeyEventArgs e)
    {
        // F5 toggles only the main menu; all submenus are reached through it.
        if (e.KeyCode == Keys.F5)
        {
            ToggleMenu();
        }
    }

    private void CreateTeleportOptionsMenu()
    {
        // Create sub-menu
        _teleportMenu = _menuPool.AddSubMenu(_mainMenu, "Teleport Options");

        // Add a teleport forward option
        UIMenuItem teleportForwardItem = new UIMenuItem("Teleport Forward", "Teleport forward a certain distance.");
        _teleportMenu.AddItem(teleportForwardItem);
        teleportForwardItem.Activated += (sender, item) => TeleportForward(5.0f);
    }

    /// <summary>
    /// Moves the player along their facing direction. For example, with distance 5, facing along +Y
    /// and standing at (100, 200, 30), ForwardVector * 5 is (0, 5, 0) and the new position is (100,
    /// 205, 30).
    /// </summary>
    private void TeleportForward(float distance)
    {

        Ped player = Game.Player.Character;
        Vector3 forwardVector = player.ForwardVector * distance;
        Vector3 newPosition = player.Position + forwardVector;
        player.Position = newPosition;
        Screen.ShowSubtitle($"Teleported forward {distance} units.", 2500);
    }



    private void SetWantedLevel(int wantedLevel)
    {
        Game.Player.WantedLevel = wantedLevel;
        Screen.ShowSubtitle($"Wanted Level set to {wantedLevel}", 2500);
    }

    private void ToggleMenu()
    {
        _mainMenu.Visible = !_mainMenu.Visible;
    }

    private void onTick(object sender, EventArgs e)
    {
        // The pool has to be processed every tick for the menus to be drawn and to react to input.
        _menuPool.ProcessMenus();
        // Runs before the godmode checks below so that they act on the vehicle the player is in on
        // this tick.
        UpdatePlayerVehicle();

        // Update vehicle godmode based on the checkbox item
        if (_vehicleGodmodeItem.Checked != vehicleGodmodeEnabled)
        {
            vehicleGodmodeEnabled = _vehicleGodmodeItem.Checked;
            ToggleVehicleGodmode(vehicleGodmodeEnabled);
        }

        // Continuously repair the player's vehicle if godmode is enabled
        if (vehicleGodmodeEnabled && _playerVehicle != null && _playerVehicle.Exists())
        {
            // Repaired every tick while the setting is on, which undoes any damage within one
            // frame.
            _playerVehicle.Repair();
        }
    }

    private void AddMoney(int amount)
    {
        Game.Player.Money += amount;
        Screen.ShowSubtitle($"Added ${amount} to your money.", 2500);
    }


    private void SpawnVehicle(string modelName)
    {
        Model vehicleModel = new Model(modelName);
        if (vehicleModel.IsInCdImage && vehicleModel.IsValid)
        {
            // Create the vehicle near the player
            World.CreateVehicle(vehicleModel, Game.Player.Character.Position + Game.Player.Character.ForwardVector * 5.0f, Game.Player.Character.Heading);
            Screen.ShowSubtitle($"Spawned a {modelName.ToUpper()}.", 2500);

        }
        else
        {
            Screen.ShowSubtitle($"Invalid vehicle model: {modelName.ToUpper()}", 2500);
        }
    }

    private void GiveAllWeapons()
    {
        // List all weapons in the game and give them to the player
        foreach (WeaponHash weaponHash in Enum.GetValues(typeof(WeaponHash)))
        {
            // Gives 9999 rounds of every WeaponHash member in turn, passing true for both flags
            // each time.
            Game.Player.Character.Weapons.Give(weaponHash, 9999, true, true);
        }

        Screen.ShowSubtitle("You now have all weapons!", 2500);
    }

    private void UpdatePlayerVehicle()
    {
        _playerVehicle = Game.Player.Character.CurrentVehicle;
    }

    private void RepairVehicle()
    {
        if (_playerVehicle != null && _playerVehicle.Exists())
        {
            _playerVehicle.Repair();
            Screen.ShowSubtitle("Vehicle repaired!", 2500);
        }
        else
        {
            Screen.ShowSubtitle("You are not in a vehicle.", 2500);
        }
    }

    private void UpgradeVehiclePerformance()
    {
        if (_playerVehicle != null && _playerVehicle.Exists())
        {
            // The mod kit is set on the vehicle before the modification call that follows it.
            Function.Call(Hash.SET_VEHICLE_MOD_KIT, _playerVehicle.Handle, 0);
            Function.Call(Hash.SET_VEHICLE_MOD, _playerVehicle.Handle, 16, 4, false);
            Screen.ShowSubtitle("Vehicle performance upgraded!", 2500);
        }
        else
        {
            Screen.ShowSubtitle("You are not in a vehicle.", 2500);
        }
    }
}
