// The host: builds the level "World1" and the gift scene "RandomGift" in code, as their scene files
// would, plays them on the engine stand-in and prints what the scripts did.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Engine.scenes["World1"] = World1;
Engine.scenes["RandomGift"] = RandomGift;
Engine.scenes["Levels"] = () => { };
PlayerPrefs.SetString("SelectedWorld", "World");
// The host is outside Engine.Frame, so the load runs at once and the objects that Find looks for
// below already exist. No Start has run yet; that happens in the first frame.
SceneManager.LoadScene("World1");
// GameObject.Find sees only objects that are active in the hierarchy, so anything built inactive
// has to be reached through a parent's transform instead.
var coin = GameObject.Find("Coin");
var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();

Input.keysHeld.Add(KeyCode.LeftArrow);
// Each frame is 0.02 s, so this holds the key for 0.4 s of simulated time.
Frames(20);
Console.WriteLine($"LeftArrow held 20 frames: {tilting.platform.name} at {tilting.platform.GetComponent<Rigidbody2D>().rotation:0.0} degrees");
Input.keysHeld.Clear();
Frames(20);
Console.WriteLine($"released 20 frames: {tilting.platform.name} at {tilting.platform.GetComponent<Rigidbody2D>().rotation:0.0} degrees");
// The printed time comes from Time.timeSinceLevelLoad. After the 40 frames above it reads 0.80 s.
Platforms();

var gravity = GameObject.Find("GravityPlatform");
// This places the coin 0.3 units above the platform's centre. The platform is 0.2 tall, so its top
// is at +0.1.
coin.transform.position = gravity.transform.position + new Vector3(0, 0.3f);
Touch(gravity);
// Touch only sends the contact messages. Anything the scripts do in Update needs the frame that
// follows.
Frames(1);
Console.WriteLine($"gravity platform: coin gravityScale {coin.GetComponent<Rigidbody2D>().gravityScale}, PlatformTilting.gravity {tilting.gravity}, " +
    $"arrows turned {string.Join(", ", Children(GameObject.Find("GravityPlatformStripes")).Select(a => a.transform.eulerAngles.z))}");

var resizeCoin = GameObject.Find("ResizeCoinPlatform");
Console.WriteLine($"resize-coin platform markers before: {string.Join(", ", Children(resizeCoin).Select(m => m.name))}");
coin.transform.position = resizeCoin.transform.position + new Vector3(0, 0.3f);
Touch(resizeCoin);
Frames(1);
Console.WriteLine($"resize-coin platform: coin scale {coin.transform.localScale}, coin sound pitch {GameObject.Find("Sounds").transform.GetChild(0).GetComponent<AudioSource>().pitch:0.00}, " +
    $"markers {string.Join(", ", Children(resizeCoin).Select(m => m.name))}");

// Child 0 of Portal0 is its Exit and child 1 is its Collider, which holds Teleport. The order
// comes from the creation order in World1.
var portal = GameObject.Find("Teleporters").transform.GetChild(0).GetChild(1).gameObject;
coin.transform.position = portal.transform.position;
// The relative velocity (0, -4) travels in both Collision2D objects, one for each side of the
// contact.
Touch(portal, new Vector2(0, -4));
Frames(1);
Console.WriteLine($"teleporter: coin at {coin.transform.position}, velocity {(Vector3)coin.GetComponent<Rigidbody2D>().velocity}");
Platforms();

var piggy = GameObject.Find("Piggy");
coin.transform.position = piggy.transform.position;
// This lets 60 frames (1.2 s) pass with the coin at the piggy before the camera height is read.
Frames(60);
Console.WriteLine($"coin at the bottom: camera at y {Camera.main.transform.position.y:0.00}");
Touch(piggy);
// Panel was built inactive, so Find cannot see it. It is reached as child 0 of the active
// CongratulationsEmpty.
var panel = GameObject.Find("CongratulationsEmpty").transform.GetChild(0).gameObject;
int frames = 0;
// This is a bounded wait. If the panel shows after n frames, frames ends equal to n, because each
// passing check adds one before Engine.Frame runs. If it never shows, the failing 1001st check
// also adds one and frames ends at 1001.
while (!panel.activeSelf && frames++ < 1000)
    Engine.Frame();
// PiggyBank's children are Piggy (0), PiggySounds (1) and UnlockCoin (2). The saved check looks
// for a PlayerPrefs key equal to that sprite's name.
string unlocked = piggy.transform.parent.GetChild(2).GetComponent<SpriteRenderer>().sprite.name;
Console.WriteLine($"piggy bank: won {GameObject.Find("Canvas").GetComponent<ScoreCount>().win}, congratulations shown after {frames} frames, coin key \"{unlocked}\" saved: {PlayerPrefs.HasKey(unlocked)}");
// Next is the panel's child 1, after Text. The host is outside a frame, so a LoadScene made by the
// listener runs at once, and the active scene printed next already reflects it.
panel.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
Console.WriteLine($"Next: scene {SceneManager.GetActiveScene().name} loaded");

SceneManager.LoadScene("RandomGift");
// This one frame runs Start on the new scene's behaviours before the slot is touched.
Frames(1);
var slot = GameObject.Find("Slot2");
// Trigger messages carry the other object's Collider2D instead of a Collision2D.
// GetComponent<Collider2D> finds the coin's CircleCollider2D through its base type.
slot.SendMessage("OnTriggerEnter2D", GameObject.Find("Coin").GetComponent<Collider2D>());
GameObject.Find("Coin").SendMessage("OnTriggerEnter2D", slot.GetComponent<Collider2D>());
Console.WriteLine($"gift slot 2 drew coin {slot.GetComponent<SpriteRenderer>().sprite.name}, key saved: {PlayerPrefs.HasKey(slot.GetComponent<SpriteRenderer>().sprite.name)}");
frames = 0;
// Canvas child 1 is WonPanel, since Title is 0. Canvas is looked up again on every check rather
// than kept.
while (!GameObject.Find("Canvas").transform.GetChild(1).gameObject.activeSelf && frames++ < 1000)
    Engine.Frame();
Console.WriteLine($"gift coin at {slot.transform.position}, scale {slot.transform.localScale.x:0.0}: canvas child 1 shown after {frames} frames");

void Frames(int count)
{
    // At 0.02 s per frame, 50 calls make one simulated second.
    for (int i = 0; i < count; i++)
        Engine.Frame();
}

// This is a snapshot taken by child index and includes inactive children, which Find would miss.
GameObject[] Children(GameObject o) => Enumerable.Range(0, o.transform.childCount).Select(i => o.transform.GetChild(i).gameObject).ToArray();

// A contact that physics would raise, sent to both objects as Unity does.
void Touch(GameObject other, Vector2 relativeVelocity = default)
{
    // The other object gets its message first, then the coin. Each Collision2D describes the
    // object on the opposite side.
    other.SendMessage("OnCollisionEnter2D", new Collision2D(coin, relativeVelocity));
    coin.SendMessage("OnCollisionEnter2D", new Collision2D(other, relativeVelocity));
}

void Platforms()
{
    // OtherPlatforms' children are, in creation order, moving (0), rotating (1), flipping (2) and
    // the ResizablePlatform holder (3). The holder's child 0 is the platform image, and its other
    // children are counted as markers.
    Transform other = GameObject.Find("OtherPlatforms").transform, resizable = other.GetChild(3).GetChild(0);
    Console.WriteLine($"at {Time.timeSinceLevelLoad:0.00} s: moving platform at {other.GetChild(0).position}, rotating platform at {other.GetChild(1).eulerAngles.z:0.0} degrees, " +
        $"flipping platform at {other.GetChild(2).eulerAngles.z:0.0} degrees, resizing platform {resizable.localScale.x:0.000} wide with {other.GetChild(3).childCount - 1} markers, " +
        $"camera at y {Camera.main.transform.position.y:0.00}");
}

// The host's one way to build scene objects. Each call adds the object to Engine.objects, so it
// belongs to whatever scene is being loaded.
static GameObject Make(string name, Transform parent, string tag, Vector3 position, params Type[] components)
{
    var o = new GameObject(name) { tag = tag };
    // The parent is set before the position, and the position setter converts to local space, so
    // the position given is a world position.
    o.transform.parent = parent;
    o.transform.position = position;
    foreach (var type in components)
        typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(o, null);
    return o;
}

// A platform of 2 x 0.2 units.
static GameObject Platform(string name, Transform parent, string tag, Vector3 position, params Type[] components)
{
    // The caller's own components come first, then the body, sprite and box collider.
    var o = Make(name, parent, tag, position, components.Append(typeof(Rigidbody2D)).Append(typeof(SpriteRenderer)).Append(typeof(BoxCollider2D)).ToArray());
    o.GetComponent<SpriteRenderer>().sprite = new Sprite("Platform", new Vector2(20, 2));
    // The sprite is 20 by 2 units and the scale is 0.1, giving 2 by 0.2 world units while every
    // parent keeps scale 1, as all parents here do.
    o.transform.localScale = new Vector3(0.1f, 0.1f, 1);
    return o;
}

static void Sounds(Transform parent, params float[] lengths)
{
    // Sound i is child i, so a script can pick a sound by index. While a clip plays, isPlaying
    // stays true for its length in seconds.
    for (int i = 0; i < lengths.Length; i++)
        Make("Sound" + i, parent, "Untagged", default, typeof(AudioSource)).GetComponent<AudioSource>().clip = new AudioClip(lengths[i]);
}

static void World1()
{
    var canvas = Make("Canvas", null, "Canvas", default, typeof(ScoreCount)).transform;
    // ScoreCount counts this down once groundTouch is set and reloads the scene below 0. That
    // gives 3 s, or 150 frames of 0.02 s.
    canvas.GetComponent<ScoreCount>().time = 3;
    Make("MusicButton", canvas, "Untagged", default, typeof(Button));
    foreach (var name in new[] { "Pause", "Retry", "Menu" })
        Make(name, canvas, "Untagged", default);
    Make("Level", canvas, "Untagged", default, typeof(Text)).GetComponent<Text>().text = "1";
    // 0 coin, 1 teleporter, 2 unused, 3 ground, 4 red, 5 gravity, 6 blue
    Sounds(Make("Sounds", null, "Untagged", default).transform, 0.2f, 0.5f, 0.2f, 0.4f, 0.6f, 0.5f, 0.3f);
    // The MainCamera tag is how Camera.main finds this camera.
    Make("Main Camera", null, "MainCamera", new Vector3(0, 0, -2), typeof(Camera), typeof(CameraFollowCoin)).GetComponent<CameraFollowCoin>().downViewSpace = 2;
    // The ground sits 2 units below the piggy bank.
    Make("Ground", null, "Ground", new Vector3(0, -16), typeof(BoxCollider2D));
    Make("Coin", null, "Player", new Vector3(0, 0.3f), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(PlayerTouch));

    // The tilting platforms are the children of this object: Platform (0) and GravityPlatform (1).
    var platforms = Make("Platforms", null, "Platforms", default, typeof(PlatformTilting)).transform;
    Platform("Platform", platforms, "Untagged", default);
    var gravity = Platform("GravityPlatform", platforms, "Gravity", new Vector3(1, -3), typeof(AddStripes), typeof(ChangeGravity)).GetComponent<ChangeGravity>();
    gravity.coinGravity = -1;
    gravity.changeGravityOnTouch = true;

    // The order in which the children are created fixes the indexes that Platforms() reads.
    var other = Make("OtherPlatforms", null, "OtherPlatforms", default).transform;
    var moving = Platform("MovingPlatform", other, "Untagged", new Vector3(-1, -5), typeof(MovingPlatform)).GetComponent<MovingPlatform>();
    moving.xspeed = moving.yspeed = 2;
    moving.xmoveRange = 1;
    moving.ymoveRange = 0.5f;
    moving.waitAtTopTime = 1;
    Platform("RotatingPlatform", other, "Blue", new Vector3(1, -6), typeof(RotatingPlatform)).GetComponent<RotatingPlatform>().speed = 45;
    var flip = Platform("FlipPlatform", other, "Red", new Vector3(-1, -7), typeof(RestoreRotation), typeof(PlatformSandwitchRotate)).GetComponent<PlatformSandwitchRotate>();
    flip.startTime = 0.2f;
    flip.firstFlipRotation = 90;
    flip.secondFlipDelay = flip.firstFlipDelay = 1;
    // The holder and the image share the world point (1, -8), so the image's local position is
    // zero.
    var resize = Platform("ResizablePlatformImage", Make("ResizablePlatform", other, "Untagged", new Vector3(1, -8)).transform, "Untagged", new Vector3(1, -8), typeof(AddStripes), typeof(ResizePlatform)).GetComponent<ResizePlatform>();
    resize.shrink = resize.alternate = true;
    resize.shrinkSpeed = resize.expandSpeed = 0.05f;
    resize.shrinkLimit = 0.02f;
    resize.expandLimit = 0.1f;
    // This becomes OtherPlatforms' child 4, which Platforms() does not read.
    var resizeCoin = Platform("ResizeCoinPlatform", other, "Untagged", new Vector3(-1, -9), typeof(AddStripes), typeof(ResizeCoin)).GetComponent<ResizeCoin>();
    resizeCoin.newCoinSize = 0.6f;
    resizeCoin.afterTouchNewCoinSize = 1;
    resizeCoin.newSizeOnTouch = true;

    var teleporters = Make("Teleporters", null, "Untagged", default).transform;
    for (int i = 0; i < 2; i++)
    {
        // For i = 0 and 1 the portals land at (-1, -10) and (1, -11).
        var portal = Make("Portal" + i, teleporters, "Untagged", new Vector3(2 * i - 1, -10 - i)).transform;
        // Exit is each portal's child 0, raised 0.5 units and turned 0 degrees for Portal0 and 90
        // degrees for Portal1.
        Make("Exit", portal, "Untagged", portal.position + new Vector3(0, 0.5f)).transform.eulerAngles = new Vector3(0, 0, 90 * i);
        Make("Collider", portal, "Teleporter", portal.position, typeof(Teleport), typeof(BoxCollider2D));
    }

    var bank = Make("PiggyBank", null, "Untagged", new Vector3(0, -14)).transform;
    Make("Piggy", bank, "Untagged", bank.position, typeof(Piggy), typeof(BoxCollider2D));
    Sounds(Make("PiggySounds", bank, "Untagged", bank.position).transform, 0.3f, 1, 1.2f);
    var unlock = Make("UnlockCoin", bank, "Untagged", bank.position, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
    unlock.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/5");
    // The unlock coin starts with its collider disabled.
    unlock.GetComponent<CircleCollider2D>().enabled = false;
    // Panel is CongratulationsEmpty's only child. Its children are Text (0) and Next (1).
    var congratulations = Make("Panel", Make("CongratulationsEmpty", null, "Untagged", default).transform, "Untagged", default);
    Make("Text", congratulations.transform, "Untagged", default, typeof(Text));
    Make("Next", congratulations.transform, "Untagged", default, typeof(Button));
    // The panel starts hidden, which the host's wait loop relies on.
    congratulations.SetActive(false);
}

static void RandomGift()
{
    var canvas = Make("Canvas", null, "Canvas", default, typeof(RandomGift)).transform;
    Make("Title", canvas, "Untagged", default);
    var won = Make("WonPanel", canvas, "Untagged", default);
    // Canvas children are created in the order Title (0), WonPanel (1), RetryPanel (2).
    var retry = Make("RetryPanel", canvas, "Untagged", default);
    foreach (var panel in new[] { won, retry })
    {
        Make("Text", panel.transform, "Untagged", default, typeof(Text));
        Make("Button", panel.transform, "Untagged", default, typeof(Button));
        Make("MenuButton", panel.transform, "Untagged", default, typeof(Button));
        panel.SetActive(false);
    }
    Make("Dots", null, "Untagged", default);
    Make("Coin", null, "Player", new Vector3(0, 4), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(PlayerTouch));
    // For i = 0 to 5 the slots sit at x = -2.5 to 2.5, one unit apart. Slot2 is at (-0.5, -4).
    for (int i = 0; i < 6; i++)
        Make("Slot" + i, null, "Untagged", new Vector3(i - 2.5f, -4), typeof(RandomGiftCoin), typeof(SpriteRenderer), typeof(BoxCollider2D));
}
