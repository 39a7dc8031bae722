// The host's part, as Unity would play it: builds the scene that Unity would load, with blank
// placeholders for the prefabs and the ship, steps frames and hands the ship the hits typed on
// standard input, one a line: PART WEAPON.
using System;
using UnityEngine;

public static class Host
{
    public const float Frame = 1 / 60f;

    /// <summary>
    /// Main camera, FxRoot, the victory view and the GameManager with its effect prefabs, started.
    /// </summary>
    public static void BuildScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 10, -30);
        new GameObject("FxRoot");
        Prefab("UI/E_Victory");
        FxFollowBase damageFx = Prefab("Prefabs/DamageFx").AddComponent<FxFollowBase>();
        damageFx.lifeTime = 2;
        FxFollowBase explosionFx = Prefab("Prefabs/ExplosionFx").AddComponent<FxFollowBase>();
        explosionFx.lifeTime = 3;
        explosionFx.delayAction = true;
        explosionFx.delayActionTime = 1;
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.DamageFx = damageFx.gameObject;
        gameManager.ExplosionFx = explosionFx.gameObject;
        Engine.Step(Frame);
    }

    /// <summary>
    /// A blank prefab, added to Resources under path before anything is put on it.
    /// </summary>
    public static GameObject Prefab(string path)
    {
        GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Add(path, prefab);
        return prefab;
    }

    public static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// The selected ship as a placeholder: root/model with one MeshRenderer a part, then its WarShip.
    /// </summary>
    public static WarShip BuildShip(int parts)
    {
        GameObject ship = new GameObject(Singleton<DataManager>.Get().WarShipDatas[Singleton<DataManager>.Get().WarShip].Name);
        Transform model = Child("model", Child("root", ship.transform));
        for (int i = 0; i < parts; i++)
        {
            Child("part" + i, model).gameObject.AddComponent<MeshRenderer>().transform.localPosition = new Vector3(0, 0, 10 * i);
        }
        return ship.AddComponent<WarShip>();
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++)
        {
            Engine.Step(Frame);
        }
    }
}

public static class Program
{
    public static void Main()
    {
        Host.BuildScene();
        WarShip ship = Host.BuildShip(4);
        Host.Run(Host.Frame);
        Console.WriteLine($"{ship.name}: {ship.maxHp} HP, parts {string.Join(" ", ship.curPartHp)}");
        Singleton<UINotify>.Get().AddListener(UIEvent.UpdateWarShipHp, ratio => Console.WriteLine($"HP bar {ratio:0.00}"));
        int weapons = Singleton<DataManager>.Get().DamageDatas.Count;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] hit = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (hit.Length != 2 || !int.TryParse(hit[0], out int part) || !int.TryParse(hit[1], out int weapon)
                || part < 0 || part >= ship.curPartHp.Length || weapon < 0 || weapon >= weapons)
            {
                Console.WriteLine($"skipped \"{line}\": expected PART (0-{ship.curPartHp.Length - 1}) WEAPON (0-{weapons - 1})");
                continue;
            }
            ship.TakeDamage(part, weapon, ship.transform.position);
            Host.Run(1);
            Console.WriteLine($"parts {string.Join(" ", ship.curPartHp)}");
        }
        Host.Run(8);
        Console.WriteLine(GameObject.Find("E_Victory") ? $"victory view E_Victory open, ship sunk to y {ship.transform.position.y:0.0}" : "no victory: the ship is afloat");
    }
}
