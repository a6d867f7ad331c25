// Stand-in for Unity's UI: the members this game's scripts call.
namespace UnityEngine.UI;

public class Text : Behaviour {
  public string text = "";
}

public class RawImage : Behaviour {
  public Texture texture;
}
