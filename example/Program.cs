// Does the host's part, Unity's and Photon's: plays the scene from typed lines and prints what a player sees.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

SnakeContorller snake = Scene.Build();
CrossPromo promo = Object.FindObjectOfType<CrossPromo>();
Text typed = GameObject.Find("AutoType").GetComponent<Text>();
string line;
// Reads one command per line until input ends; the ?. carries the null at end of input past Trim,
// so the loop stops.
while ((line = Console.ReadLine()?.Trim()) != null) {
  string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
  // Escape is held for exactly one frame and then let go, so the next command starts with it
  // released.
  if (line == "esc") {
    Input.held.Add("Escape");
    Engine.Frame();
    Input.held.Remove("Escape");
  } else if (line == "pause") {
    // Each active GameObject has one Transform, so every active object gets
    // OnApplicationPause(true) once, straight away and outside any frame.
    foreach (Transform t in Object.FindObjectsOfType<Transform>()) t.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
  } else if (line is "show" or "go" or "close") {
    // "show" calls showZalrefenAds; "go" and "close" become goPromoGame and closePromoGame.
    promo.SendMessage(line == "show" ? "showZalrefenAds" : line + "PromoGame");
  } else if (line.StartsWith("type ")) {
    typed.GetComponent<ZalrefenAutoType>().typeText(typed, line[5..]);
  } else if (words.Length is 3 or 4 && float.TryParse(words[0], out float h) && float.TryParse(words[1], out float v)
      && int.TryParse(words[^1], out int frames) && (words.Length == 3 || words[2] == "q")) {
    Input.axes["Horizontal"] = h;
    Input.axes["Vertical"] = v;
    if (words.Length == 4) Input.held.Add("Q"); else Input.held.Remove("Q");
    for (int i = 0; i < frames; i++) Engine.Frame();
  } else {
    Console.WriteLine("wrong line, skipped: " + line);
    // Skips the status print for a line that did nothing.
    continue;
  }
  Console.WriteLine(!snake ? "snake gone" : $"snake at {snake.transform.position} angle {snake.Angle:F1} speed {snake.speed} running {snake.running}"
    + $" parts {snake.bodyParts.Count} glow {snake.bodyParts.Any(p => p.FindChild("Glow").gameObject.activeSelf)}");
  // Prefab templates are out of the scene list, so only spawned food is counted.
  Console.WriteLine($"food {Object.FindObjectsOfType<Transform>().Count(t => t.tag == "Food")}"
    + $" | board: {string.Join(", ", Object.FindObjectOfType<WorldTextManager>().txtName.Where(t => t.enabled).Select(t => t.text))}"
    + $" | menu shown {Object.FindObjectOfType<MainMenu>().menu.activeSelf} | controls at {Object.FindObjectOfType<controls>().transform.position}");
  Console.WriteLine($"promo: canvas {promo.transform.parent.GetComponent<Canvas>().enabled}, image {GameObject.Find("PromoImage").GetComponent<RawImage>().texture?.name}"
    + $", text \"{GameObject.Find("PromoText").GetComponent<Text>().text}\", close {promo.btnClose?.activeSelf == true} | typed \"{typed.text}\"");
}
