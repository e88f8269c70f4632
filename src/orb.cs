using UnityEngine;

/// <summary>
/// Pickup of the orb, coin and super orb prefabs. The magnet power draws it to the ship. A coin
/// adds to the saved coins, an orb pushes the arena walls out by its value.
/// </summary>
public class orb : MonoBehaviour
{
    [SerializeField] float value = 1f;
    [SerializeField] float speed;
    [SerializeField] bool coin;
    GameManager game;

    void Start()
    {
        game = GameManager.instance;
    }

    void Update()
    {
        if (game.magnetPower && playerController.instance)
        {
            transform.position = Vector2.MoveTowards(transform.position, playerController.instance.transform.position, speed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (coin)
            {
                game.addCoins();
            }
            else
            {
                game.getOrbs(value);
            }
            Destroy(this.gameObject);
        }
    }
}
