/*
 * Plays the example scene through Engine and checks what the game scripts do with input, food,
 * collisions, pausing, the cross-promo feed, auto-typing, the scoreboard and the controls. Each
 * test starts with Scene.Build, which resets the static scene, input and coroutines. It then sets
 * Input axes or held keys and steps Engine.Frame through Play. The tests share that static state,
 * so they rely on xUnit running the tests of one class one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
  /// <summary>
  /// Each frame is 0.02 s at timeScale 1, so Play(50) is one second of game time.
  /// </summary>
  static void Play (int frames) {
    for (int i = 0; i < frames; i++) Engine.Frame();
  }

  /// <summary>
  /// Only active objects count, and prefab templates are out of the scene list, so "Food" matches
  /// spawned clones alone.
  /// </summary>
  static Transform[] Named (string prefix) =>
    Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.StartsWith(prefix)).ToArray();

  static bool MenuShown => Object.FindObjectOfType<MainMenu>().menu.activeSelf;

  static T Find<T> (string name) => GameObject.Find(name).GetComponent<T>();

  [Fact]
  public void SnakeStartsThenEitherAxisTurnsItAndItMovesWithTheCameraAndTail () {
    SnakeContorller snake = Scene.Build();
    Input.axes["Horizontal"] = 1;
    Input.axes["Vertical"] = 1;
    Play(5);
    Assert.Contains(snake.GetComponent<SpriteRenderer>().sprite, snake.Heads);
    Assert.Equal(snake.MapIndicator, snake.Minimap.GetComponent<SpriteRenderer>().sprite);
    Assert.Null(Find<SnakeContorller>("Rival").Minimap.GetComponent<SpriteRenderer>().sprite);
    Vector3 start = snake.transform.position;
    Play(50);
    Assert.Equal(-45, snake.Angle, 3);
    Vector3 position = snake.transform.position;
    // Speed 4 for one second on a -45 degree heading moves 4 / √2 ≈ 2.83 along both x and y.
    Assert.Equal(2.83f, position.x - start.x, 2);
    Assert.Equal(2.83f, position.y - start.y, 2);
    Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
    Assert.Equal(position.x, camera.x, 2);
    Assert.Equal(-10, camera.z, 3);
    Input.axes["Vertical"] = 0;
    Play(100);
    Assert.Equal(-90, snake.Angle, 3);
    // At -90 degrees the head moves along +x, so the last part trails behind it.
    Assert.True(snake.bodyParts[3].position.x > position.x);
    Assert.True((snake.bodyParts[0].position - snake.transform.position).magnitude < 1.5f);
  }

  [Fact]
  public void SprintingNeedsMoreThanThreePartsAndDropsOneASecond () {
    SnakeContorller snake = Scene.Build();
    Input.held.Add("Q");
    Play(5);
    Assert.Equal(7, snake.speed);
    Assert.Equal(snake.TailFollowTimeRunning, snake.bodyPartOverTimeFollow);
    Assert.True(snake.bodyParts[0].FindChild("Glow").gameObject.activeSelf);
    Transform last = snake.bodyParts[3];
    // One second of sprinting drops one part, from 4 to 3, and leaves food where the dropped part
    // was; at three parts sprinting ends.
    Play(50);
    Assert.Equal(3, snake.bodyParts.Count);
    Assert.Contains(Named("Food"), f => (f.position - last.position).magnitude < 0.001f);
    Assert.Equal(4, snake.speed);
    Assert.False(snake.running);
    Assert.False(snake.bodyParts[0].FindChild("Glow").gameObject.activeSelf);
  }

  [Fact]
  public void FoodSpawnsFiveUnitsFromTheHeadInsideTheSquareOnly () {
    SnakeContorller snake = Scene.Build();
    // Speed 0 holds the head still, so spawn distances can be measured.
    snake.speed = 0;
    Play(30);
    float[] distances = Named("Food").Select(f => (f.position - snake.transform.position).magnitude).Where(d => d < 9).ToArray();
    Assert.NotEmpty(distances);
    Assert.All(distances, d => Assert.Equal(5, d, 3));
    // x = 200 lies outside the ±148 border, and no food appears near the head there.
    snake.transform.position = new Vector3(200, 0, 0);
    Play(30);
    Assert.DoesNotContain(Named("Food"), f => (f.position - snake.transform.position).magnitude < 9);
  }

  [Fact]
  public void EatingScoresAndGrowsAtEachThresholdUntilTheLast () {
    SnakeContorller snake = Scene.Build();
    snake.SpawnFoodXSecs = 100;
    // These are the counts after each of nine foods: the snake grows on the 2nd, 4th and 7th,
    // matching GrowAtThis { 2, 4, 7 }, and not after that.
    foreach (int parts in new[] { 4, 5, 5, 6, 6, 6, 7, 7, 7 }) {
      // The food goes one unit ahead of the head, within RayLength 1.
      GameObject food = Object.Instantiate(snake.FoodPrefab[0], snake.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
      Play(1);
      Assert.True(!food);
      Assert.Equal(parts, snake.bodyParts.Count);
    }
    Assert.Equal(snake.transform, snake.bodyParts[6].GetComponent<SnakeBody>().head);
    Assert.Equal("Player 9", Find<Text>("Name0").text);
  }

  [Fact]
  public void DiesOnARivalsTailOrTheBorderButPassesItsOwnTail () {
    SnakeContorller snake = Scene.Build();
    Play(1);
    // The head sits one unit below its own last part, facing it, which must not kill it; the rival
    // faces that same part from one unit away.
    snake.transform.position = snake.bodyParts[3].position - new Vector3(0, 1, 0);
    SnakeContorller rival = Find<SnakeContorller>("Rival");
    rival.transform.position = snake.bodyParts[3].position - rival.transform.up;
    Play(1);
    Assert.False(!snake || !rival || MenuShown);
    Transform[] body = snake.bodyParts.ToArray();
    // Facing the rival's last part from one unit away kills the snake and all its parts.
    snake.transform.position = rival.bodyParts[3].position - new Vector3(0, 1, 0);
    Play(1);
    Assert.True(!snake);
    Assert.All(body, part => Assert.True(!part));
    Assert.True(MenuShown);
    Assert.Empty(Object.FindObjectOfType<WorldTextManager>().strPlayers);
    Assert.Equal(8, Named("Death").Length);

    snake = Scene.Build();
    rival = Find<SnakeContorller>("Rival");
    // At y = 146.5 the nearest border marker is at y = 148, so the ray hits at 1.5 - 0.5 = 1.0,
    // within RayLength 1.
    rival.transform.position = snake.transform.position = new Vector3(0, 146.5f, 0);
    snake.bodyParts.Clear();
    Play(1);
    Assert.True(!snake);
    Assert.True(MenuShown);
    Assert.False(!rival.bodyParts[0]);
  }

  [Fact]
  public void EscapeAndApplicationPauseRemoveTheSnake () {
    SnakeContorller snake = Scene.Build();
    Play(1);
    Input.held.Add("Escape");
    Play(1);
    Assert.True(!snake);
    Assert.True(MenuShown);
    snake = Scene.Build();
    Transform[] body = snake.bodyParts.ToArray();
    Play(1);
    // Pause false, or a pause sent to the rival, leaves the player's snake alive.
    snake.SendMessage("OnApplicationPause", false);
    GameObject.Find("Rival").SendMessage("OnApplicationPause", true);
    Assert.False(!snake || MenuShown);
    snake.SendMessage("OnApplicationPause", true);
    Assert.True(!snake);
    Assert.All(body, part => Assert.True(!part));
    Assert.True(MenuShown);
  }

  [Fact]
  public void CrossPromoShowsAnotherGameTypesItsTextThenOpensAndCloses () {
    var output = new StringWriter();
    // Console output is captured so the promo's log lines can be counted and its error found.
    Console.SetOut(output);
    var feed = new XmlDocument();
    feed.Load("feed/CrossPromoWeb.xml");
    for (int i = 0; i < 20; i++) {
      Scene.Build();
      Play(30);
      Object.FindObjectOfType<CrossPromo>().showZalrefenAds();
      Assert.NotEqual("feed/2.png", Find<RawImage>("PromoImage").texture.name);
    }
    Scene.Build();
    Play(30);
    CrossPromo promo = Object.FindObjectOfType<CrossPromo>();
    Canvas canvas = promo.transform.parent.GetComponent<Canvas>();
    // Showing the ad at timeScale 0 sets it back to 1; after the second show and 200 frames it is
    // 0 again.
    Time.timeScale = 0;
    promo.showZalrefenAds();
    Assert.True(canvas.enabled);
    Assert.True(promo.btnClose.activeSelf);
    Assert.Equal(1, Time.timeScale);
    Play(30);
    promo.showZalrefenAds();
    Play(200);
    Assert.Equal(0, Time.timeScale);
    XmlNode game = feed.SelectSingleNode($"games/game[promoText='{Find<Text>("PromoText").text}']");
    Assert.Equal(game["thumbURL"].InnerText, Find<RawImage>("PromoImage").texture.name);
    // Splitting gives the number of occurrences plus one; only the growth after goPromoGame is
    // checked.
    int asked = output.ToString().Split("Loaded following XML").Length;
    promo.goPromoGame();
    Assert.Contains("Opening " + game["Link"].InnerText, output.ToString());
    Assert.False(canvas.enabled);
    Play(2);
    Assert.True(output.ToString().Split("Loaded following XML").Length > asked);
    Assert.Equal(0, promo.GetComponent<CanvasGroup>().alpha);

    Scene.Build();
    promo = Object.FindObjectOfType<CrossPromo>();
    // A missing feed leaves the canvas off and logs "ERROR: ".
    promo.crossPromoXMLUrlWeb = "feed/missing.xml";
    Play(30);
    promo.showZalrefenAds();
    Assert.False(Find<Canvas>("Canvas").enabled);
    Assert.Contains("ERROR: ", output.ToString());
  }

  [Fact]
  public void AutoTypeWritesOneLetterEachPause () {
    Scene.Build();
    Text text = Find<Text>("AutoType");
    Find<ZalrefenAutoType>("AutoType").typeText(text, "xy");
    Play(8);
    // Calling typeText again restarts the text: eight frames in, only "a" shows, then "ab" after
    // six more frames and "abc" within twelve more.
    Find<ZalrefenAutoType>("AutoType").typeText(text, "abc");
    Play(8);
    Assert.Equal("a", text.text);
    Play(6);
    Assert.Equal("ab", text.text);
    Play(12);
    Assert.Equal("abc", text.text);
  }

  [Fact]
  public void ScoreboardAddsRemovesAndScoresNames () {
    Scene.Build();
    WorldTextManager board = Object.FindObjectOfType<WorldTextManager>();
    string[] Shown () => board.txtName.Where(t => t.enabled).Select(t => t.text).ToArray();
    // The second "Bob" adds no entry.
    foreach (string name in new[] { "Ann", "Bob", "Cy", "Bob" }) board.SendMessage("AddNewItem", name);
    Assert.Equal(new[] { "Ann", "Bob", "Cy" }, Shown());
    board.SendMessage("RemoveItem", "Ann");
    Assert.Equal(new[] { "Bob", "Cy" }, Shown());
    board.SendMessage("RemoveItem", "Zed");
    Assert.Equal(new[] { "Bob", "Cy" }, Shown());
    // updateOnlyScore stores 5, and UpdateScore shows it next to Cy alone.
    board.SendMessage("updateOnlyScore", 5);
    board.SendMessage("UpdateScore", "Cy");
    Assert.Equal(new[] { "Bob", "Cy 5" }, Shown());
  }

  [Fact]
  public void ControlsMoveAlongXAndZ () {
    Scene.Build();
    Input.axes["Horizontal"] = 1;
    Input.axes["Vertical"] = 0.5f;
    Play(50);
    Vector3 position = Find<controls>("Controls").transform.position;
    // One second at speed 2: Horizontal 1 gives x = 2 and Vertical 0.5 gives z = 1, not y.
    Assert.Equal(2, position.x, 3);
    Assert.Equal(1, position.z, 3);
  }
}
