using UnityEngine;
using Xunit;

public class GameTests {
  static void Play (int frames) {
    for (int i = 0; i < frames; i++) Engine.Frame();
  }

  [Fact]
  public void BothAxesTurnTheSnakeWhichMovesAndTheCameraFollows () {
    SnakeContorller snake = Scene.Build();
    Input.axes["Horizontal"] = 1;
    Input.axes["Vertical"] = 1;
    Play(5);
    Vector3 start = snake.transform.position;
    Play(50);
    Assert.Equal(-45, snake.Angle, 3);
    Vector3 position = snake.transform.position;
    Assert.Equal(2.83f, position.x - start.x, 2);
    Assert.Equal(2.83f, position.y - start.y, 2);
    Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
    Assert.Equal(position.x, camera.x, 2);
    Assert.Equal(-10, camera.z, 3);
  }
}
