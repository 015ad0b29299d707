using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Heroes, tips and singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that stubs/Player builds, with its save in a new temporary folder.
/// </summary>
public class GameTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
    private Scene scene;

    public GameTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        // An important tip from an earlier test would hold back this test's offline summary.
        typeof(GameManager).GetField("importantTipTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, default(DateTime));
        Start();
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    private static MyData Data => MyData.Instance;

    private static string SavePath => Path.Combine(Application.persistentDataPath, "save.json");

    private string Left => Text("Left");

    private string Right => Text("Right");

    private string Foot => Text("Foot");

    private void Start()
    {
        scene = new Scene();
        scene.Send("Awake");
        scene.Send("Start");
    }

    /// <summary>
    /// The next Update sees exactly this many seconds gone, as after that long away.
    /// </summary>
    private void Pass(int seconds)
    {
        var shift = Data.second - MyUtils.GetSecond(DateTime.Now) + seconds;
        Data.second -= shift;
        Data.exploreNextSecond -= shift;
        scene.Send("Update");
    }

    /// <summary>
    /// Runs frames in real time until the game has saved, at most about 7 s.
    /// </summary>
    private void WaitForSave()
    {
        for (var i = 0; i < 70 && (Right == null || Right.Contains("存档  00:00:00")); i++)
        {
            Thread.Sleep(100);
            scene.Send("Update");
        }
        Assert.DoesNotContain("存档  00:00:00", Right);
    }

    private string Text(string name)
    {
        return scene.topPanel.GetComponentsInChildren<Text>().First(t => t.name == name).text;
    }

    private string ButtonText(string name)
    {
        return scene.buildPanel.GetComponentsInChildren<Button>().First(b => b.name == name).GetComponentInChildren<Text>().text;
    }

    [Fact]
    public void FirstStartWritesNewSaveAndShowsPanelAndButtons()
    {
        Assert.Contains("\"land\":100", File.ReadAllText(SavePath));
        Assert.Equal(0, GameManager.GetHeroS().level);
        Assert.Equal(0, GameManager.GetHeroA().level);
        Pass(1);
        Assert.StartsWith("领土  100", Left);
        Assert.Contains("人口  0 +0/s", Right);
        Assert.All(Scene.buttonNames, name => Assert.False(string.IsNullOrEmpty(ButtonText(name))));
        Assert.Equal("神话英雄", ButtonText(MyUtils.heroAName));
    }

    [Fact]
    public void TimeMakesFoodTroopsExploreChargesAndSaves()
    {
        scene.Click("FarmLand");
        Pass(1);
        Assert.Equal(1, Data.food);
        Assert.Contains("食物  1 +1/s", Left);
        Data.food = Data.land;
        Data.pikeBar = 999;
        Pass(1);
        Assert.Equal(1, Data.pike);
        Assert.Equal(0, Data.pikeBar);
        Pass(60);
        Assert.Equal(1, Data.exploreCount);
        WaitForSave();
    }

    [Fact]
    public void RestartAfterTimeAwayShowsOfflineSummary()
    {
        Data.market = 1;
        Data.second -= 3600;
        Data.exploreNextSecond -= 3600;
        MyData.Save(null, null);
        Start();
        scene.Send("Update");
        Assert.Matches("^\\[.*\\]离线360[01]秒，市场获得360[01]食物和360[01]木材，圣物获得0黄金，圣殿获得0圣物，增加60探索次数和0英雄经验（消耗0能量），增加360免费能量。", Foot);
        Assert.Equal(360, Data.energy);
    }

    [Fact]
    public void UpgradesPayRaiseLevelGrantChipOrTellWhatIsLacking()
    {
        foreach (var name in Scene.buttonNames.Take(6))
        {
            scene.Click(name);
            Assert.EndsWith("Lv1", ButtonText(name));
        }
        Assert.Equal(6, Data.chip);
        scene.Click("Market");
        Pass(1);
        Assert.EndsWith("市场升级需要60黄金，还缺60黄金！", Foot);
        foreach (var name in Scene.buttonNames.Take(6))
        {
            Data.food = Data.wood = Data.gold = 60;
            scene.Click(name);
            Assert.EndsWith("Lv2", ButtonText(name));
            Assert.Equal(120, Data.food + Data.wood + Data.gold);
        }
        Assert.Equal(12, Data.chip);
    }

    [Fact]
    public void ExploreNeedsChargesAndTroopsThenGainsLand()
    {
        scene.Click("ExploreBureau");
        Assert.Contains("探索次数不足", Foot);
        Data.exploreCount = 1;
        scene.Click("ExploreBureau");
        Assert.Contains("兵力不足", Foot);
        Data.pike = Data.archer = Data.cavalry = 100;
        scene.Click("ExploreBureau");
        Assert.InRange(Data.land, 109, 120);
        Assert.InRange(Data.chip, 0, 1);
        Assert.Equal(0, Data.exploreCount);
        Assert.StartsWith("探索（0）", ButtonText("ExploreBureau"));
    }

    [Fact]
    public void AssembleSpendsTenChips()
    {
        Data.chip = 10;
        scene.Click("Assemble");
        Assert.Equal(0, Data.chip);
        Assert.Equal(1, Data.assemble);
        Assert.Contains("合成1次，获得", Foot);
    }

    [Fact]
    public void RewardedAdAsksThenUnlocksHeroAThenPaysChipsAndEnergy()
    {
        scene.Click("Assemble");
        Assert.EndsWith("图纸不足，10秒内再次点击观看广告，获得神话英雄。", Foot);
        Assert.Equal("确认观看广告（10）", ButtonText("Assemble"));
        scene.Click("Assemble");
        Assert.Equal(1, GameManager.GetHeroA().level);
        Assert.EndsWith("观看广告成功，获得神话英雄贞德！！！", Foot);
        scene.Click("Assemble");
        Assert.Equal(10, Data.chip);
        Assert.Equal(MyUtils.AD_ENERGY, Data.energy);
        Assert.StartsWith("合成（1.0）", ButtonText("Assemble"));
    }

    [Fact]
    public void OwnedHeroLevelsFromEnergyAndRaisesBuildings()
    {
        scene.Click(MyUtils.heroAName);
        Assert.Contains("神话英雄贞德：首次观看广告获得", Foot);
        scene.Click("FarmLand");
        scene.Click("Assemble");
        scene.Click("Assemble");
        Data.energy = 500;
        Pass(500);
        Assert.Equal(3, GameManager.GetHeroA().level);
        Assert.Equal(0, GameManager.GetHeroS().level);
        Assert.Equal("农田 Lv1+3", ButtonText("FarmLand"));
        Assert.Equal("伐木场 Lv0+3", ButtonText("Sawmill"));
        Assert.Equal("市场 Lv0", ButtonText("Market"));
        var food = Data.food;
        Pass(1);
        Assert.Equal(food + 4, Data.food);
        Assert.Contains("+4/s", Left);
    }

    [Fact]
    public void ProgressSurvivesRestart()
    {
        scene.Click("FarmLand");
        scene.Click("Assemble");
        scene.Click("Assemble");
        WaitForSave();
        Start();
        Pass(1);
        Assert.Equal("农田 Lv1+1", ButtonText("FarmLand"));
        Assert.Equal(1, GameManager.GetHeroA().level);
        Assert.Equal(1, Data.chip);
    }

    [Fact]
    public void CorruptSaveRefusesEveryButtonAndIsNotWrittenOver()
    {
        File.WriteAllText(SavePath, "{corrupt");
        Start();
        foreach (var name in Scene.buttonNames)
        {
            scene.Click(name);
        }
        scene.Send("Update");
        Assert.EndsWith("存档文件异常，加载失败！！！", Foot);
        Assert.Equal("{corrupt", File.ReadAllText(SavePath));
    }

    [Fact]
    public void OverflowGoesToBarsAndMinusTreeRemovesAtMostTheTrees()
    {
        Data.food = 90;
        Assert.Equal(25, Data.AddFood(25));
        Assert.Equal(100, Data.food);
        Assert.Equal(15, Data.pikeBar);
        Data.wood = 100;
        Data.AddWood(5);
        Assert.Equal(5, Data.archerBar);
        Data.gold = 99;
        Assert.Equal(6, Data.AddGold(2, 3));
        Assert.Equal(5, Data.cavalryBar);
        Data.tree = 10;
        Assert.Equal(4, Data.MinusTree(4));
        Assert.Equal(6, Data.MinusTree(9));
        Assert.Equal(0, Data.tree);
        Assert.Equal(0, Data.MinusTree(-500));
        Assert.Equal(Data.land, Data.tree);
    }

    [Fact]
    public void AssembleGuaranteesHeroesThenDuplicatesBecomeStars()
    {
        Data.chip = 10;
        Data.assemble = 200;
        scene.Click("Assemble");
        Assert.Equal(1, GameManager.GetHeroA().level);
        Data.chip = 10;
        Data.assemble = 600;
        scene.Click("Assemble");
        Assert.Equal(1, GameManager.GetHeroS().level);
        Data.chip = 50000;
        while (GameManager.GetHeroS().star + GameManager.GetHeroA().star == 0 && Data.chip >= 10)
        {
            scene.Click("Assemble");
        }
        Assert.Equal(1, GameManager.GetHeroS().star + GameManager.GetHeroA().star);
        Assert.Equal(1, GameManager.GetHeroS().level);
        Assert.Equal(1, GameManager.GetHeroA().level);
        Assert.Contains("转化为星力", Foot);
    }

    [Fact]
    public void AdIsRefusedNearEnergyMaxAndConfirmationExpires()
    {
        Data.energy = MyUtils.ENERGY_MAX - MyUtils.AD_ENERGY;
        scene.Click("Assemble");
        Assert.Contains("暂时不能观看广告", Foot);
        Data.energy = 0;
        scene.Click("Assemble");
        for (var i = 0; i < 10; i++)
        {
            Pass(1);
        }
        Assert.StartsWith("图纸不足（0.0）", ButtonText("Assemble"));
        scene.Click("Assemble");
        Assert.Equal(0, GameManager.GetHeroA().level);
        Assert.Contains("10秒内再次点击观看广告", Foot);
    }

    [Fact]
    public void ImportantTipHoldsBackLowTipsButNotNormalOnes()
    {
        GameManager.TipMsg("离线甲", -1);
        Pass(1);
        Assert.EndsWith("离线甲", Foot);
        GameManager.TipMsg("重要", 1);
        GameManager.TipMsg("离线乙", -1);
        Pass(1);
        Assert.EndsWith("重要", Foot);
        GameManager.TipMsg("普通");
        Pass(1);
        Assert.EndsWith("普通", Foot);
    }
}
