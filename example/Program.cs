// Does the host's part, Unity's and Photon's: plays the scene from typed lines and prints what a player sees.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

SnakeContorller snake = Scene.Build();
string line;
while ((line = Console.ReadLine()) != null) {
  string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
  if (line.Trim() == "esc") {
    Input.held.Add("Escape");
    Engine.Frame();
    Input.held.Remove("Escape");
  } else if (line.Trim() == "pause") {
    foreach (Transform t in Object.FindObjectsOfType<Transform>()) t.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
  } else if (words.Length is 3 or 4 && float.TryParse(words[0], out float h) && float.TryParse(words[1], out float v)
      && int.TryParse(words[^1], out int frames) && (words.Length == 3 || words[2] == "q")) {
    Input.axes["Horizontal"] = h;
    Input.axes["Vertical"] = v;
    if (words.Length == 4) Input.held.Add("Q"); else Input.held.Remove("Q");
    for (int i = 0; i < frames; i++) Engine.Frame();
  } else {
    Console.WriteLine("wrong line, skipped: " + line);
    continue;
  }
  Console.WriteLine(!snake ? "snake gone" : $"snake at {snake.transform.position} angle {snake.Angle:F1} speed {snake.speed} running {snake.running}"
    + $" parts {snake.bodyParts.Count} glow {snake.bodyParts.Any(p => p.FindChild("Glow").gameObject.activeSelf)}");
  Console.WriteLine($"food {Object.FindObjectsOfType<Transform>().Count(t => t.tag == "Food")}"
    + $" | board: {string.Join(", ", Object.FindObjectOfType<WorldTextManager>().txtName.Where(t => t.enabled).Select(t => t.text))}");
}
