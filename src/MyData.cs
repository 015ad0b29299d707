/*
 * Holds all persistent game state as one serializable singleton, with the two heroes stored inside
 * it as JSON strings. Load creates and writes a default save on first run and then overwrites this
 * instance from the save; Save serializes the heroes and then the whole instance. The static
 * loaded flag reflects the last load or save and gates GameManager. The Add methods cap food,
 * wood, gold, population and trees at land, and food, wood and gold overflow into the pike, archer
 * and cavalry training bars.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MyData : Singleton<MyData>
{
    /// <summary>
    /// New games start with 100 land, which is also the starting cap on every resource.
    /// </summary>
    public int land = 100;
    public int second;
    public int exploreCount;
    public int exploreNextSecond;
    public int chip;
    public int assemble;
    public int energy;
    public int food;
    public int pop;
    public int wood;
    public int tree;
    public int gold;
    public int relic;
    public int pike;
    public int pikeBar;
    public int archer;
    public int archerBar;
    public int cavalry;
    public int cavalryBar;
    public int farmLand;
    public int popBureau;
    public int sawmill;
    public int treeBureau;
    public int market;
    public int relicBureau;
    public string heroS;
    public string heroA;
    public static bool loaded;

    /// <summary>
    /// Any exception, including a malformed save, is logged and leaves loaded false; it is not
    /// rethrown.
    /// </summary>
    public static void Load()
    {
        try
        {
            if (!MySave.HasGameSaveData())
            {
                Instance.InitIfNecessary();
                var myHeroS = MyHero.NewHeroS();
                var myHeroA = MyHero.NewHeroA();
                Save(myHeroS, myHeroA);
            }
            // Runs on every path, so a fresh game is read back from the save it just wrote.
            JsonUtility.FromJsonOverwrite(MySave.Load(), Instance);
            Instance.InitIfNecessary();
            loaded = true;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            loaded = false;
        }
    }

    /// <summary>
    /// A null hero keeps its previously stored JSON.
    /// </summary>
    public static void Save(MyHero myHeroS, MyHero myHeroA)
    {
        try
        {
            if (myHeroS != null)
            {
                Instance.heroS = JsonUtility.ToJson(myHeroS);
            }
            if (myHeroA != null)
            {
                Instance.heroA = JsonUtility.ToJson(myHeroA);
            }
            MySave.Save(JsonUtility.ToJson(Instance));
            loaded = true;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            loaded = false;
        }
    }

    /// <summary>
    /// Normalizes state after a load or before the first save. It clamps energy, fills energy in
    /// test mode, and starts the clock and the first explore timer if they are unset.
    /// </summary>
    private void InitIfNecessary()
    {
        if (energy > MyUtils.ENERGY_MAX)
        {
            energy = MyUtils.ENERGY_MAX;
        }
        if (MyUtils.IsTest() && energy < MyUtils.WU_WAN)
        {
            energy = MyUtils.WU_WAN;
        }
        if (second <= 0)
        {
            var curSecond = MyUtils.GetSecond(DateTime.Now);
            second = curSecond;
        }
        // The first explore charge arrives 60 seconds after the clock starts.
        if (exploreNextSecond <= 0)
        {
            exploreNextSecond = second + 60;
        }
    }

    public void AddLand(int b)
    {
        land = MyUtils.CalculatePlus(land, b);
    }

    public void AddPop(int b)
    {
        var newPop = MyUtils.CalculatePlus(pop, b);
        pop = Math.Min(land, newPop);
    }

    /// <summary>
    /// A non-positive amount adds its negation and returns 0. Otherwise it removes up to b trees
    /// and returns the amount removed: 3 trees and b = 5 leave 0 trees and return 3.
    /// </summary>
    public int MinusTree(int b)
    {
        if (b <= 0)
        {
            AddTree(-b);
            return 0;
        }
        var rtn = tree;
        if (tree <= b)
        {

            tree = 0;
            return rtn;
        }
        tree -= b;
        return b;
    }

    public void AddTree(int b)
    {
        var newTree = MyUtils.CalculatePlus(tree, b);
        tree = Math.Min(land, newTree);
    }

    /// <summary>
    /// A non-1 interval multiplies b through CalculateMulti and recurses once. The return value is
    /// the full amount requested, including any part that overflowed.
    /// </summary>
    public int AddFood(int b, int interval = 1)
    {
        if (interval != 1)
        {
            var sum = MyUtils.CalculateMulti(b, interval);
            return AddFood(sum);
        }
        var room = land - food;
        if (b <= room)
        {
            food += b;
            return b;
        }
        // Land 100, food 90 and b = 25 fill food to 100 and add the other 15 to pikeBar. AddWood
        // and AddGold do the same with archerBar and cavalryBar.
        var overflow = b - room;
        food += room;
        AddPikeBar(overflow);
        return b;
    }

    public int AddWood(int b, int interval = 1)
    {
        if (interval != 1)
        {
            var sum = MyUtils.CalculateMulti(b, interval);
            return AddWood(sum);
        }
        var room = land - wood;
        if (b <= room)
        {
            wood += b;
            return b;
        }
        var overflow = b - room;
        wood += room;
        AddArcherBar(overflow);
        return b;
    }

    public int AddGold(int b, int interval = 1)
    {
        if (interval != 1)
        {
            var sum = MyUtils.CalculateMulti(b, interval);
            return AddGold(sum);
        }
        var room = land - gold;
        if (b <= room)
        {
            gold += b;
            return b;
        }
        var overflow = b - room;
        gold += room;
        AddCavalryBar(overflow);
        return b;
    }


    public void AddPikeBar(int b)
    {
        pikeBar = MyUtils.CalculatePlus(pikeBar, b);
    }

    public void AddArcherBar(int b)
    {
        archerBar = MyUtils.CalculatePlus(archerBar, b);
    }

    public void AddCavalryBar(int b)
    {
        cavalryBar = MyUtils.CalculatePlus(cavalryBar, b);
    }

    /// <summary>
    /// Each new unit costs at least 1000 bar points, and once a kind holds more than 1000 units the
    /// cost equals its current count.
    /// </summary>
    public static int CalculateMilitaryPlan(int count)
    {
        return Math.Max(1000, count);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
