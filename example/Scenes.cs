using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

// The build's scenes, as Build Settings hold them: 0 the menu, 1 and 2 a level. Each builder makes what the
// scene's saved data would: objects, components, tags, layers and serialized fields.
public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes.Add(Menu);
        Engine.Scenes.Add(Level);
        Engine.Scenes.Add(Level);
    }

    private static void Menu()
    {
        new GameObject("Menu").AddComponent<MenuUIHandler>();
        new GameObject("Main Camera").AddComponent<Camera>();
    }

    // Left to right on a floor whose top is y = 0: wall, spike, start, ladder, coin, enemy, three keys, puzzle
    // button, exit, puzzle spike, fourth key, jelly zone behind a low wall, right wall.
    private static void Level()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var music = new GameObject("Music");
        new GameObject("ScenePersist").AddComponent<ScenePersist>();
        var keyCamera = new GameObject("Key Camera");
        var keyCameraAnimator = keyCamera.AddComponent<Animator>();
        keyCamera.SetActive(false);

        Box("Ground", 10.5f, -0.5f, 51f, 1f, "Ground");
        Box("Wall", -14f, 10f, 1f, 20f, "Ground");
        var hazards = new GameObject("Hazards");
        Box("Spike", -5f, 0.25f, 0.6f, 0.5f, "Spike", parent: hazards.transform);
        Box("Ladder", 2.5f, 3f, 1f, 6f, "Climbing", true);
        Box("Coin", 5f, 1f, 0.5f, 0.5f, trigger: true).AddComponent<CoinPickUp>().Set("pickUp", Clip("coin"));
        var enemy = Box("Enemy", 9f, 0.5f, 1f, 1f, "Enemy");
        enemy.AddComponent<EnemyBehavior>().Set("enemyAnimation", enemy.AddComponent<Animator>());
        Box("Enemy Top", 9f, 1.1f, 1f, 0.2f, trigger: true, parent: enemy.transform)
            .AddComponent<JumpDetect>().Set("jumpBounce", Clip("bounce"));
        foreach (float x in new[] { 12f, 13.5f, 15f }) Box("Key", x, 1f, 0.5f, 0.5f, trigger: true).tag = "Key";

        var fourthKey = Box("Key", 22.5f, 1f, 0.5f, 0.5f, trigger: true);
        fourthKey.tag = "Key";
        fourthKey.SetActive(false);
        var puzzleButton = Box("Puzzle Button", 17f, 0.1f, 1f, 0.2f);
        puzzleButton.AddComponent<SpriteRenderer>();
        puzzleButton.AddComponent<PuzzleButton>().Set("targetKey", fourthKey)
            .Set("spike", Box("Puzzle Spike", 21f, 0.25f, 0.6f, 0.5f, "Spike"))
            .Set("keyCameraAnimator", keyCameraAnimator).Set("animatorBoolName", "showPuzzleKey");
        puzzleButton.SetActive(false);
        var exit = Box("Level Exit", 19f, 1f, 1f, 2f, trigger: true);
        exit.AddComponent<LevelExit>();
        exit.SetActive(false);

        // The low wall keeps the jellies in and lets bullets over; the zone reaches the player left of it.
        var zone = Box("Jelly Zone", 29f, 2f, 10f, 4f, trigger: true);
        zone.AddComponent<JellyActivate>();
        Box("Low Wall", 25f, 0.25f, 0.4f, 0.5f, "Ground");
        Box("Right Wall", 35f, 10f, 1f, 20f, "Ground");
        var jellies = new[] { 28f, 31f }.Select(x =>
        {
            var jelly = Box("Jelly", x, 0.4f, 0.8f, 0.8f, "Enemy", parent: zone.transform);
            jelly.AddComponent<Rigidbody2D>();
            jelly.AddComponent<JellyMovement>().Set("enemySprite", jelly.AddComponent<SpriteRenderer>()).enabled = false;
            return jelly;
        }).ToArray();
        new GameObject("Green Button").AddComponent<GreenButton>().Set("greenButton", puzzleButton).Set("jellyEnemy", jellies);

        var bullet = Box("Bullet", 0f, 0f, 0.2f, 0.2f);
        bullet.tag = "bullet";
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.AddComponent<Bullet>();
        // A prefab, not a scene object: only its copies act.
        bullet.SetActive(false);

        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0f, 1f, 0f);
        player.AddComponent<Rigidbody2D>().gravityScale = 3f;
        var capsule = player.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(1f, 2f);
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        var input = player.AddComponent<InputSystem>();
        var collision = player.AddComponent<PlayerCollision>().Set("playerCollider", capsule)
            .Set("wallCheck", Child(player.transform, "Wall Check", 0.5f, 0f));
        var health = player.AddComponent<PlayerHealth>().Set("Music", music).Set("deathSound", Clip("death"));
        var movement = player.AddComponent<PlayerMovement>().Set("wallJumpForce", new Vector2(2f, 12f));
        input.Set("collision", collision).Set("ph", health).Set("jumpSound", Clip("jump")).Set("player", movement);
        player.AddComponent<PlayerAnimation>();
        player.AddComponent<BulletBehavior>().Set("gun", Child(player.transform, "Gun", 0.6f, -0.3f))
            .Set("bullet", bullet).Set("bulletSound", Clip("shot"));
        var keys = player.AddComponent<KeyCollect>().Set("win", exit).Set("hazards", hazards)
            .Set("keyCameraAnimator", keyCameraAnimator).Set("animatorBoolName", "showExit");

        // The counters are the session's children, so they persist with it.
        var session = new GameObject("Game Session");
        session.AddComponent<GameSession>().Set("player", keys)
            .Set("livesText", Child(session.transform, "Lives", 0f, 0f).gameObject.AddComponent<TextMeshProUGUI>())
            .Set("keysText", Child(session.transform, "Keys", 0f, 0f).gameObject.AddComponent<TextMeshProUGUI>())
            .Set("gameOver", new AudioClip("game over", 1.5f));
    }

    private static AudioClip Clip(string name) => new AudioClip(name, 0.5f);

    // A box collider of width by height centred at (x, y), on a layer, as a trigger, under a parent.
    private static GameObject Box(string name, float x, float y, float width, float height, string layer = null,
        bool trigger = false, Transform parent = null)
    {
        var box = new GameObject(name);
        box.transform.SetParent(parent);
        box.transform.position = new Vector3(x, y, 0f);
        if (layer != null) box.layer = LayerMask.NameToLayer(layer);
        var collider = box.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return box;
    }

    private static Transform Child(Transform parent, string name, float x, float y)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent);
        child.localPosition = new Vector3(x, y, 0f);
        return child;
    }

    // A scene's saved data sets serialized fields; here reflection does.
    private static T Set<T>(this T target, string field, object value)
    {
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
