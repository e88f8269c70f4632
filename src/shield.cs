/*
 * Rotates the shield each frame; once its shieldBall children bring shieldCount to zero, it clears
 * the shield slot and destroys itself.
 */
using UnityEngine;

public class shield : MonoBehaviour
{
    [SerializeField] float speedRotation;
    [HideInInspector] public int shieldCount = 4;
    GameManager game;

    void Start()
    {
        game = GameManager.instance;
    }

    
    void Update()
    {
        transform.Rotate(0, 0, speedRotation * Time.deltaTime);
        if(shieldCount <= 0)
        {
            game.closePower_slots("shield");
            Destroy(this.gameObject);
        }
    }
}
