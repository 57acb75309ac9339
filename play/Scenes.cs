/*
 * The scenes the game loads by name (FirstSplash, "Menu", "Loading", "SampleScene") and the
 * Resources prefabs PoolMine0..4, built as loading them would build them: each builder creates the
 * scene's root objects, sets what the code indexes or walks and the inspector numbers the jobs rely
 * on, and leaves every other field to EngineHost.Wire. Popups start inactive, as in a scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using TAB = BottomButton.TAB;

/// <summary>
/// Builds every scene and prefab in code, in the order a real load would, so scripts find the
/// objects and numbers they index before EngineHost.Wire fills the rest.
/// </summary>
public static class Scenes
{
    // Assets shared by every load: the button sprites (GameManager.BUTTON_SPRITE, then
    // PopupMonster's skip button pair) and the prefabs of the pools and of the shop's packs.
    static readonly Sprite[] gray = Sprites(8);
    /// <summary>
    /// Filled by Prefabs inside Register and read by Game when it builds the pools, so Register has
    /// to run before SampleScene loads.
    /// </summary>
    static Component[] uiPrefabs, gamePrefabs, minePrefabs;
    static ShopItem[] packs;

    public static void Register()
    {
        EngineHost.RegisterScene("FirstSplash", FirstSplash);
        // Menu holds only a StoryQuest, wired on the spot.
        EngineHost.RegisterScene("Menu", () => EngineHost.Wire(Make<StoryQuest>("StoryQuest").gameObject));
        EngineHost.RegisterScene("Loading", () => Make<Loading>("Loading"));
        EngineHost.RegisterScene("SampleScene", Game);
        // What GameManager instantiates for the saved mine: its art (the mine's models are in the
        // "Mine" pool).
        for (int i = 0; i < 5; i++)
        {
            // PoolMine0 to PoolMine4: each is wired on its own and then registered as a resource
            // under the same name.
            MineAsset asset = Prefab<MineAsset>("PoolMine" + i);
            asset.dataAssets = new SkeletonDataAsset[2]; // monster, boss
            asset.mineMaterial = Sprites(4);             // per group of four rooms
            EngineHost.Wire(asset.gameObject);
            EngineHost.RegisterResource(asset.name, asset.gameObject);
        }
        // The pool prefabs are built once here and reused by every load of SampleScene.
        Prefabs();
    }

    // The first scene: the splash and the managers that live through every scene.
    static void FirstSplash()
    {
        Make<FirstSplash>("FirstSplash");
        DALVEREX_BaseGameData data = Make<DALVEREX_BaseGameData>("BaseGameData");
        // Its "Load Data" context-menu method reads the balance tables from the working folder.
        string folder = Environment.CurrentDirectory;
        // LoadDataEditor is non-public, hence the reflection; the working folder points at Data
        // beside the executable only for that call, and finally restores it even when loading
        // throws.
        Environment.CurrentDirectory = Path.Combine(AppContext.BaseDirectory, "Data");
        try { typeof(DALVEREX_BaseGameData).GetMethod("LoadDataEditor", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(data, null); }
        finally { Environment.CurrentDirectory = folder; }
        // The GameObject constructor adds the given component type, so each manager gets an object
        // named after its class.
        foreach (Type t in new[] { typeof(SoundManager), typeof(AdManager), typeof(IAPManager), typeof(FacebookManager), typeof(RemoteConfigController) })
            new GameObject(t.Name, t);
    }

    // "SampleScene": the game.
    static void Game()
    {
        GameManager gm = Make<GameManager>("GameManager");
        Make<Camera>("Main Camera").tag = "MainCamera";
        Make<Languagemanager>("Languagemanager");
        gm.buttonGray = gray;
        gm.emotions = Sprites(5);
        // Sprites((int)MAX) makes MAX sprites, indices 0 to MAX - 1, one per ability type below
        // MAX.
        gm.iconSkill = Sprites((int)ManagerData.TYPE_ABILITY.MAX);

        // The mine: a scroll view (a canvas of 1920 pixels over the camera's 10 units) whose content
        // holds the saved mine's rooms, 263 pixels apart; a barrier stands before each group of four
        // rooms after the first (three a mine, as SaveGameData keeps them).
        ScrollRect view = Make<ScrollRect>("MineView");
        // 10/1920 makes one canvas pixel about 0.0052 world units, so 1920 pixels span the
        // camera's 10 units.
        view.transform.localScale = Vector3.one * 10 / 1920f;
        RoomManager mine = Make<RoomManager>("Mine", Make<Transform>("Content", view.transform));
        int m = Constant.GetIntPref("mine_index", 0);
        // Mine m holds START_ROOM[m+1] - START_ROOM[m] rooms; the last mine, m = 4, has no next
        // entry and takes MAX_ROOM. The saved mine_index picks m, with 0 as the default argument.
        RoomController[] rooms = Many<RoomController>(m < 4 ? Constant.START_ROOM[m + 1] - Constant.START_ROOM[m] : Constant.MAX_ROOM, "Room", mine.transform);
        for (int i = 0; i < rooms.Length; i++)
        {
            // Rooms stack downward 263 pixels apart: room 3 sits at y = -789.
            rooms[i].transform.localPosition = new Vector3(0, -263 * i, 0);
            rooms[i].roomModel = Make<Transform>("RoomModel", rooms[i].transform);
        }
        var barriers = new Barrier[3];
        for (int b = 0; b < barriers.Length; b++)
        {
            // Rooms 4, 8 and 12 each open a group of four after the first, so the mine needs at
            // least 13 rooms; barrier and room point at each other.
            RoomController room = rooms[4 + 4 * b];
            barriers[b] = Make<Barrier>("Barrier", room.transform);
            barriers[b].index = b;
            barriers[b].target = room;
            room.barrier = barriers[b];
        }
        gm.listMine = new[] { mine };
        // One mine and its view, which is also the current view; the view has no parent, so it
        // lies outside the canvas.
        gm.listMineView = new[] { gm.currentView = view.gameObject };

        Transform ui = Make<RectTransform>("Canvas");
        BottomButton[] tabs = Many<BottomButton>(5, "Tab", ui);
        // Tab i carries TAB value i, so tabs[(int)TAB.MAP] and the like below pick the tab of that
        // type.
        for (int i = 0; i < tabs.Length; i++) tabs[i].buttonType = (TAB)i;
        gm.listButtonView = tabs;

        Transform hud = Make<RectTransform>("Hud", ui);
        Label("Settings", hud);
        ButtonCandidate recruit = Make<ButtonCandidate>("ButtonCandidate", hud);
        recruit.listRecuirt = Make<Transform>("Recruits", recruit.transform);
        // Three empty recruit slots under listRecuirt.
        Many<Transform>(3, "Recruit", recruit.listRecuirt);
        Make<HandCheck>("HandCheck", hud);
        Make<IapView>("IapView", hud);
        IconNoel noel = Make<IconNoel>("IconNoel", hud);
        // MonsterView starts inactive, with Hand1Check and its Hand child under it.
        gm.monsterView = Make<Animator>("MonsterView", hud, false).gameObject;
        Make<Transform>("Hand", Make<Hand1Check>("Hand1Check", gm.monsterView.transform).transform);
        ArrowCheck2 arrow = Make<ArrowCheck2>("ArrowCheck2", hud);
        // The arrow hint watches the second room, rooms[1].
        arrow.clr = rooms[1];
        arrow.imgButton = gray[(int)GameManager.BUTTON_SPRITE.BOX_GREEN];
        BtBoostTrial[] trials = Many<BtBoostTrial>(3, "BoostTrial", hud);
        for (int i = 0; i < trials.Length; i++) trials[i].bType = (BtBoostTrial.BOOST_TYPE)i;
        BoostManager boost = Make<BoostManager>("BoostManager", ui);
        // Indexing trials by BOOST_TYPE works because trial i was given type i above.
        boost.btDogTrial = trials[(int)BtBoostTrial.BOOST_TYPE.DOG];
        boost.btGunTrial = trials[(int)BtBoostTrial.BOOST_TYPE.TAP_DAMAGE];
        AdBoostController adBoost = Make<AdBoostController>("AdBoost", ui);

        // The world map: a skill house per skill, its upgrade panel, and the mines.
        WorldMap map = Make<WorldMap>("WorldMap", ui, false);
        map.mapView = Make<Transform>("Map", map.transform).gameObject;
        map.resetView = Make<Transform>("Skills", map.transform).gameObject;
        // One building and one reset item per skill type, with matching types at the same index.
        map.buildingList = Many<Building>((int)Constant.SKILL_TYPE.MAX, "Building", map.mapView.transform);
        map.resetList = Many<ResetSkillItem>((int)Constant.SKILL_TYPE.MAX, "Skill", map.resetView.transform);
        for (int i = 0; i < map.buildingList.Length; i++)
        {
            Building b = map.buildingList[i];
            b.buildingType = map.resetList[i].skillType = (Constant.SKILL_TYPE)i;
            // Buildings sit on a grid of three columns, two units apart, starting at (-2,-2):
            // skill 4 lands at (0,0) and skill 5 at (2,0).
            b.transform.localPosition = new Vector3(i % 3 * 2 - 2, i / 3 * 2 - 2, 0);
            b.colliderCheck = Make<BoxCollider2D>("Collider", b.transform).transform;
            // The collider child carries the building tag; the tutorial below uses the first
            // building's collider.
            b.colliderCheck.tag = "building";
        }
        MineItem[] mines = Many<MineItem>(5, "MineItem", map.mapView.transform);
        for (int i = 0; i < mines.Length; i++)
        {
            mines[i].mineID = i;
            mines[i].btMine = tabs[(int)TAB.MINE];
            // Mine 0 keeps its default price; mine i from 1 costs GetMineCost(i - 1), so mine 2
            // costs GetMineCost(1).
            if (i > 0) mines[i].price = DALVEREX_BaseGameDataMethodExtension.GetMineCost(i - 1);
        }
        Make<HandConfirm1>("HandConfirm1", map.transform);

        ResetView reset = Make<ResetView>("ResetView", ui, false);
        // ResetView carries a CameraShake, which shakes the view around its own place.
        reset.gameObject.AddComponent<CameraShake>();
        reset.buttonMap = tabs[(int)TAB.MAP];
        reset.prisonView = Make<RectTransform>("Prisoners", reset.transform).gameObject;
        Make<HandConfirm>("HandConfirm", reset.transform);

        TutorialView tutorial = Make<TutorialView>("TutorialView", ui, false); // PopupMission.Start turns it on
        tutorial.gameObject.AddComponent<Image>();
        tutorial.btReset = tabs[(int)TAB.RESET];
        tutorial.btRecuitment = recruit.transform;
        // The tutorial's motel is skill 0: the first building's collider and the first reset item.
        tutorial.motelBuilding = map.buildingList[0].colliderCheck.gameObject;
        tutorial.btUpgradeMotel = map.resetList[0];

        PopupCandidates candidates = Make<PopupCandidates>("PopupCandidates", ui, false);
        candidates.grid = Make<Transform>("Grid", candidates.transform);
        candidates.newRecruit = Make<Transform>("NewRecruit", candidates.grid);

        // The shop: cash packs (cash they grant), coin packs, chests (cash they cost), free cash,
        // the dog, starter and gun packs; the other packs are offered from prefabs.
        PopupShop shop = gm.popupShop = Make<PopupShop>("PopupShop", ui, false);
        shop.listItem = Make<Transform>("Items", shop.transform);
        int[] values = { 100, 550, 1200, 2500, 6500, 15000, 0, 0, 0, 50, 150, 0 };
        // ItemType members 0 to 11 are made in order, each given values[i]: member 3 gets 2500,
        // and the zero entries get 0.
        for (int i = 0; i < values.Length; i++) Item((ShopItem.ItemType)i, shop.listItem).purchaseValue = values[i];
        Make<FreeCash>("FREE_CASH", shop.listItem);
        Item(ShopItem.ItemType.DOG_PACK, shop.listItem);
        Item(ShopItem.ItemType.START_PACK, shop.listItem);
        // The gun pack is an AutoPackItem rather than a plain ShopItem, so it is built and
        // labelled without Item.
        AutoPackItem gun = Make<AutoPackItem>("AUTO_PACK", shop.listItem);
        gun.itemType = ShopItem.ItemType.AUTO_PACK;
        Named(gun);
        gun.gunPackDataAssets = new SkeletonDataAsset[3]; // per gun level
        // The advance and girl packs come from the prefabs that Prefabs built.
        shop.itemPrefabs = packs;

        PopupTrial trial = gm.popupTrial = Make<PopupTrial>("PopupTrial", ui, false);
        // The trial popup holds its own labelled copies of the start, dog and auto packs.
        trial.starterView = Item(ShopItem.ItemType.START_PACK, trial.transform).gameObject;
        trial.dogView = Item(ShopItem.ItemType.DOG_PACK, trial.transform).gameObject;
        trial.gunView = Item(ShopItem.ItemType.AUTO_PACK, trial.transform).gameObject;
        trial.btFree = Make<Text>("btFree", trial.transform).gameObject; // the buttons' labels
        trial.btTrial = Make<Text>("btTrial", trial.transform).gameObject;

        // Made active, unlike the other popups; only its rewardView is switched off at the end.
        PopupDailyReward daily = gm.popupDailyReward = Make<PopupDailyReward>("PopupDailyReward", ui);
        daily.rewardView = Make<RectTransform>("rewardView", daily.transform).gameObject;
        daily.textCountDown = Make<Text>("textCountDown", daily.rewardView.transform);
        int[] rewards = { 10, 20, 1, 35, 50, 10, 1, 10, 20, 35, 1, 10, 20, 1 };
        daily.listDayItem = Many<DayItem>(rewards.Length, "Day", daily.rewardView.transform);
        for (int i = 0; i < rewards.Length; i++)
        {
            daily.listDayItem[i].dayIndex = i + 1;
            // Fourteen days numbered from 1: listDayItem[0] is day 1 with 10, day 4 gets 35 and
            // day 14 gets 1.
            daily.listDayItem[i].value = rewards[i];
        }

        Setting setting = Make<Setting>("Setting", ui, false);
        foreach (string key in new[] { "Music", "Sound", "Language" }) Label(key, setting.transform);
        PopupScore score = Make<PopupScore>("PopupScore", ui, false);
        Make<PopupNoel>("PopupNoel", ui, false).iconEvent = noel.gameObject;
        Make<MultiCameraUI>("MultiCameraUI", ui);
        Make<MultiLayerUI>("MultiLayerUI", ui);
        Make<RateTest>("RateTest", ui);

        // GameManager, the whole canvas and the barriers, which sit in the mine's parentless view,
        // are wired together; the lines below read fields this call fills, none set above, so they
        // must follow it.
        EngineHost.Wire(new[] { gm.gameObject, ui.gameObject }.Concat(barriers.Select(b => b.gameObject)).ToArray());
        score.playerScore.spritePosition = Sprites(3); // the top three

        Label("Update", gm.popupUpdate.transform); // the update prompt's title
        foreach (PopupLose popup in new[] { gm.popupLose, gm.popupWin })
        {
            popup.btShop = tabs[(int)TAB.CHEST];
            // Both popups get five day labels and five check marks.
            popup.textDays = Many<Text>(5, "Day", popup.transform);
            popup.checks = Many<Transform>(5, "Check", popup.transform).Select(t => t.gameObject).ToArray();
        }
        PopupMission missions = gm.popupMission;
        missions.listGroup = Groups();
        missions.listMissionPrefabs = new List<Transform>();
        // One reward sprite per TypeReward member.
        missions.listRewardSprites = Sprites(Enum.GetValues(typeof(DALVEREX_BaseGameData.TypeReward)).Length);
        gm.chestInfo.dataAsset = new SkeletonDataAsset[3]; // per chest
        gm.chestInfo.cardImg = Sprites(4);
        gm.popupChestOpen.dataAssets = new SkeletonDataAsset[3];
        gm.popupChestOpen.rareLitySpr = Sprites(3);
        // Six hour slots for the ad boost popup.
        adBoost.popupBoost.activeItem = Many<Transform>(6, "Hour", adBoost.popupBoost.transform).Select(t => t.gameObject).ToArray();
        foreach (Component popup in new Component[] { gm.popupManager, gm.popupChoseManager, gm.popupConfirm, gm.popupManagerDetail,
            gm.popupPurchaseComplete, gm.popupOffline, gm.chestInfo, gm.popupChestOpen, gm.popupLose, gm.popupWin, gm.popupRate,
            gm.popupMonster, gm.popupUpdate, gm.popupMoreSlot, gm.blackEffect, boost.chicken, boost.chickenReward, adBoost.popupBoost,
            candidates.popupMore, daily.rewardView.transform, gm.loadingView.transform })
            popup.gameObject.SetActive(false);

        // Created last, from prefabs Register built; the names are those the spawning code passes,
        // such as UI for coins and GamePool for recycled effects.
        Pool("UI", uiPrefabs);
        Pool("GamePool", gamePrefabs);
        Pool("Mine", minePrefabs);
    }

    // PopupMission's groups: the mission rows in order, each group closed by its main-story row.
    static List<MissionGroup> Groups()
    {
        // Starts with one empty group; a new group opens only once the last holds a MAIN_STORY
        // row. Rows A, B, S (main story), C give [A, B, S] and [C]; no rows leave a single empty
        // group.
        var groups = new List<MissionGroup> { new MissionGroup { listMission = new List<MissionData>() } };
        foreach (DALVEREX_MissionData d in DALVEREX_BaseGameData.Instance.listMissionData)
        {
            if (groups[groups.Count - 1].listMission.Any(x => x.misionType == DALVEREX_BaseGameData.MissionType.MAIN_STORY))
                groups.Add(new MissionGroup { listMission = new List<MissionData>() });
            groups[groups.Count - 1].listMission.Add(new MissionData
            {
                mainID = d.id, require = d.require, number = d.number_reward, rewardType = d.typeReward,
                conditionIndex = d.conditionIndex, conditionType = d.conditionType, misionType = d.missiontType,
            });
        }
        return groups;
    }

    // The pools' prefabs, one per item name the game spawns, and the shop's other packs.
    static void Prefabs()
    {
        RoomUI room = Prefab<RoomUI>("RoomUI");
        // The room panel's views and upgrade button; ArrowCheck1 sits on the button and points
        // back at the panel.
        room.upgradePoints = Make<RectTransform>("UpgradePoints", room.transform).gameObject;
        room.lockView = Make<Image>("LockView", room.transform).gameObject;
        room.emptyView = Make<Image>("EmptyView", room.transform).gameObject;
        room.stopImg = Make<Animator>("StopImg", room.transform).gameObject;
        room.btUpgrade = Make<Image>("BtUpgrade", room.transform);
        ArrowCheck1 arrow = Make<ArrowCheck1>("ArrowCheck1", room.btUpgrade.transform);
        arrow.controller = room;
        arrow.btUpgrade = room.btUpgrade;
        arrow.imgSpr = gray[(int)GameManager.BUTTON_SPRITE.BOX_YELLOW];
        Candidate candidate = Prefab<Candidate>("Candidate");
        PrisonerRequest request = Prefab<PrisonerRequest>("PrisonerRequest");
        request.listIcon = Sprites(3);
        ScoreItem score = Prefab<ScoreItem>("ScoreItem");
        score.spritePosition = Sprites(3); // the top three
        // Each UI prefab is wired on its own, so their fields are filled before the two Drops
        // below.
        uiPrefabs = Wired<Component>(room, candidate, request, score, Prefab<TextDamage>("TextDisplay"), Prefab<TextDamage1>("TextDisplay1"),
            Prefab<CoinEffect>("CoinEffect"), Prefab<CoinEffectCollect>("CoinEffectCollect"), Prefab<TienEffectCollect>("CashEffectCollect"),
            Prefab<HappyEffect>("HappyEffect"), Prefab<MedalEffect>("Medal"), Prefab<ButtonManager>("ManagerPrefab"), Prefab<Mission>("Mission"));
        // References the code sets on each spawn: no objects of their own.
        candidate.controller = Drop(candidate.controller);
        // Drop needs these fields set, which Wired has just done; it destroys each one's object
        // and stores null.
        request.miner = Drop(request.miner);

        Manager manager = Prefab<Manager>("Manager");
        MinerMoving moving = Prefab<MinerMoving>("MinerMoving");
        var game = new List<Component> { manager, Prefab<MinerWorker>("MinerWorker"), moving,
            Prefab<MinerExploder>("MinerKhoan"), Prefab<MovingObj>("Xe"), Prefab<DogController>("Dog"), Model("DogModel"),
            Model("ModelCaptain"), Model("ModelThunder"), Model("ModelGirl1"), Model("ModelGirl2"), Model("ModelGirl3"),
            Model("ModelSanta", typeof(SantaModel)), Model("ModelCommon", typeof(SkeletonMecanim), typeof(SpineAttackmentChange)),
            Model("ModelNormal", typeof(SkeletonMecanim), typeof(SpineAttackmentChange)) };
        // GunModel1 to GunModel3, one per gun level.
        for (int i = 1; i <= 3; i++) game.Add(Prefab<MeshRenderer>("GunModel" + i));
        foreach (string effect in new[] { "TapEffect", "WebEffect", "Explosion", "LevelUp", "SmokePuff" })
        {
            AutoRecycle recycle = Prefab<AutoRecycle>(effect);
            // Each effect is told to return to GamePool, the pool it is created in.
            recycle.poolName = "GamePool";
            game.Add(recycle);
        }
        gamePrefabs = Wired(game.ToArray());
        manager.target = Drop(manager.target);
        // As above: dropped only after Wired has filled them.
        moving.xe = Drop(moving.xe);

        // Each mine's room art, floors and monsters.
        var mine = new List<Component> { Prefab<Transform>("Floor3") };
        for (int i = 0; i < 5; i++)
        {
            // Mine 0's model and enemies carry no suffix: RoomModel, Enemy, EnemyBoss; mine 2 gets
            // RoomModel_2, Enemy2, EnemyBoss2. Floors always carry the suffix, Floor1_0 included.
            RoomView model = Prefab<RoomView>(i == 0 ? "RoomModel" : "RoomModel_" + i);
            model.gunParent = Make<Transform>("Gun", model.transform);
            model.gunView = model.gunParent.gameObject;
            model.gunAnims = Many<Animator>(3, "Gun", model.gunParent); // per gun level
            // All three gun levels start hidden.
            foreach (Animator level in model.gunAnims) level.gameObject.SetActive(false);
            string n = i == 0 ? "" : i.ToString();
            mine.AddRange(new Component[] { model, Prefab<Transform>("Floor1_" + i), Prefab<Transform>("Floor2_" + i), Prefab<Transform>("Floor4_" + i),
                Prefab<Enemy>("Enemy" + n), Prefab<Enemy>("EnemyBoss" + n) });
        }
        minePrefabs = Wired(mine.ToArray());
        // Each pack prefab is named after its type, gets that type and a name label.
        packs = Wired(new[] { ShopItem.ItemType.ADVANCE_PACK, ShopItem.ItemType.GIRL_PACK1, ShopItem.ItemType.GIRL_PACK2, ShopItem.ItemType.GIRL_PACK3 }
            .Select(t => { ShopItem p = Prefab<ShopItem>(t.ToString()); p.itemType = t; return Named(p); }).ToArray());
    }

    static void Pool(string name, Component[] prefabs)
    {
        SpawnPool pool = PoolManager.Pools.Create(name);
        // One pool per name, with a PrefabPool for each prefab's transform.
        foreach (Component prefab in prefabs) pool.CreatePrefabPool(new PrefabPool(prefab.transform));
    }

    // A guardian, dog or gun model: a mesh with its animator.
    static Component Model(string name, params Type[] more)
    {
        Animator anim = Prefab<Animator>(name);
        // A mesh renderer is added beside the animator, then any extra component types in order.
        anim.gameObject.AddComponent<MeshRenderer>();
        foreach (Type t in more) anim.gameObject.AddComponent(t);
        return anim;
    }

    static ShopItem Item(ShopItem.ItemType type, Transform parent)
    {
        // Named after its type, as Prefabs names the pack prefabs.
        ShopItem item = Make<ShopItem>(type.ToString(), parent);
        item.itemType = type;
        return Named(item);
    }

    // A pack's name label, as its prefab holds it: COIN_PACK1 -> "Coin Pack 1".
    static T Named<T>(T item) where T : ShopItem
    {
        item.textName = Make<Text>("textName", item.transform);
        // Each digit gets an underscore before it, the name splits at underscores, and each piece
        // keeps its first letter and lowercases the rest: DOG_PACK gives Dog Pack.
        item.textName.text = string.Join(" ", Regex.Replace(item.itemType.ToString(), @"\d", "_$0").Split('_').Select(w => w[0] + w.Substring(1).ToLower()));
        return item;
    }

    // A label that UICustomLocalize fills in the current language.
    static void Label(string key, Transform parent)
    {
        // The object is named after its key, so Show prints such a label as a path ending in that
        // key.
        Make<Text>(key, parent).gameObject.AddComponent<UICustomLocalize>().key = key;
    }

    static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name);
        // false keeps local values, so the child sits at its parent's origin; a null parent leaves
        // a root object.
        go.transform.SetParent(parent, false);
        // Active state is set before AddComponent, so on an inactive object the component's Awake
        // waits until it is switched on.
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    static T[] Many<T>(int count, string name, Transform parent) where T : Component
    {
        // Named with their index: Tab0 to Tab4.
        return Enumerable.Range(0, count).Select(i => Make<T>(name + i, parent)).ToArray();
    }

    // A prefab root (out of the scene, so nothing on it wakes) carrying T, named as the pools and
    // Resources know it.
    static T Prefab<T>(string name) where T : Component
    {
        return EngineHost.Prefab(new GameObject(name)).AddComponent<T>();
    }

    static T Drop<T>(T c) where T : Component
    {
        // Destroys the whole object holding c at once, not just the component; the null return is
        // meant to be stored back into the field.
        UnityEngine.Object.DestroyImmediate(c.gameObject);
        return null;
    }

    // Each prefab wired on its own.
    static T[] Wired<T>(params T[] prefabs) where T : Component
    {
        // One Wire call per prefab, not one for the set.
        foreach (T p in prefabs) EngineHost.Wire(p.gameObject);
        return prefabs;
    }

    static Sprite[] Sprites(int count)
    {
        // Fresh blank sprites; a count of 0 gives an empty array.
        return Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();
    }
}
