using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene and prefabs, built in code as Unity would load them. Art is blank placeholders.
/// </summary>
public static class Scene {
  public static SnakeContorller Build () {
    Engine.Clear();
    PhotonNetwork.playerName = "Player";
    new GameObject("Main Camera") { tag = "MainCamera" };
    new GameObject("_Manager");
    Text[] names = Enumerable.Range(0, 4).Select(i => new GameObject("Name" + i).AddComponent<Text>()).ToArray();
    foreach (Text name in names) name.enabled = false;
    new GameObject("Scoreboard").AddComponent<WorldTextManager>().txtName = names;

    GameObject tail = Engine.Prefab(new GameObject("Tail") { tag = "Tail" });
    tail.AddComponent<SnakeBody>();
    new GameObject("Glow").transform.parent = tail.transform;
    tail.transform.FindChild("Glow").gameObject.SetActive(false);
    GameObject[] food = Enumerable.Range(0, 4).Select(i => Engine.Prefab(new GameObject("Food" + i) { tag = "Food" })).ToArray();
    GameObject[] death = Enumerable.Range(0, 2).Select(i => Engine.Prefab(new GameObject("Death" + i))).ToArray();

    return Snake("Player", true, Vector3.zero, tail.transform, food, death);
  }

  static SnakeContorller Snake (string name, bool mine, Vector3 position, Transform tail, GameObject[] food, GameObject[] death) {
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
      Transform part = Object.Instantiate(tail, position - head.transform.up * i, Quaternion.identity);
      part.GetComponent<SnakeBody>().head = head.transform;
      snake.bodyParts.Add(part);
    }
    return snake;
  }
}
