using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GTA;
using Xunit;

/// <summary>
/// Drives YourMenu as the script hook stand-in loads it: a new world, then keys, one tick each.
/// Main menu: Vehicle Options, Weapons, Player Options, Teleport Options, Vehicle Spawner, Weather.
/// </summary>
public class YourMenuTests
{
    /// <summary>
    /// Read through Game.Player on each use, so it follows a ped swapped in by a test.
    /// </summary>
    private static Ped Player => Game.Player.Character;

    /// <summary>Loads YourMenu into a new world and presses the keys.</summary>
    private static string Run(string keys)
    {
        Program.NewWorld();
        Program.Load(typeof(YourMenu).Assembly.Location);
        return Press(keys);
    }

    /// <summary>Presses the space-separated keys and returns what was printed.</summary>
    private static string Press(string keys)
    {
        var output = new StringWriter();
        // Console output stays redirected after this call, and each call replaces the writer, so
        // the returned text holds only this call's keys.
        Console.SetOut(output);
        foreach (string key in keys.Split(' '))
        {
            Program.Press(key);
        }
        return output.ToString();
    }

    [Fact]
    public void F5TogglesTheMainMenuAndEnterOpensASubMenuThatBackLeaves()
    {
        // The main menu opens with its cursor on the first item, shown by the "> " marker.
        Assert.Contains("> Vehicle Options", Run("F5"));
        Assert.DoesNotContain("==", Press("F5"));
        // Down moves to Weapons, and Enter opens its child. AddSubMenu gives the child the
        // parent's title and the item's text as its subtitle.
        Assert.Contains("== Fire Menu | Weapons ==", Press("F5 Down Enter"));
        Assert.Contains("== Fire Menu | Made by Velvirix ==", Press("Back"));
        // The main menu has no Parent, so Back only hides it and nothing is drawn.
        Assert.DoesNotContain("==", Press("Back"));
    }

    [Fact]
    public void GodmodeFollowsItsCheckbox()
    {
        Run("F5 Down Down Enter Enter");
        Assert.True(Player.IsInvincible);
        Press("Enter");
        Assert.False(Player.IsInvincible);
    }

    [Fact]
    public void AddMoneyAddsOneHundredThousandEachTime()
    {
        // Player Options' second item is activated twice, and each press adds 100000.
        Run("F5 Down Down Enter Down Enter Enter");
        Assert.Equal(200000, Game.Player.Money);
    }

    [Fact]
    public void FasterSpeedFollowsItsCheckbox()
    {
        Run("F5 Down Down Enter Down Down Enter");
        // The checked value is passed through SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, which the stub
        // stores on the player.
        Assert.Equal(1.49f, Game.Player.RunSprintMultiplier);
        Press("Enter");
        Assert.Equal(1f, Game.Player.RunSprintMultiplier);
    }

    [Fact]
    public void NeverWantedClearsTheLevelAndItsMax()
    {
        Run("F5 Down Down Enter Down Down Down Enter");
        Assert.Equal((0, 0), (Game.Player.WantedLevel, World.MaxWantedLevel));
    }

    [Fact]
    public void RemoveWantedLevelKeepsTheMax()
    {
        // From index 0, Up wraps to the last item. It clears the level from 2 and leaves the
        // world's maximum of 5.
        Run("F5 Down Down Enter Up Enter");
        Assert.Equal((0, 5), (Game.Player.WantedLevel, World.MaxWantedLevel));
    }

    [Fact]
    public void GiveMaxAmmoFillsTheCurrentWeapon()
    {
        Run("F5 Down Enter Enter");
        // The stub caps ammo at the pistol's table value of 250, so filling it should reach
        // exactly MaxAmmo.
        Assert.Equal(Player.Weapons.Current.MaxAmmo, Player.Weapons.Current.Ammo);
    }

    [Fact]
    public void InfiniteAmmoInClipFollowsItsCheckbox()
    {
        Run("F5 Down Enter Down Enter");
        Assert.True(Player.Weapons.Current.InfiniteAmmoClip);
        Press("Enter");
        Assert.False(Player.Weapons.Current.InfiniteAmmoClip);
    }

    [Fact]
    public void GiveAllWeaponsGivesEveryWeapon()
    {
        Run("F5 Down Enter Up Enter");
        Assert.Equal(Enum.GetValues(typeof(WeaponHash)).Length, Player.Weapons.Held.Count);
    }

    [Fact]
    public void RepairVehicleRestoresFullHealth()
    {
        // F is handled by the loader before the scripts see it. It seats the player in the nearest
        // vehicle, the Blista set to health 300, so Repair has something to raise.
        Run("F F5 Enter Enter");
        Assert.Equal(1000, Player.CurrentVehicle.Health);
    }

    [Fact]
    public void UpgradePerformanceSetsModKitAndMod()
    {
        Run("F F5 Enter Down Enter");
        Assert.Equal(0, Player.CurrentVehicle.ModKit);
        // The stub stores a mod only once a kit is set, so this also shows the kit was set before
        // mod type 16.
        Assert.Equal(4, Player.CurrentVehicle.Mods[16]);
    }

    [Fact]
    public void VehicleGodmodeRepairsEveryTickUntilUnchecked()
    {
        Run("F F5 Enter Up Enter");
        Vehicle vehicle = Player.CurrentVehicle;
        Assert.False(vehicle.CanBeVisiblyDamaged || vehicle.CanTiresBurst);
        vehicle.Health = 100;
        // Any key runs a tick. Back closes Vehicle Options, but the tick still repairs the car
        // while its checkbox is checked.
        Press("Back");
        Assert.Equal(1000, vehicle.Health);
        // The first Enter reopens Vehicle Options from the main menu's first item. Its cursor is
        // still on the last item that Up chose, so the second Enter unchecks it.
        Press("Enter Enter");
        Assert.True(vehicle.CanBeVisiblyDamaged && vehicle.CanTiresBurst);
        vehicle.Health = 100;
        Press("Back");
        Assert.Equal(100, vehicle.Health);
    }

    [Fact]
    public void TeleportForwardMovesFiveUnitsAlongTheHeading()
    {
        Run("F5 Down Down Down Enter");
        Player.Heading = 90;
        Press("Enter");
        // At heading 90, ForwardVector is (-sin 90°, cos 90°, 0) = (-1, 0, 0). Five units from the
        // origin gives (-5, 0). Three decimal places absorb the float error in cos 90°.
        Assert.Equal(-5, Player.Position.X, 3);
        Assert.Equal(0, Player.Position.Y, 3);
    }

    [Fact]
    public void SpawnerListsAClassModelsAndSpawnsOneAtThePlayer()
    {
        // Four Downs reach Vehicle Spawner. Seven more put the cursor on index 7, which the
        // assertions expect to be Super, the eighth VehicleClass, holding Adder and Zentorno.
        string superMenu = Run("F5 Down Down Down Down Enter Down Down Down Down Down Down Down Enter");
        Assert.Contains("> Adder", superMenu);
        Assert.Contains("  Zentorno", superMenu);
        Assert.DoesNotContain("Blista\n", superMenu);
        Player.Position = new GTA.Math.Vector3(1, 2, 3);
        Press("Down Enter");
        // CreateVehicle appends to Entities, so the newest vehicle is last.
        Vehicle spawned = World.Vehicles.Last();
        Assert.Equal("Zentorno", spawned.Model.ToString());
        Assert.Equal((1f, 2f, 3f), (spawned.Position.X, spawned.Position.Y, spawned.Position.Z));
        // Deluxo, in SportsClassics, is a model that this game version can't load.
        Task<string> missing = Task.Run(() => Press("Back Up Up Enter Enter"));
        Assert.True(missing.Wait(5000));
        Assert.Contains("Subtitle: Could not load Deluxo", missing.Result);
        // Only the parked Blista and the Zentorno exist, so the failed spawn added nothing.
        Assert.Equal(2, World.Vehicles.Count());
    }

    [Fact]
    public void WeatherItemSetsTheWeather()
    {
        // Up wraps to the last main item. Six Downs reach the seventh weather item, which the test
        // expects to set the name at index 6 of the stub's table.
        Run("F5 Up Enter Down Down Down Down Down Down Enter");
        Assert.Equal("RAIN", World.WeatherName);
    }

    [Fact]
    public void WeaponItemsChangeNothingWhileUnarmed()
    {
        Run("F5 Down Enter");
        // A new Ped has an empty weapon collection, so Current is null for both of the first two
        // Weapons items.
        Game.Player.Character = new Ped();
        string output = Press("Enter Down Enter");
        Assert.Null(Player.Weapons.Current);
        Assert.Equal(2, Regex.Matches(output, "Subtitle: No weapon selected").Count);
    }

    [Fact]
    public void VehicleItemsChangeNoVehicleOnFoot()
    {
        string output = Run("F5 Enter Enter Down Enter Down Enter Back");
        Vehicle parked = World.Vehicles.Single();
        // These are the Blista's values from NewWorld, unchanged by the three Vehicle Options
        // items pressed on foot.
        Assert.Equal((300, true, true, -1), (parked.Health, parked.CanBeVisiblyDamaged, parked.CanTiresBurst, parked.ModKit));
        Assert.Equal(3, Regex.Matches(output, "Subtitle: You are not in a vehicle").Count);
    }
}
