using System;
using System.Collections.Generic;
using UnityEngine;

public static class MyUtils
{
    public const int ENERGY_MAX = 100000;
    public const int WU_WAN = 50000;
    public const int AD_ENERGY = 3600;
    public const int OFFLINE_MAX = 86400;
    public const string heroSName = "HeroS";
    public const string heroAName = "HeroA";
    /// <summary>
    /// The 14 blueprints, rarest first: index 0 sells for the most.
    /// </summary>
    public static readonly string[] cadArr =
    {
        "金字塔", "巨像", "灯塔", "神庙", "城堡", "城墙", "箭塔",
        "投石机", "攻城锤", "战船", "马厩", "铁匠铺", "粮仓", "水车",
    };
    public static readonly Color normalColor = new Color(1F, 1F, 1F);
    public static readonly Color lackColor = new Color(0.6F, 0.6F, 0.6F);
    public static readonly Color fullColor = new Color(1F, 0.5F, 0.5F);
    public static readonly Dictionary<string, string> buildFormatNameMap = new Dictionary<string, string>
    {
        { "FarmLand", "农田" },
        { "PopBureau", "民居" },
        { "Sawmill", "伐木场" },
        { "TreeBureau", "林场" },
        { "Market", "市场" },
        { "RelicBureau", "圣殿" },
    };
    private static readonly DateTime epoch = new DateTime(2020, 1, 1);

    public static bool IsDebug()
    {
        return false;
    }

    public static bool IsTest()
    {
        return false;
    }

    /// <summary>
    /// Whole seconds since 2020-01-01, which fit an int until 2088.
    /// </summary>
    public static int GetSecond(DateTime time)
    {
        return (int)(time - epoch).TotalSeconds;
    }

    /// <summary>
    /// a + b, held at the int range instead of overflowing.
    /// </summary>
    public static int CalculatePlus(int a, int b)
    {
        return (int)Math.Clamp((long)a + b, int.MinValue, int.MaxValue);
    }

    /// <summary>
    /// a × b truncated, held at the int range instead of overflowing.
    /// </summary>
    public static int CalculateMulti(int a, double b)
    {
        return (int)Math.Clamp(a * b, int.MinValue, int.MaxValue);
    }

    public static string UpBuildFail(string buildKind, string resName, int cost, int lack)
    {
        return string.Format("{0}升级需要{1}{2}，还缺{3}{2}！", buildFormatNameMap[buildKind], Num(cost), resName, Num(lack));
    }

    public static string UpBuildSuccess(string buildKind, string resName, int cost)
    {
        return string.Format("{0}升级成功，消耗{1}{2}，获得0.1图纸。", buildFormatNameMap[buildKind], Num(cost), resName);
    }

    public static string AdHeroTip()
    {
        return string.Format("观看广告成功，获得神话英雄{0}！！！", GameManager.GetHeroA().FormatName());
    }

    public static string AdSuccessTip()
    {
        return string.Format("观看广告成功，获得1.0图纸和{0}能量！", Num(AD_ENERGY));
    }

    public static string AdFullTip()
    {
        return string.Format("能量将达上限{0}，暂时不能观看广告！", Num(ENERGY_MAX));
    }

    public static string AdConfirmTip(bool hero)
    {
        var reward = hero ? "神话英雄" : string.Format("1.0图纸和{0}能量", Num(AD_ENERGY));
        return string.Format("图纸不足，10秒内再次点击观看广告，获得{0}。", reward);
    }

    /// <summary>
    /// Numbers from 10000 up are shown in 万 with one decimal.
    /// </summary>
    public static string Num(int n)
    {
        return Math.Abs((long)n) < 10000 ? n.ToString() : string.Format("{0:F1}万", n / 10000D);
    }

    public static string Second(int second)
    {
        return second + "秒";
    }

    public static string Percent(int n, int total)
    {
        return 100L * n / total + "%";
    }
}
