// Stand-in for the game with its .NET script hook (namespaces GTA, GTA.Math, GTA.Native, GTA.UI):
// only the members that src/YourMenu.cs calls, acting on one small world held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public event KeyEventHandler KeyDown;
        public event EventHandler Tick;

        internal void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));
        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
    }

    public static class Game
    {
        /// <summary>The key that the script hook feeds in this tick.</summary>
        internal static Keys PressedKey;

        public static Player Player { get; internal set; }

        /// <summary>
        /// True only for the single key fed this tick. ScriptHookVDotNet reports whether the key is
        /// held down right now.
        /// </summary>
        public static bool IsKeyPressed(Keys key) => PressedKey == key;
    }

    public static class World
    {
        /// <summary>The player's ped and every vehicle.</summary>
        public static readonly List<Entity> Entities = new List<Entity>();
        /// <summary>The game's weather names, in the order of the Weather enum.</summary>
        private static readonly string[] WeatherNames = { "EXTRASUNNY", "CLEAR", "CLOUDS", "SMOG", "FOGGY", "OVERCAST", "RAIN", "THUNDER", "CLEARING", "NEUTRAL", "SNOW", "BLIZZARD", "SNOWLIGHT", "XMAS", "HALLOWEEN" };
        public static int MaxWantedLevel;
        /// <summary>The game's name of the weather now.</summary>
        public static string WeatherName;

        public static Weather Weather
        {
            set => WeatherName = WeatherNames[(int)value];
        }

        public static IEnumerable<Vehicle> Vehicles => Entities.OfType<Vehicle>();

        /// <summary>
        /// Creates a vehicle for any model, even one that cannot load. ScriptHookVDotNet's
        /// CreateVehicle returns null when the model cannot be loaded.
        /// </summary>
        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading = 0f)
        {
            var vehicle = new Vehicle(model) { Position = position, Heading = heading };
            Entities.Add(vehicle);
            return vehicle;
        }
    }

    public class Player
    {
        private int _wantedLevel;

        public Ped Character { get; internal set; }
        public int Money { get; set; }
        internal float RunSprintMultiplier { get; set; }
        public int WantedLevel
        {
            get => _wantedLevel;
            set => _wantedLevel = System.Math.Min(value, World.MaxWantedLevel);
        }
    }

    public abstract class Entity
    {
        private static int _lastHandle;

        public int Handle { get; } = ++_lastHandle;
        public Vector3 Position { get; set; }
        /// <summary>Degrees; 0 faces +Y and it turns counter-clockwise.</summary>
        public float Heading { get; set; }
        public Vector3 ForwardVector => new Vector3(-(float)System.Math.Sin(Heading * System.Math.PI / 180), (float)System.Math.Cos(Heading * System.Math.PI / 180), 0);

        public bool Exists() => World.Entities.Contains(this);
    }

    public class Ped : Entity
    {
        public bool IsInvincible { get; set; }
        public WeaponCollection Weapons { get; } = new WeaponCollection();
        public Vehicle CurrentVehicle { get; internal set; }
    }

    public class Vehicle : Entity
    {
        public const int FullHealth = 1000;

        public Vehicle(Model model)
        {
            Model = model;
        }

        public Model Model { get; }
        public int Health { get; set; } = FullHealth;
        public bool CanBeVisiblyDamaged { get; set; } = true;
        public bool CanTiresBurst { get; set; } = true;
        /// <summary>-1 until a mod kit is set.</summary>
        public int ModKit { get; internal set; } = -1;
        /// <summary>Mod index by mod type.</summary>
        public SortedDictionary<int, int> Mods { get; } = new SortedDictionary<int, int>();

        /// <summary>
        /// Only Health is reset here. The game's repair also fixes the vehicle's body and parts.
        /// </summary>
        public void Repair() => Health = FullHealth;
    }

    public class WeaponCollection
    {
        public Dictionary<WeaponHash, Weapon> Held { get; } = new Dictionary<WeaponHash, Weapon>();

        public Weapon Current { get; private set; }

        public Weapon Give(WeaponHash hash, int ammo, bool equipNow, bool isAmmoLoaded)
        {
            if (!Held.TryGetValue(hash, out Weapon weapon))
            {
                Held[hash] = weapon = new Weapon(hash);
            }
            weapon.Ammo += ammo;
            if (equipNow)
            {
                Current = weapon;
            }
            return weapon;
        }
    }

    public class Weapon
    {
        private static readonly Dictionary<WeaponHash, int> MaxAmmos = new Dictionary<WeaponHash, int>
        {
            [WeaponHash.Pistol] = 250, [WeaponHash.SMG] = 500,
            [WeaponHash.CarbineRifle] = 750, [WeaponHash.PumpShotgun] = 120, [WeaponHash.SniperRifle] = 100,
            [WeaponHash.RPG] = 20,
        };
        private int _ammo;

        internal Weapon(WeaponHash hash)
        {
            Hash = hash;
        }

        public WeaponHash Hash { get; }
        public int Ammo
        {
            get => _ammo;
            set => _ammo = System.Math.Min(value, MaxAmmo);
        }
        public int MaxAmmo => MaxAmmos[Hash];
        public bool InfiniteAmmoClip { get; set; }
        public string LocalizedName => Hash.ToString();
    }

    public class Model
    {
        private readonly string _name;

        public Model(VehicleHash hash) : this(hash.ToString())
        {
        }

        public Model(string name)
        {
            _name = name;
        }

        /// <summary>Every VehicleHash model but Deluxo, which this game version's files lack.</summary>
        public bool IsInCdImage => Enum.TryParse(_name, true, out VehicleHash hash) && hash != VehicleHash.Deluxo;
        public bool IsValid => IsInCdImage;
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// The timeout is ignored and the result is known at once. ScriptHookVDotNet waits up to
        /// that many milliseconds for the model to load.
        /// </summary>
        public bool Request(int timeout) => IsLoaded = IsInCdImage;

        public override string ToString() => _name;
    }

    public enum Weather
    {
        ExtraSunny, Clear, Clouds, Smog, Foggy, Overcast, Raining, ThunderStorm, Clearing, Neutral,
        Snowing, Blizzard, Snowlight, Christmas, Halloween,
    }

    /// <summary>The game's class ids, as GET_VEHICLE_CLASS_FROM_NAME returns them.</summary>
    public enum VehicleClass
    {
        Compacts, Sedans, SUVs, Coupes, Muscle, SportsClassics, Sports, Super, Motorcycles, OffRoad,
        Industrial, Utility, Vans, Cycles, Boats, Helicopters, Planes, Service, Emergency, Military,
        Commercial, Trains, OpenWheel,
    }

    public enum VehicleHash
    {
        Blista, Panto, Adder, Zentorno, Elegy, Bati, Police, Buzzard, Deluxo,
    }

    public enum WeaponHash
    {
        Pistol, SMG, CarbineRifle, PumpShotgun, SniperRifle, RPG,
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator *(Vector3 v, float scale) => new Vector3(v.X * scale, v.Y * scale, v.Z * scale);

        public override string ToString() => $"({X:0.##}, {Y:0.##}, {Z:0.##})";
    }
}

namespace GTA.Native
{
    public enum Hash
    {
        SET_MAX_WANTED_LEVEL, GET_VEHICLE_CLASS_FROM_NAME, SET_VEHICLE_MOD_KIT, SET_VEHICLE_MOD,
        SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER,
    }

    public static class Function
    {
        private static readonly Dictionary<VehicleHash, VehicleClass> Classes = new Dictionary<VehicleHash, VehicleClass>
        {
            [VehicleHash.Blista] = VehicleClass.Compacts, [VehicleHash.Panto] = VehicleClass.Compacts,
            [VehicleHash.Adder] = VehicleClass.Super, [VehicleHash.Zentorno] = VehicleClass.Super,
            [VehicleHash.Elegy] = VehicleClass.Sports, [VehicleHash.Bati] = VehicleClass.Motorcycles,
            [VehicleHash.Police] = VehicleClass.Emergency, [VehicleHash.Buzzard] = VehicleClass.Helicopters,
            [VehicleHash.Deluxo] = VehicleClass.SportsClassics,
        };

        public static void Call(Hash hash, params object[] arguments) => Call<object>(hash, arguments);

        /// <summary>
        /// Only these five natives have an effect; any other hash does nothing and returns
        /// default(T). The game runs whatever native is named.
        /// </summary>
        public static T Call<T>(Hash hash, params object[] arguments)
        {
            switch (hash)
            {
                case Hash.SET_MAX_WANTED_LEVEL:
                    World.MaxWantedLevel = (int)arguments[0];
                    break;
                case Hash.GET_VEHICLE_CLASS_FROM_NAME:
                    return (T)(object)(int)Classes[(VehicleHash)arguments[0]];
                case Hash.SET_VEHICLE_MOD_KIT:
                    VehicleOf(arguments[0]).ModKit = (int)arguments[1];
                    break;
                case Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER:
                    ((Player)arguments[0]).RunSprintMultiplier = (float)arguments[1];
                    break;
                case Hash.SET_VEHICLE_MOD:
                    Vehicle vehicle = VehicleOf(arguments[0]);
                    if (vehicle.ModKit >= 0)
                    {
                        vehicle.Mods[(int)arguments[1]] = (int)arguments[2];
                    }
                    break;
            }
            return default(T);
        }

        private static Vehicle VehicleOf(object handle) => World.Vehicles.First(v => v.Handle == (int)handle);
    }
}

namespace GTA.UI
{
    public static class Screen
    {
        /// <summary>
        /// The duration is ignored and the text goes to the console. The game shows the subtitle on
        /// screen for that many milliseconds.
        /// </summary>
        public static void ShowSubtitle(string message, int duration) => Console.WriteLine("Subtitle: " + message);
    }
}
