/*
 * Builds a fresh game scene in code and returns the player's snake. Build first clears the
 * engine's static lists, so anything from an earlier build is no longer found or run. The tail,
 * food and death templates are kept in static fields by Build and handed to each snake that Snake
 * makes. The rival snake gets Remote, which moves it round in a circle every fixed step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The game's scene and prefabs, built in code as Unity would load them. Art is blank placeholders.
public static class Scene {
  static Transform tail;
  static GameObject[] food, death;

  public static SnakeContorller Build () {
    Engine.Clear();
    PhotonNetwork.playerName = "Player";
    new GameObject("Main Camera") { tag = "MainCamera" };
    var menu = new GameObject("Menu");
    menu.SetActive(false);
    new GameObject("_Manager").AddComponent<MainMenu>().menu = menu;
    // Four markers per i, one on each edge at ±148, give 297 × 4 = 1188 objects, with the corners
    // placed twice; their tag makes Physics.Raycast see them.
    for (int i = -148; i <= 148; i++)
      foreach (Vector3 at in new[] { new Vector3(i, 148, 0), new Vector3(i, -148, 0), new Vector3(148, i, 0), new Vector3(-148, i, 0) })
        new GameObject("Border") { tag = "Finish" }.transform.position = at;
    Text[] names = Enumerable.Range(0, 4).Select(i => new GameObject("Name" + i).AddComponent<Text>()).ToArray();
    // Names start hidden, and only enabled entries count as shown on the board.
    foreach (Text name in names) name.enabled = false;
    new GameObject("Scoreboard").AddComponent<WorldTextManager>().txtName = names;

    // Prefab takes the template out of the scene list, so only the clones made by Instantiate run,
    // are found or are hit.
    tail = Engine.Prefab(new GameObject("Tail") { tag = "Tail" }).transform;
    tail.gameObject.AddComponent<SnakeBody>();
    new GameObject("Glow").transform.parent = tail;
    // Glow is made after Prefab, so it stays in the scene list; being inactive keeps it out of
    // Find and FindObjectsOfType, and every clone copies it switched off.
    tail.FindChild("Glow").gameObject.SetActive(false);
    food = Enumerable.Range(0, 4).Select(i => Engine.Prefab(new GameObject("Food" + i) { tag = "Food" })).ToArray();
    death = Enumerable.Range(0, 2).Select(i => Engine.Prefab(new GameObject("Death" + i))).ToArray();

    var promo = new GameObject("CrossPromo");
    promo.transform.parent = new GameObject("Canvas").AddComponent<Canvas>().transform;
    promo.AddComponent<CanvasGroup>();
    new GameObject("_btn _close").transform.parent = promo.transform;
    new GameObject("PromoImage").AddComponent<RawImage>();
    new GameObject("PromoText").AddComponent<Text>();
    promo.AddComponent<CrossPromo>().crossPromoXMLUrlWeb = "feed/CrossPromoWeb.xml";
    new GameObject("ZalrefenSdk").AddComponent<ZalrefenSdk>().productName = "Block Drop";
    new GameObject("AutoType").AddComponent<ZalrefenAutoType>().gameObject.AddComponent<Text>();
    new GameObject("Controls").AddComponent<controls>().speed = 2;

    Snake("Rival", false, new Vector3(20, 0, 0)).gameObject.AddComponent<Remote>();
    return Snake("Player", true, Vector3.zero);
  }

  // Moves a snake that is not this client's, as its owner's updates would: round and round.
  class Remote : MonoBehaviour {
    void FixedUpdate () {
      // Angle grows by 1 degree a step and the head moves 4 × 0.02 = 0.08 units, so one lap takes
      // 360 steps and covers 28.8 units.
      transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<SnakeContorller>().Angle += 1));
      transform.position += transform.up * 4 * Time.deltaTime;
    }
  }

  static SnakeContorller Snake (string name, bool mine, Vector3 position) {
    var head = new GameObject(name);
    head.transform.position = position;
    head.AddComponent<SpriteRenderer>();
    head.AddComponent<PhotonView>().isMine = mine;
    var minimap = new GameObject("Minimap");
    minimap.transform.parent = head.transform;
    minimap.AddComponent<SpriteRenderer>();
    var snake = head.AddComponent<SnakeContorller>();
    snake.Heads = Enumerable.Range(0, 7).Select(i => new Sprite()).ToArray();
    snake.Minimap = minimap;
    snake.MapIndicator = new Sprite();
    snake.Tail = tail;
    snake.FoodPrefab = food;
    snake.DeathObj = death;
    snake.GrowAtThis = new[] { 2, 4, 7 };
    snake.RayLength = 1;
    snake.speed = 4;
    for (int i = 1; i <= 4; i++) {
      // Parts go 1 to 4 units behind the head along its up; at the player's start they sit at y =
      // -1 to -4.
      Transform part = Object.Instantiate(tail, position - head.transform.up * i, Quaternion.identity);
      part.GetComponent<SnakeBody>().head = head.transform;
      snake.bodyParts.Add(part);
    }
    return snake;
  }
}
