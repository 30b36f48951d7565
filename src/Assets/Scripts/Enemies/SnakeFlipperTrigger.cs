/*
 * When a collider tagged Snake enters, calls OnFlipper on that object's EnemySnake component.
 */
using UnityEngine;

public class SnakeFlipperTrigger : MonoBehaviour
{

    private EnemySnake _snake;

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Snake")
        {
            _snake = col.GetComponent<EnemySnake>();

            _snake.OnFlipper();
        }
    }

}
