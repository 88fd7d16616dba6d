// Stand-in for the script hook's loader: makes the starting world, creates the scripts found in the
// assemblies named on the command line, then feeds them one key and one tick for each line of input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using GTA.Math;

[assembly: InternalsVisibleTo("YourMenu.Tests")]

namespace GTA
{
    public static class Program
    {
        private static readonly List<Script> _scripts = new List<Script>();

        /// <summary>
        /// Key names come from standard input, one tick per line. ScriptHookVDotNet instead loads
        /// scripts from the game's scripts folder and ticks them every frame.
        /// </summary>
        public static void Main(string[] args)
        {
            NewWorld();
            foreach (string path in args)
            {
                Load(path);
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Press(line.Trim());
            }
        }

        /// <summary>Drops the scripts and makes the starting world.</summary>
        public static void NewWorld()
        {
            _scripts.Clear();
            World.Entities.Clear();
            World.MaxWantedLevel = 5;
            World.Weather = Weather.Clear;
            var ped = new Ped();
            World.Entities.Add(ped);
            ped.Weapons.Give(WeaponHash.Pistol, 12, true, true);
            Game.Player = new Player { Character = ped, WantedLevel = 2, RunSprintMultiplier = 1 };
            World.CreateVehicle(new Model(VehicleHash.Blista), new Vector3(0, 4, 0)).Health = 300;
        }

        /// <summary>Creates every Script subclass in the assembly at path.</summary>
        public static void Load(string path)
        {
            foreach (Type type in Assembly.LoadFrom(path).GetTypes().Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
            {
                _scripts.Add((Script)Activator.CreateInstance(type));
            }
        }

        /// <summary>One tick with the named key pressed, then the status of the world.</summary>
        public static void Press(string keyName)
        {
            if (!Enum.TryParse(keyName, true, out Keys key))
            {
                Console.WriteLine($"Unknown key: {keyName}");
                return;
            }
            Game.PressedKey = key;
            if (key == Keys.F)
            {
                // F seats the ped in the nearest vehicle at once, or takes it out, before any
                // script sees the key. In the game, F makes the ped walk to a vehicle and enter
                // it.
                EnterOrLeaveVehicle(Game.Player.Character);
            }
            _scripts.ForEach(script => script.RaiseKeyDown(key));
            _scripts.ForEach(script => script.RaiseTick());
            Game.PressedKey = Keys.None;
            PrintStatus();
        }

        private static void EnterOrLeaveVehicle(Ped ped)
        {
            if (ped.CurrentVehicle != null)
            {
                ped.CurrentVehicle = null;
                return;
            }
            Vector3 at = ped.Position;
            ped.CurrentVehicle = World.Vehicles.OrderBy(v => System.Math.Pow(v.Position.X - at.X, 2) + System.Math.Pow(v.Position.Y - at.Y, 2) + System.Math.Pow(v.Position.Z - at.Z, 2)).FirstOrDefault();
            if (ped.CurrentVehicle != null)
            {
                ped.Position = ped.CurrentVehicle.Position;
            }
        }

        private static void PrintStatus()
        {
            Player player = Game.Player;
            Ped ped = player.Character;
            Weapon weapon = ped.Weapons.Current;
            Vehicle vehicle = ped.CurrentVehicle;
            Console.WriteLine($"Player at {ped.Position} heading {ped.Heading}, money ${player.Money}, wanted {player.WantedLevel} of max {World.MaxWantedLevel}, invincible {ped.IsInvincible}, run and sprint x{player.RunSprintMultiplier}");
            Console.WriteLine(weapon == null ? "Unarmed" : $"Weapon {weapon.LocalizedName} {weapon.Ammo}/{weapon.MaxAmmo}, infinite clip {weapon.InfiniteAmmoClip}; held: {string.Join(", ", ped.Weapons.Held.Keys)}");
            Console.WriteLine(vehicle == null ? "On foot" : $"In {Describe(vehicle)}, can be visibly damaged {vehicle.CanBeVisiblyDamaged}, tires can burst {vehicle.CanTiresBurst}, mod kit {vehicle.ModKit}, mods [{string.Join(", ", vehicle.Mods.Select(m => $"{m.Key}: {m.Value}"))}]");
            Console.WriteLine($"Vehicles: {string.Join("; ", World.Vehicles.Select(Describe))}");
            Console.WriteLine($"Weather {World.WeatherName}");
        }

        private static string Describe(Vehicle vehicle) => $"{vehicle.Model} #{vehicle.Handle} at {vehicle.Position} health {vehicle.Health}";
    }
}
