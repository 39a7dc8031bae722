/*
 * Checks the warship's hp split, weapon damage, sinking, teardown and data loading on the shared
 * scene, then runs the example program end to end. StartedShip steps one frame after building so
 * the ship's start-up has run before a test acts on it, and each scene test ends with
 * DestroyWarShip.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShipTests : SceneTest
{
    static WarShip StartedShip(int parts)
    {
        WarShip ship = Host.BuildShip(parts);
        Host.Run(Host.Frame);
        return ship;
    }

    [Fact]
    public void ShipSplitsTheSelectedShipsHpOverItsPartsAndSways()
    {
        WarShip ship = StartedShip(3);
        Host.Run(1);
        // The ship's 100 hp splits as 33, 33, 34, and a full part shows _Damage 1.
        Assert.Equal(100, ship.maxHp);
        Assert.Equal(new[] { 33, 33, 34 }, ship.curPartHp);
        Assert.Equal(ship.curPartHp, ship.maxPartHp);
        Assert.All(ship.GetComponentsInChildren<MeshRenderer>(), part => Assert.Equal(1, Shader(part, "_Damage")));
        Transform root = ship.transform.Find("root");
        // After a second of sway the root sits slightly below rest and tilted just under 360
        // degrees about z.
        Assert.InRange(root.localPosition.y, -0.5f, -0.1f);
        Assert.InRange(root.localEulerAngles.z, 359, 359.99f);
        ship.DestroyWarShip();
    }

    [Fact]
    public void TakeDamageFollowsTheWeaponsAreaAndThePartsHp()
    {
        WarShip ship = StartedShip(5);
        MeshRenderer[] parts = ship.GetComponentsInChildren<MeshRenderer>();
        float hpBar = -1;
        Singleton<UINotify>.Get().AddListener(UIEvent.UpdateWarShipHp, ratio => hpBar = (float)ratio);

        ship.TakeDamage(3, 6, Vector3.zero);
        Host.Run(Host.Frame);
        // Five parts of 20 each; this hit takes 2 from part 3 only, so the bar reads 98/100.
        Assert.Equal(new[] { 20, 20, 20, 18, 20 }, ship.curPartHp);
        Assert.Equal(0.98f, hpBar);
        Assert.Equal(1, Shader(parts[3], "_Damage"));

        ship.TakeDamage(0, 2, Vector3.zero);
        // This weapon takes 5 from every part, and after a frame each _Damage reads 15/20 = 0.75.
        Assert.Equal(new[] { 15, 15, 15, 13, 15 }, ship.curPartHp);
        Host.Run(Host.Frame);
        Assert.All(parts, part => Assert.Equal(0.75f, Shader(part, "_Damage")));

        FxBase[] damageFx = ActiveFx("DamageFx");
        ship.TakeDamage(0, 1, Vector3.zero);
        // Part 0 drops from 15 to 0 and part 1 loses 7; exactly one new DamageFx appears, at the
        // destroyed part.
        Assert.Equal(new[] { 0, 8, 15, 13, 15 }, ship.curPartHp);
        Near(parts[0].transform.position, Assert.Single(ActiveFx("DamageFx").Except(damageFx)).transform.position);
        Host.Run(0.5f);
        Assert.InRange(Shader(parts[0], "_Damage"), 0.5f, 0.6f);

        ship.TakeDamage(2, 3, Vector3.zero);
        Assert.Equal(new[] { 0, 8, 0, 13, 0 }, ship.curPartHp);
        // Hitting a destroyed part changes nothing; 8 + 13 = 21 hp gives a bar of 0.21.
        ship.TakeDamage(0, 0, Vector3.zero);
        Assert.Equal(new[] { 0, 8, 0, 13, 0 }, ship.curPartHp);
        Assert.Equal(21, ship.curHp);
        Assert.Equal(0.21f, hpBar);
        ship.DestroyWarShip();
    }

    [Fact]
    public void ShipSinksOnTheExplosionAndVictoryOpensForEachSunkShip()
    {
        foreach (int round in new[] { 1, 2 })
        {
            WarShip ship = StartedShip(2);
            int notifications = 0;
            Singleton<UINotify>.Get().AddListener(UIEvent.UpdateWarShipHp, ratio => notifications++);
            ship.TakeDamage(0, 5, Vector3.zero);
            ship.TakeDamage(1, 5, Vector3.zero);
            Assert.Equal((0, 1), (ship.curHp, notifications));
            // The victory view opens between 2.9 and 3.1 s after the last part falls and the ship
            // settles at y -30; the second round repeats this for a new ship.
            Host.Run(2.9f);
            Assert.Null(GameObject.Find("E_Victory"));
            Host.Run(0.2f);
            GameObject victory = GameObject.Find("E_Victory");
            Assert.NotNull(victory);
            Host.Run(3.5f);
            Assert.Equal(-30, ship.transform.position.y, 3);
            UnityEngine.Object.Destroy(victory);
            ship.DestroyWarShip();
        }
    }

    [Fact]
    public void DestroyWarShipPoolsItsPartEffectsAndLeavesTheScene()
    {
        WarShip ship = StartedShip(4);
        FxBase[] damageFx = ActiveFx("DamageFx");
        ship.TakeDamage(1, 4, Vector3.zero);
        FxBase fx = Assert.Single(ActiveFx("DamageFx").Except(damageFx));
        ship.DestroyWarShip();
        // Unity's == reports the ship destroyed, while its damage effect survives inactive in the
        // pool and is returned by the next spawn of that prefab.
        Assert.True(ship == null);
        Assert.True(fx != null);
        Assert.False(fx.gameObject.activeSelf);
        Assert.Same(fx, Fx.SpawnFx(SingletonMonoBehaviour<GameManager>.Get().DamageFx, Fx.fxRoot));
    }

    [Fact]
    public void DataManagerServesShipsAndWeaponsFromTheDataFiles()
    {
        DataManager data = Singleton<DataManager>.Get();
        Assert.Equal("Destroyer", data.WarShipDatas[data.WarShip].Name);
        Assert.Equal(100, data.WarShipDatas[data.WarShip].Hp);
        Assert.Equal(Enumerable.Range(0, 7), data.DamageDatas.Select(weapon => weapon.Id));
        Assert.Equal(DamageArea.DamageArea_Area, data.DamageDatas[1].DamageArea);
        Assert.Equal(new[] { 0.5f }, data.DamageDatas[1].DamageAreaRatio);
        Assert.Equal(DamageMode.DamageMode_Translation, data.DamageDatas[1].DamageMode);
    }

    [Fact]
    public void ExamplePlaysABattleFromStandardInput()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using Process example = Process.Start(start);
        // Each line is one hit; the malformed line is reported as skipped. Four parts of 25 give
        // parts 15 25 25 25 and a bar of 0.90 after the first hit.
        example.StandardInput.Write("0 0\nnot a hit\n1 5\n");
        example.StandardInput.Close();
        // Output is read to the end before WaitForExit so the child cannot block on a full pipe.
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Assert.Contains("HP bar 0.90\nparts 15 25 25 25\n", output);
        Assert.Contains("skipped \"not a hit\"", output);
        Assert.Contains("HP bar 0.00\nparts 0 0 0 0\n", output);
        Assert.Contains("victory view E_Victory open", output);
    }
}
