/*
 * A shield orb that damages enemies it touches and reports its own destruction to the parent
 * shield's count.
 */
using UnityEngine;


public class shieldBall : MonoBehaviour
{
    int life = 2;

    void Update()
    {
        if(life <= 0)
        {
            GetComponentInParent<shield>().shieldCount--;
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            collision.GetComponent<lifeEnemy>().setHit(5f);
            // Life starts at 2, so a single enemy contact destroys an undamaged ball.
            life -= 5;
        }

    }

    public void setHit(int hit)
    {
        life -= hit;
    }
}
