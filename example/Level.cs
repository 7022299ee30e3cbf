using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using static Build;

/// <summary>
/// The player and the map controller with the prefabs that the shipped maps spawn.
/// </summary>
public static class Level
{
    public static Player Player(Transform scene)
    {
        GameObject go = Go("Player", scene);
        go.layer = PlayerLayer;
        var player = go.AddComponent<Player>();
        player.Rigd = go.AddComponent<Rigidbody2D>();
        GameObject small = Go("Small", go.transform);
        GameObject big = Go("Big", go.transform, false);
        small.layer = big.layer = PlayerLayer;
        player.Colliders = new[] { Box(small, 0.5f, 0.6f, false, 0.3f), Box(big, 0.6f, 1.1f, false, 0.55f) };
        GameObject spine = Go("Spine", go.transform);
        spine.AddComponent<MeshRenderer>();
        player.SpineAnimation = spine.AddComponent<SkeletonAnimation>();
        player.SpineAssets = new[] { new SkeletonDataAsset("PlayerSmall"), new SkeletonDataAsset("PlayerBig") };
        player.Swimbubble = Go("Swimbubble", go.transform).AddComponent<ParticleSystem>();
        player.AnimationName = new PlayerAnimationName
        {
            Run = "run", Stand = "idle", Drif = "drif", Jump = "jump", Die = "die", MoveDown = "move_down", Attack = "attack"
        };
        player.GroundMask = Mask(Platforms);
        player.MonsterLayer = Mask(Monster);
        player.BodyMask = Mask(Obstacle, Monster, Item, Bonus);
        return player;
    }

    public static MapController Map(Transform scene, Camera cam, MeshRenderer bg, ProCamera2DSpeedBasedZoom zoom)
    {
        var map = Go("MapController", scene).AddComponent<MapController>();
        Set(map, "_tilesetInfor", new TilesetInfor { NumRow = 4, NumCol = 4, Padding = 2, TileSize = 64 });
        map.Cam = cam;
        map.CamTransform = cam.transform;
        map.CamSpeedZoom = zoom;
        map.BgMaterial = bg;
        map.BgTextures = new List<Texture>();
        for (int i = 1; i <= 5; i++)
        {
            map.BgTextures.Add(Texture("Background" + i, 256));
        }

        GameObject finish = Go("Finish", scene);
        finish.tag = "Finish";
        finish.layer = Item;
        Box(finish, 0.2f, 4f, true, 2f);
        map.Destination = finish.AddComponent<Destination>();
        map.CheckPoint = Go("CheckPoint", scene, false);
        map.CheckPoint.tag = "CheckPoint";
        map.CheckPoint.layer = Item;
        Box(map.CheckPoint, 0.3f, 2f, true, 1f);
        map.SeaObj = Go("Sea", scene, false);
        map.UnderObj = Go("Under", scene, false);
        GameObject bottom = Go("Bottom", scene);
        bottom.tag = "Fire";
        bottom.layer = Obstacle;
        Box(bottom, 1000f, 1f, true);
        map.Bottom = bottom.transform;

        Transform prefabs = Go("Prefabs", scene, false).transform;
        map.TilePrefab = Prefab("Tile", prefabs);
        map.BoxPrefab = Prefab("Box", prefabs, sprite: false);
        Box(map.BoxPrefab, 0.64f, 0.64f, false);
        map.CoinPrefab = Prefab("Coin", prefabs, "Coin", Item);
        Box(map.CoinPrefab, 0.4f, 0.4f, true);
        map.ScoreObj = Prefab("Score", prefabs, sprite: false);
        Go("Text", map.ScoreObj.transform).AddComponent<TextMesh>();
        map.CoinBonus = Prefab("CoinBonus", prefabs);
        map.HiddenBonusLevel = Prefab("BonusLevel", prefabs, "Untagged", Bonus, false);
        Box(map.HiddenBonusLevel, 0.64f, 0.64f, true);
        map.BoundMonster = Prefab("BoundMonster", prefabs, sprite: false);
        map.BulletExplosion = Prefab("BulletExplosion", prefabs);
        map.BombExplosiveEffect = Prefab("BombExplosion", prefabs);
        map.BreakEffect = Prefab("BreakEffect", prefabs);

        map.PlayerBullet = Prefab("Bullet", prefabs);
        var bullet = map.PlayerBullet.AddComponent<PlayerBullet>();
        Set(bullet, "_collider", Box(map.PlayerBullet, 0.2f, 0.2f, false));
        Set(bullet, "_rigid", map.PlayerBullet.AddComponent<Rigidbody2D>());
        Set(bullet, "_speed", 8f);
        Set(bullet, "_groundMask", (LayerMask)Mask(Platforms));
        Set(bullet, "_monsterMask", (LayerMask)Mask(Monster));

        map.EnemiesObstacle = Prefab("EnemiesObstacle", prefabs, "Obstacle", Obstacle);
        Box(map.EnemiesObstacle, 0.5f, 0.5f, true);
        map.EnemiesObstacle.AddComponent<ObstacleBase>();
        map.Worm = MonsterPrefab<MonsterBase>("Worm", prefabs, 0.6f);
        map.Turtle = MonsterPrefab<Monster2>("Turtle", prefabs, 0.6f);
        map.Turtle.GetComponent<Monster2>().GroundMask = Mask(Platforms);
        map.Boss1 = MonsterPrefab<Boss>("Boss1", prefabs, 1.2f);
        map.Boss2 = MonsterPrefab<Boss>("Boss2", prefabs, 1.2f);
        map.Boss3 = MonsterPrefab<Boss>("Boss3", prefabs, 1.2f);
        map.Boss4 = MonsterPrefab<Boss>("Boss4", prefabs, 1.2f);

        map.BonusBlock = BlockPrefab<BonusBlock>("BonusBlock", prefabs);
        map.HiddenBlock = BlockPrefab<HiddenBlock>("HiddenBlock", prefabs);
        map.DestroyableBlock = BlockPrefab<DestroyBlock>("DestroyableBlock", prefabs);
        map.StandDestroyBlock = Solid("StandDestroyBlock", prefabs, 0.64f, 0.64f);
        map.Trampoline = Solid("Trampoline", prefabs, 0.64f, 0.64f);
        map.PlatformHorizontal = Solid("PlatformHorizontal", prefabs, 1.28f, 0.32f);
        map.PlatformHorizontal.AddComponent<HorizontalPlatform>();
        map.PlatformVertical = Solid("PlatformVertical", prefabs, 1.28f, 0.32f);
        map.PlatformVertical.AddComponent<PlatformBase>().Travel = new Vector3(0, 1.28f, 0);
        map.PlatformMotor = Solid("PlatformMotor", prefabs, 1.28f, 0.32f);
        map.PlatformMotor.AddComponent<PlatformBase>().Travel = new Vector3(1.28f, 0, 0);

        map.MushroomBig = ItemPrefab<Mushroom>("MushroomBig", prefabs, ItemBaseType.MushBig);
        map.MushroomBig.GetComponent<Mushroom>().GroundMask = Mask(Platforms);
        map.MushroomLive = ItemPrefab<ItemBase>("MushroomLive", prefabs, ItemBaseType.MushLive);
        map.FlowerShot = ItemPrefab<ItemBase>("FlowerShot", prefabs, ItemBaseType.Flower);
        map.Star = ItemPrefab<Star>("Star", prefabs, ItemBaseType.Star);
        map.Diamond = ItemPrefab<ItemBase>("Diamond", prefabs, ItemBaseType.Diamond);
        map.Baloon = Prefab("Baloon", prefabs, "Baloon", Item);
        Box(map.Baloon, 0.6f, 0.8f, true);
        return map;
    }

    static GameObject MonsterPrefab<T>(string name, Transform prefabs, float size) where T : MonsterBase
    {
        GameObject go = Prefab(name, prefabs, "Monster", Monster);
        Box(go, size, size, true);
        go.AddComponent<T>();
        return go;
    }

    static GameObject BlockPrefab<T>(string name, Transform prefabs) where T : Block
    {
        GameObject go = Prefab(name, prefabs, "Block", Platforms);
        Box(go, 0.64f, 0.64f, false);
        go.AddComponent<T>();
        return go;
    }

    static GameObject Solid(string name, Transform prefabs, float width, float height)
    {
        GameObject go = Prefab(name, prefabs, "Ground", Platforms);
        Box(go, width, height, false);
        return go;
    }

    static GameObject ItemPrefab<T>(string name, Transform prefabs, ItemBaseType type) where T : ItemBase
    {
        GameObject go = Prefab(name, prefabs, "Item", Item);
        Box(go, 0.5f, 0.5f, true);
        go.AddComponent<T>().Type = type;
        return go;
    }
}
