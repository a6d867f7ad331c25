using UnityEngine;

/// <summary>
/// A tail piece: follows the one ahead of it in its head's bodyParts, or the head for the first.
/// </summary>
public class SnakeBody : MonoBehaviour {
  public Transform head;
  private Vector3 velocity;

  void FixedUpdate () {
    SnakeContorller snake = head.GetComponent<SnakeContorller>();
    int index = snake.bodyParts.IndexOf(transform);
    Transform ahead = index > 0 ? snake.bodyParts[index - 1] : head;
    transform.position = Vector3.SmoothDamp(transform.position, ahead.position, ref velocity, snake.bodyPartOverTimeFollow);
  }
}
