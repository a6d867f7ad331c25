using UnityEngine;

SnakeContorller snake = Scene.Build();
