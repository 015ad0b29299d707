/*
 * Runs the game loop and the panels: each new wall-clock second becomes resource income, troop
 * training, explore charges and hero experience, and then the top and build panels are redrawn.
 * Game state lives in the MyData singleton and in the two static heroes, which are read from the
 * save once and written back by MyData.Save every few seconds. Button presses arrive through
 * UpBuild, which either spends resources on building levels or hands off to the explore, assemble
 * and ad flows. Start must load the save first; until MyData.loaded is true, Update only shows the
 * tip line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameManager : Singleton<GameManager>
{
    public GameObject topPanel;
    public GameObject buildPanel;
    private MyAd myAd;
    private MyData myData;
    /// <summary>
    /// State of the ad confirmation: 0 means idle, a positive value is a countdown in ticks during
    /// which a second press confirms the ad, and -1 (set after a successful show) makes later
    /// presses show an ad without asking.
    /// </summary>
    private int adConfirmTime;
    private DateTime saveTime;
    /// <summary>
    /// Static so GetHeroS and GetHeroA can reach them; they are deserialized once in
    /// InitIfNecessary and serialized again by every MyData.Save call.
    /// </summary>
    private static MyHero heroS;
    private static MyHero heroA;
    /// <summary>
    /// Time of the last tip sent with a positive level; for one minute afterwards, tips sent with a
    /// negative level are dropped.
    /// </summary>
    private static DateTime importantTipTime;
    /// <summary>
    /// The single tip line, already stamped with its time; Refresh and Update copy it into the Text
    /// named "Foot".
    /// </summary>
    private static string tipMsg;

    /// <summary>
    /// Dispatches on the pressed button's GameObject name. The six building kinds share one
    /// pattern: the cost comes from the purchased level only (hero bonus levels are excluded), it
    /// is checked against the matching resource (food, wood or gold), and it is then paid and the
    /// level raised by one.
    /// </summary>
    public void UpBuild(GameObject buildButton)
    {
        if (!MyData.loaded)
        {
            TipMsg("存档文件异常，加载失败！！！");
            return;
        }
        var buildKind = buildButton.name;
        if ("FarmLand".Equals(buildKind))
        {
            var offlineLevel = OfflineFarmLandLevel();
            // CalculateBuildCost returns 0 at level 0, so the first level of every building is
            // free.
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.food;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "食物", cost, lack));
                return;
            }
            myData.AddFood(-cost);
            myData.farmLand++;
            // Each upgrade also yields one chip; chips are shown at a tenth of their value, so one
            // upgrade gives 0.1 blueprint.
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "食物", cost));
        }
        else if ("PopBureau".Equals(buildKind))
        {
            var offlineLevel = OfflinePopBureauLevel();
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.food;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "食物", cost, lack));
                return;
            }
            myData.AddFood(-cost);
            myData.popBureau++;
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "食物", cost));
        }
        else if ("Sawmill".Equals(buildKind))
        {
            var offlineLevel = OfflineSawmillLevel();
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.wood;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "木材", cost, lack));
                return;
            }
            myData.AddWood(-cost);
            myData.sawmill++;
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "木材", cost));
        }
        else if ("TreeBureau".Equals(buildKind))
        {
            var offlineLevel = OfflineTreeBureauLevel();
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.wood;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "木材", cost, lack));
                return;
            }
            myData.AddWood(-cost);
            myData.treeBureau++;
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "木材", cost));
        }
        else if ("Market".Equals(buildKind))
        {
            var offlineLevel = OfflineMarketLevel();
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.gold;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "黄金", cost, lack));
                return;
            }
            myData.AddGold(-cost);
            myData.market++;
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "黄金", cost));
        }
        else if ("RelicBureau".Equals(buildKind))
        {
            var offlineLevel = OfflineRelicBureauLevel();
            var cost = CalculateBuildCost(offlineLevel);
            var lack = cost - myData.gold;
            if (lack > 0)
            {
                TipMsg(MyUtils.UpBuildFail(buildKind, "黄金", cost, lack));
                return;
            }
            myData.AddGold(-cost);
            myData.relicBureau++;
            myData.chip++;
            TipMsg(MyUtils.UpBuildSuccess(buildKind, "黄金", cost));
        }
        else if ("ExploreBureau".Equals(buildKind))
        {
            Explore();
        }
        else if ("Assemble".Equals(buildKind))
        {
            TryAssembleOrAd();
        }
        else if (MyUtils.heroAName.Equals(buildKind))
        {
            TipMsg(heroA.TipDesc());
        }
        else if (MyUtils.heroSName.Equals(buildKind))
        {
            TipMsg(heroS.TipDesc());
        }
        // Only branches that did not return early reach this redraw.
        Refresh();
    }

    /// <summary>
    /// Spends a batch of stored explore charges for land and chips. It needs at least one charge
    /// and at least one troop of any kind.
    /// </summary>
    public void Explore()
    {
        var extMsg = "\n根据军事规模随机获得领土。\n随机获得图纸。";
        if (myData.exploreCount <= 0)
        {
            TipMsg(string.Format("探索次数不足，下一次还需{0}秒！{1}", CalculateExploreSecond(), extMsg));
            return;
        }
        if (myData.pike <= 0 && myData.archer <= 0 && myData.cavalry <= 0)
        {
            TipMsg(string.Format("兵力不足，任意兵种数量需大于0！{0}", extMsg));
            return;
        }
        // The batch grows with the stock: 4 charges spend 1, 12 charges spend 3 (leaving 9). For
        // any count of 1 or more, getCount never exceeds exploreCount, so the count cannot go
        // negative here.
        var getCount = 1 + (myData.exploreCount / 5);
        // One random land roll is scaled by the batch size, not rolled once per charge.
        var incr = MyUtils.CalculateMulti(CalculateExploreLandIncr(myData.pike, myData.archer, myData.cavalry), getCount);
        // The integer Range excludes its upper bound, so this gives 0 to getCount chips inclusive.
        var getChip = UnityEngine.Random.Range(0, getCount + 1);
        myData.exploreCount -= getCount;
        myData.AddLand(incr);
        myData.chip += getChip;
        TipMsg(string.Format("探索{0}次，获得{1}领土、{2:F1}图纸。{3}", getCount, MyUtils.Num(incr), 0.1D * getChip, extMsg));
    }

    /// <summary>
    /// The first reward unlocks heroA at level 1 instead of paying out; every later reward gives 10
    /// chips (exactly one assemble) plus AD_ENERGY. Both tips are sent at level 1, so offline
    /// reports cannot overwrite them for a minute.
    /// </summary>
    public void HandleUserEarnedReward()
    {
        if (heroA.level == 0)
        {
            heroA.level = 1;
            TipMsg(MyUtils.AdHeroTip(), 1);
            return;
        }
        myData.chip += 10;
        myData.energy += MyUtils.AD_ENERGY;
        TipMsg(MyUtils.AdSuccessTip(), 1);
    }

    /// <summary>
    /// Handles the assemble button, which also serves as the ad button whenever fewer than 10 chips
    /// are held.
    /// </summary>
    public void TryAssembleOrAd()
    {
        if (adConfirmTime > 0)
        {
            // A press inside the confirm window shows the ad; on success the state becomes -1,
            // otherwise a fresh 10-tick window opens.
            adConfirmTime = myAd.TryShow() ? -1 : 10;
            return;
        }
        if (myData.chip < 10)
        {
            // No ad is offered when its energy would push energy to ENERGY_MAX or above.
            if (myData.energy + MyUtils.AD_ENERGY >= MyUtils.ENERGY_MAX)
            {
                TipMsg(MyUtils.AdFullTip());
            }
            else if (!myAd.IsLoaded())
            {
                myAd.TryLoad();
            }
            else if (adConfirmTime < 0)
            {
                myAd.TryShow();
            }
            else
            {
                // Opens the confirm window; Refresh counts it down once per tick and relabels the
                // button while it is open.
                adConfirmTime += 10;
                TipMsg(MyUtils.AdConfirmTip(heroA.level <= 0));
            }
            return;
        }
        var extMsg = "\n大概率获得上古图纸。\n约1.17%获得神话英雄（200次保底）。\n约0.39%获得传说英雄（600次保底）。";
        var heroCount = 2;
        var cadCount = MyUtils.cadArr.Length;
        var length = heroCount + cadCount;
        var assemble = myData.assemble;
        var total = 1;
        var cost = 10 * total;
        int size;
        // Pity counters use the lifetime assemble total, so they fire as soon as that total
        // reaches 600 or 200 while the hero is still unowned.
        if (assemble >= 600 && heroS.level <= 0) //传说保底
        {
            size = 0;
        }
        else if (assemble >= 200 && heroA.level <= 0) //神话保底
        {
            size = 1;
        }
        else
        {
            // Random.Range(0, L*L) yields 0 to L*L-1, so the square root truncates to 0 through
            // L-1 and size k comes up with probability (2k+1)/(L*L). With L = 4: size 0 is 1/16,
            // size 1 is 3/16 and size 3 is 7/16, so rarer results have lower sizes.
            size = (int)Math.Pow(UnityEngine.Random.Range(0, length * length), 0.5);
        }
        if (size == 0 || size == 1)
        {
            myData.chip -= cost;
            myData.assemble += total;
            var myHero = size == 0 ? heroS : heroA;
            var rarity = size == 0 ? "传说" : "神话";
            if (myHero.level <= 0)
            {
                myHero.level = 1;
                TipMsg(string.Format("合成{0}次，获得{1}英雄{2}！！！{3}", total, rarity, myHero.FormatName(), extMsg), 1);
            }
            else
            {
                // A duplicate hero raises its star instead of its level.
                myHero.star += 1;
                TipMsg(string.Format("合成{0}次，获得重复{1}英雄{2}，转化为星力。{3}", total, rarity, myHero.FormatName(), extMsg));
            }
            return;
        }
        var offlineLevel = OfflineMarketLevel();
        // Rarer results sell for more: with L = 4, size 2 pays 2 times the purchased market level
        // and size 3 pays 1 times it; at market level 0 the sale pays nothing.
        var incr = (length - size) * offlineLevel;
        var index = size - heroCount;
        var cadName = MyUtils.cadArr[index];
        myData.chip -= cost;
        myData.assemble += total;
        myData.AddGold(incr, total);
        TipMsg(string.Format("合成{0}次，获得{1}，售出{2}黄金。{3}", total, cadName, MyUtils.Num(incr), extMsg));
    }
    /// <summary>
    /// Loads the save before the first Update. On failure, InitIfNecessary is skipped and the game
    /// stays in the not-loaded state that Update and UpBuild check.
    /// </summary>
    private void Start()
    {
        MyData.Load();
        if (!MyData.loaded)
        {
            TipMsg("存档文件异常，加载失败！！！");
            return;
        }
        InitIfNecessary();
    }

    /// <summary>
    /// Takes the scene's MyData and MyAd and reads the heroes from the save once for each
    /// GameManager, so that hero progress stays in memory between saves.
    /// </summary>
    private void InitIfNecessary()
    {
        if (myData != null)
        {
            return;
        }
        myData = MyData.Instance;
        myAd = MyAd.Instance;
        heroS = JsonUtility.FromJson<MyHero>(myData.heroS);
        heroA = JsonUtility.FromJson<MyHero>(myData.heroA);
    }

    // Update is called once per frame
    void Update()
    {
        if (!MyData.loaded)
        {
            var texts = topPanel.GetComponentsInChildren<Text>();
            foreach (var text in texts)
            {
                if (text.name == "Foot")
                {
                    text.text = tipMsg;
                }
            }
            return;
        }
        InitIfNecessary();
        var now = DateTime.Now;
        var newSecond = MyUtils.GetSecond(now);
        // The first tick after loading compares against the saved second, so incrSecond then
        // includes all the time spent offline.
        var incrSecond = newSecond - myData.second;
        if (incrSecond <= 0)
        {
            return;
        }
        // The stored clock advances by the full gap even when Refresh below caps the interval at
        // OFFLINE_MAX, so time beyond the cap is lost.
        myData.second += incrSecond;
        // Saves only on ticks whose new second is 1 mod 5. The save runs before Refresh, so it
        // holds the new second but not this tick's production.
        if (newSecond % 5 == 1)
        {
            MyData.Save(heroS, heroA);
            saveTime = now;
        }
        Refresh(true, Math.Min(incrSecond, MyUtils.OFFLINE_MAX));
    }

    /// <summary>
    /// Computes every rate first from the current state, then, if data is true, applies one tick of
    /// production covering interval seconds, and always redraws. Rates from the farm, population,
    /// sawmill and tree bureau use online levels (including hero bonus) and are applied once
    /// whatever the interval. Only market income and relic gold are multiplied by interval, so
    /// offline time pays only those.
    /// </summary>
    private void Refresh(bool data = false, int interval = 1)
    {
        var onlineFarmResRadio = CalculateFarmLandFoodRadio();
        var popRadio = CalculatePopRadio();
        var onlineWoodSawmillRadio = CalculateSawmillWoodRadio();
        var onlineTreeRadio = CalculateTreeRadio(onlineWoodSawmillRadio);
        var onlineRelicRadio = myData.relic;
        var onlineRelicUpChance = CalculateRelicRadio();
        var pikeBarRadio = MyData.CalculateMilitaryPlan(myData.pike);
        var archerBarRadio = MyData.CalculateMilitaryPlan(myData.archer);
        var cavalryBarRadio = MyData.CalculateMilitaryPlan(myData.cavalry);
        if (data)
        {
            var marketLevel = OfflineMarketLevel();
            myData.AddFood(onlineFarmResRadio);
            // The market adds its purchased level per second to both food and wood; the returned
            // totals go into the offline report.
            var getFood = myData.AddFood(marketLevel, interval);
            myData.AddPop(popRadio);
            myData.AddWood(onlineWoodSawmillRadio);
            var getWood = myData.AddWood(marketLevel, interval);
            myData.AddTree(onlineTreeRadio);
            var getGold = myData.AddGold(onlineRelicRadio, interval);
            var relicBureauGet = 0;
            // For longer intervals, the relic chance is scaled by the interval and uses the
            // purchased relic bureau level. At most one relic is gained per tick.
            var onlineRelicUpChanceFinal = interval <= 1 ? onlineRelicUpChance : CalculateRelicRadio(interval);
            if (onlineRelicUpChanceFinal > 0 && UnityEngine.Random.Range(0.0F, 1.0F) <= onlineRelicUpChanceFinal)
            {
                relicBureauGet = 1;
                myData.relic += relicBureauGet;
            }
            // Bars fill from resource overflow in MyData; each tick trains at most one unit of
            // each kind, costing the threshold from CalculateMilitaryPlan.
            if (myData.pikeBar >= pikeBarRadio)
            {
                myData.pikeBar -= pikeBarRadio;
                myData.pike += 1;
            }
            if (myData.archerBar >= archerBarRadio)
            {
                myData.archerBar -= archerBarRadio;
                myData.archer += 1;
            }
            if (myData.cavalryBar >= cavalryBarRadio)
            {
                myData.cavalryBar -= cavalryBarRadio;
                myData.cavalry += 1;
            }
            var exploreIncr = 0;
            if (myData.exploreNextSecond <= myData.second)
            {
                // Catches up all missed charges at once: if second is 130 past exploreNextSecond,
                // 3 charges are added and the next time moves 180 ahead, leaving 50 seconds to
                // wait.
                exploreIncr = (myData.second - myData.exploreNextSecond) / 60 + 1;
                myData.exploreNextSecond += exploreIncr * 60;
                myData.exploreCount += exploreIncr;
            }
            if (adConfirmTime > 0)
            {
                adConfirmTime -= 1;
            }
            // Each hero receives the full amount spent, so one point of energy gives a point of
            // experience to both heroes, owned or not.
            var useEnergy = Math.Min(interval, myData.energy);
            myData.energy -= useEnergy;
            heroS.exp += useEnergy;
            heroA.exp += useEnergy;
            heroS.Action();
            heroA.Action();
            if (interval > 1)
            {
                // Free energy is granted only for multi-second gaps, at one point per ten seconds
                // (integer division), after the spending above.
                var incrEnergy = interval / 10;
                myData.energy += incrEnergy;
                var msg = new MyStringBuilder();
                msg.Append("离线").Append(interval).Append("秒");
                if (interval >= MyUtils.OFFLINE_MAX)
                {
                    msg.Append("（已达上限）");
                }
                msg.Append("，市场获得").Num(getFood).Append("食物和").Num(getWood).Append("木材，圣物获得").Num(getGold).Append("黄金，圣殿获得").Append(relicBureauGet).Append("圣物，增加").Append(exploreIncr).Append("探索次数");
                msg.Append("和").Num(useEnergy).Append("英雄经验（消耗").Num(useEnergy).Append("能量），增加").Append(incrEnergy).Append("免费能量。");
                msg.Append("\n英雄（包括未获得）可以消耗能量获得经验，离线生效。");
                // Sent at level -1, so this report is dropped if an important tip was shown in the
                // last minute.
                TipMsg(msg.ToString(), -1);
            }
        }
        var foodMarketRadio = onlineFarmResRadio + OnlineMarketLevel();
        var woodMarketRadio = onlineWoodSawmillRadio + OnlineMarketLevel();
        //top
        var strL = new MyStringBuilder();
        var strR = new MyStringBuilder();
        strL.Append("领土").AppendSpace2().Num(myData.land);
        strR.Append("QQ群号").AppendSpace2().Append("100000001");
        strL.Append("\n\n").Append("食物").AppendSpace2().Num(myData.food).AppendSpace().PlusNum(foodMarketRadio).Append("/s");
        strR.Append("\n\n").Append("人口").AppendSpace2().Num(myData.pop).AppendSpace().PlusNum(popRadio).Append("/s");
        strL.Append("\n").Append("木材").AppendSpace2().Num(myData.wood).AppendSpace().PlusNum(woodMarketRadio).Append("/s");
        strR.Append("\n").Append("树木").AppendSpace2().Num(myData.tree).AppendSpace().PlusNum(onlineTreeRadio).Append("/s");
        strL.Append("\n").Append("黄金").AppendSpace2().Num(myData.gold).AppendSpace().PlusNum(onlineRelicRadio).Append("/s");
        strR.Append("\n").Append("圣物").AppendSpace2().Num(myData.relic);
        if (onlineRelicUpChance > 0)
        {
            // Shows the expected wait as the inverse of the per-second chance: a chance of 0.002
            // displays as 500 seconds.
            var relicSecond = (int)(1.0D / onlineRelicUpChance);
            strR.AppendSpace().Plus(MyUtils.Second(relicSecond));
        }
        strL.Append("\n\n").Append("枪兵").AppendSpace2().Num(myData.pike).AppendSpace().Plus(MyUtils.Percent(myData.pikeBar, pikeBarRadio));
        strL.Append("\n").Append("弓兵").AppendSpace2().Num(myData.archer).AppendSpace().Plus(MyUtils.Percent(myData.archerBar, archerBarRadio));
        strL.Append("\n").Append("骑兵").AppendSpace2().Num(myData.cavalry).AppendSpace().Plus(MyUtils.Percent(myData.cavalryBar, cavalryBarRadio));
        strR.Append("\n\n").Append("能量").AppendSpace2().Num(myData.energy);
        strR.Append("\n合成").AppendSpace2().Num(myData.assemble).Append("次");
        strR.Append("\n存档").AppendSpace2().Append(string.Format("{0:HH:mm:ss}", saveTime));
        var texts = topPanel.GetComponentsInChildren<Text>();
        // Dictionary.Add throws on duplicate keys, so child Text names under topPanel must be
        // unique, and "Left", "Right" and "Foot" must exist.
        var textDic = new Dictionary<string, Text>();
        foreach (var text in texts)
        {
            textDic.Add(text.name, text);
        }
        textDic["Left"].text = strL.ToString();
        textDic["Right"].text = strR.ToString();
        if (tipMsg != null)
        {
            textDic["Foot"].text = tipMsg;
        }

        // Button labels are only refreshed while the build panel is visible.
        if (!buildPanel.activeSelf)
        {
            return;
        }
        var buttons = buildPanel.GetComponentsInChildren<Button>();
        // The same holds for buttons: names must be unique and must include every key looked up
        // below.
        var buttonDic = new Dictionary<string, Button>();
        foreach (var button in buttons)
        {
            buttonDic.Add(button.name, button);
        }

        RefreshBuildButton(buttonDic["FarmLand"], OfflineFarmLandLevel(), GetExtBuildLevel(0), myData.food);
        RefreshBuildButton(buttonDic["PopBureau"], OfflinePopBureauLevel(), GetExtBuildLevel(1), myData.food);
        RefreshBuildButton(buttonDic["Sawmill"], OfflineSawmillLevel(), GetExtBuildLevel(2), myData.wood);
        RefreshBuildButton(buttonDic["TreeBureau"], OfflineTreeBureauLevel(), GetExtBuildLevel(3), myData.wood);
        RefreshBuildButton(buttonDic["Market"], OfflineMarketLevel(), GetExtBuildLevel(4), myData.gold);
        RefreshBuildButton(buttonDic["RelicBureau"], OfflineRelicBureauLevel(), GetExtBuildLevel(5), myData.gold);
        var exploreImgButton = buttonDic["ExploreBureau"];
        exploreImgButton.GetComponent<Image>().color = myData.exploreCount > 0 ? MyUtils.normalColor : MyUtils.lackColor;
        var curText = exploreImgButton.GetComponentInChildren<Text>();
        curText.text = "探索（" + myData.exploreCount + "）\n下一次：" + CalculateExploreSecond();
        //合成
        var assembleButton = buttonDic["Assemble"];
        var assembleText = assembleButton.GetComponentInChildren<Text>();
        // Three label states follow the flow in TryAssembleOrAd: confirm countdown, assemble, or
        // offer to load or watch an ad.
        if (adConfirmTime > 0)
        {
            assembleButton.GetComponent<Image>().color = MyUtils.fullColor;
            assembleText.text = string.Format("确认观看广告（{0}）", adConfirmTime);
        }
        else if (myData.chip >= 10)
        {
            assembleButton.GetComponent<Image>().color = MyUtils.normalColor;
            assembleText.text = string.Format("合成（{0:F1}）", 0.1D * myData.chip);
        }
        else
        {
            assembleButton.GetComponent<Image>().color = MyUtils.normalColor;
            assembleText.text = string.Format("图纸不足（{0:F1}）\n是否{1}广告？", 0.1D * myData.chip, AdActionMsg());
        }
        //英雄
        RefreshHeroButton(buttonDic[MyUtils.heroSName], heroS);
        RefreshHeroButton(buttonDic[MyUtils.heroAName], heroA);
    }

    /// <summary>
    /// Colours a building button by how reachable its next cost is and labels it with the purchased
    /// level plus any hero bonus.
    /// </summary>
    private void RefreshBuildButton(Button button, int offlineLevel, int extLevel, int current)
    {
        var name = button.name;
        var cost = CalculateBuildCost(offlineLevel);
        Color color;
        if (cost <= current) //满足金额(OK)
        {
            color = MyUtils.normalColor;
        }
        else if (cost <= myData.land) //满足领土(暂缺)
        {
            color = MyUtils.lackColor;
        }
        else //不满足领土(NO)
        {
            color = MyUtils.fullColor;
        }
        button.GetComponent<Image>().color = color;
        var curText = button.GetComponentInChildren<Text>();
        var curName = MyUtils.buildFormatNameMap[name] + " Lv" + offlineLevel;
        if (extLevel <= 0)
        {
            curText.text = curName;
            return;
        }
        curText.text = curName + "+" + extLevel;
    }

    /// <summary>
    /// Unowned heroes show only their rarity label, chosen with IsS.
    /// </summary>
    private void RefreshHeroButton(Button button, MyHero hero)
    {
        button.GetComponent<Image>().color = hero.level > 0 ? MyUtils.normalColor : MyUtils.lackColor;
        var curText = button.GetComponentInChildren<Text>();
        if (hero.level <= 0)
        {
            curText.text = hero.IsS() ? "传说英雄" : "神话英雄";
            return;
        }
        curText.text = string.Format("{0} Lv{1}\n{2}", hero.FormatName(), hero.level, hero.FormatStatusRich());
    }

    /// <summary>
    /// Scales the online farm level by 1 + 0.1*log2(pop): level 10 with 1024 population gives 10*2
    /// = 20 food per second.
    /// </summary>
    private int CalculateFarmLandFoodRadio()
    {
        var onlineLevel = OnlineFarmLandLevel();
        if (myData.pop <= 0)
        {
            return onlineLevel;
        }
        double n = 1.0D + 0.1D * Math.Log(myData.pop, 2);
        return (int)(onlineLevel * n);
    }

    /// <summary>
    /// Growth shrinks with the square of the free land fraction: level 16, land 100 and population
    /// 50 give sqrt(16)*0.25 = 1. The result is at least 1 while there is room, and never more than
    /// the land left.
    /// </summary>
    private int CalculatePopRadio()
    {
        var onlineLevel = OnlinePopBureauLevel();
        if (onlineLevel <= 0)
        {
            return 0;
        }
        if (myData.land <= myData.pop)
        {
            return 0;
        }
        var pop = Math.Min(myData.pop, myData.land);
        var n = 1 - 1.0D * pop / myData.land; //领土余量百分比，领土减人口才是余量
        var count = (int)(Math.Pow(onlineLevel, 0.5D) * Math.Pow(n, 2));
        var lackLand = myData.land - myData.pop;
        return Math.Min(Math.Max(count, 1), lackLand);
    }

    /// <summary>
    /// Wood output cannot exceed the trees standing; the same rate is taken off the tree growth in
    /// CalculateTreeRadio.
    /// </summary>
    private int CalculateSawmillWoodRadio()
    {
        if (myData.tree <= 0)
        {
            return 0;
        }
        return Math.Min(OnlineSawmillLevel(), myData.tree);
    }

    /// <summary>
    /// Returns the net tree change per second, which can be negative when sawmill output exceeds
    /// growth. It returns 0 when there is no tree bureau level or when trees already fill the land.
    /// </summary>
    private int CalculateTreeRadio(int woodSawmillRadio)
    {
        var onlineLevel = OnlineTreeBureauLevel();
        if (onlineLevel <= 0)
        {
            return 0;
        }
        if (myData.land <= myData.tree)
        {
            return 0;
        }
        var tree = Math.Min(myData.tree, myData.land);
        var n = 1 - 1.0D * tree / myData.land; //领土余量百分比，领土减树木才是余量
        var count = (int)(onlineLevel * n);
        //每1级伐木场可以抵消一个效果
        var offsetCount = onlineLevel + Math.Max(count, 1) - woodSawmillRadio;
        var lackLand = myData.land - myData.tree;
        return Math.Min(offsetCount, lackLand);
    }

    /// <summary>
    /// The chance is 0.001 per level, halved for each relic owned and raised by land: level 2, one
    /// relic and land 1024 give 0.002*0.5*2 = 0.002. With a large interval the value can exceed 1,
    /// which still yields one relic.
    /// </summary>
    private double CalculateRelicRadio(int interval = 1)
    {
        var onlineLevel = interval <= 1 ? OnlineRelicBureauLevel() : OfflineRelicBureauLevel();
        if (onlineLevel <= 0)
        {
            return 0;
        }
        var basicRadio = 0.001D * onlineLevel;
        var relicProgressRadio = 1.0D / Math.Pow(2, myData.relic); //圣物数量递减
        var landIncreRadio = 1.0D + 0.1D * Math.Log(myData.land, 2); //领土等级递增
        return basicRadio * relicProgressRadio * landIncreRadio * interval;
    }

    private int CalculateEffectiveRelicNum()
    {
        return myData.relic + (heroS.spec1 > 0 ? 1 : 0);
    }

    /// <summary>
    /// Cost grows as 50 * 1.2^level through MyUtils.CalculateMulti, so each level costs 1.2 times
    /// the one before.
    /// </summary>
    private int CalculateBuildCost(int target)
    {
        if (target <= 0)
        {
            return 0;
        }
        return MyUtils.CalculateMulti(50, Math.Pow(1.2D, target));
    }

    /// <summary>
    /// Clamped at 0, because exploreNextSecond only moves forward once Refresh has caught up.
    /// </summary>
    private int CalculateExploreSecond()
    {
        return Math.Max(myData.exploreNextSecond - myData.second, 0);
    }

    /// <summary>
    /// Online levels add the heroes' bonus and drive per-second rates and labels; offline levels
    /// are the purchased counts that drive costs and offline income.
    /// </summary>
    public int OnlineFarmLandLevel()
    {
        return myData.farmLand + GetExtBuildLevel(0);
    }

    public int OfflineFarmLandLevel()
    {
        return myData.farmLand;
    }

    public int OnlinePopBureauLevel()
    {
        return myData.popBureau + GetExtBuildLevel(1);
    }

    public int OfflinePopBureauLevel()
    {
        return myData.popBureau;
    }

    public int OnlineSawmillLevel()
    {
        return myData.sawmill + GetExtBuildLevel(2);
    }

    public int OfflineSawmillLevel()
    {
        return myData.sawmill;
    }

    public int OnlineTreeBureauLevel()
    {
        return myData.treeBureau + GetExtBuildLevel(3);
    }

    public int OfflineTreeBureauLevel()
    {
        return myData.treeBureau;
    }

    public int OnlineMarketLevel()
    {
        return myData.market + GetExtBuildLevel(4);
    }

    public int OfflineMarketLevel()
    {
        return myData.market;
    }

    public int OnlineRelicBureauLevel()
    {
        return myData.relicBureau + GetExtBuildLevel(5);
    }

    public int OfflineRelicBureauLevel()
    {
        return myData.relicBureau;
    }

    /// <summary>
    /// Sums both heroes' bonus for a building index: 0 farm, 1 population bureau, 2 sawmill, 3 tree
    /// bureau, 4 market, 5 relic bureau.
    /// </summary>
    public int GetExtBuildLevel(int buildKind)
    {
        return heroS.GetExtBuildLevel(buildKind) + heroA.GetExtBuildLevel(buildKind);
    }

    /// <summary>
    /// Rolls a land gain from troop counts. A small boost applies only when all three kinds are
    /// present: 100 of each gives 1 + 0.01*2*2*2 = 1.08.
    /// </summary>
    public static int CalculateExploreLandIncr(int pike, int archer, int cavalry)
    {
        double boost;
        if (pike <= 0 || archer <= 0 || cavalry <= 0)
        {
            boost = 1.0D;
        }
        else
        {
            boost = 1.0D + 0.01D * Math.Log10(pike) * Math.Log10(archer) * Math.Log10(cavalry);
        }
        double pikeN = pike > 0 ? Math.Log(pike, 2) : 0;
        double archerN = archer > 0 ? Math.Log(archer, 2) : 0;
        double cavalryN = cavalry > 0 ? Math.Log(cavalry, 2) : 0;
        // Log2 counts are summed and then truncated: 8 pike alone gives sum 3.
        int sum = (int)(pikeN + archerN + cavalryN);
        // Rolls between half the sum and the full sum, both inclusive: sum 3 gives 1 to 3.
        return (int)(boost * UnityEngine.Random.Range(sum / 2, sum + 1));
    }

    public static void TipMsg(MyStringBuilder builder, int level = 0)
    {
        TipMsg(builder.ToString(), level);
    }

    /// <summary>
    /// Level above 0 marks an important tip, level 0 always replaces the line, and a negative level
    /// is dropped within a minute of the last important tip.
    /// </summary>
    public static void TipMsg(string msg, int level = 0)
    {
        var now = DateTime.Now;
        if (level > 0)
        {
            importantTipTime = now;
        }
        if (level < 0)
        {
            if ((now - importantTipTime).TotalMinutes < 1)
            {
                return;
            }
        }
        tipMsg = string.Format("[{0:HH:mm:ss}]{1}", now, msg);
    }

    public static MyHero GetHeroS()
    {
        return heroS;
    }

    public static MyHero GetHeroA()
    {
        return heroA;
    }

    /// <summary>
    /// Label for the assemble button when chips are short: "load" while no ad is ready, otherwise
    /// "watch".
    /// </summary>
    private string AdActionMsg()
    {
        if (!myAd.IsLoaded())
        {
            return "加载";
        }
        return "观看";
    }
}
