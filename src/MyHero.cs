using System;

/// <summary>
/// A hero as MyData stores it through JsonUtility. rank tells hero S (传说) from hero A (神话).
/// level 0 means not owned yet; exp gathers all the same and turns into levels once owned.
/// </summary>
[Serializable]
public class MyHero
{
    public string rank;
    public int level;
    public int star;
    public int exp;
    public int spec1;

    public static MyHero NewHeroS()
    {
        return new MyHero { rank = "S" };
    }

    public static MyHero NewHeroA()
    {
        return new MyHero { rank = "A" };
    }

    public bool IsS()
    {
        return "S".Equals(rank);
    }

    public string FormatName()
    {
        return IsS() ? "亚瑟" : "贞德";
    }

    public string FormatStatusRich()
    {
        return string.Format("<color=#FFD700>{0}星</color> 经验{1}/{2}", star, MyUtils.Num(exp), MyUtils.Num(LevelExp()));
    }

    public string TipDesc()
    {
        var get = IsS() ? "合成约0.39%获得，600次保底" : "首次观看广告获得，或合成约1.17%获得，200次保底";
        var build = IsS() ? "全部六种建筑" : "农田、民居、伐木场、林场";
        return string.Format("{0}英雄{1}：{2}。\n每级、每星使{3}等级+1，重复获得转化为星力。\n消耗能量获得经验，离线生效。", IsS() ? "传说" : "神话", FormatName(), get, build);
    }

    /// <summary>
    /// Level n needs 100·n exp to reach level n + 1. Unowned heroes only gather exp.
    /// </summary>
    public void Action()
    {
        while (level > 0 && exp >= LevelExp())
        {
            exp -= LevelExp();
            level++;
        }
    }

    /// <summary>
    /// Each level and star adds one level: hero S to all six buildings, hero A to FarmLand,
    /// PopBureau, Sawmill and TreeBureau (kinds 0..3).
    /// </summary>
    public int GetExtBuildLevel(int buildKind)
    {
        if (level <= 0 || (!IsS() && buildKind > 3))
        {
            return 0;
        }
        return level + star;
    }

    private int LevelExp()
    {
        return MyUtils.CalculateMulti(100, level);
    }
}
