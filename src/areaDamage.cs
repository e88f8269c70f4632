/*
 * Each physics step, finds one enemy-layer collider within radius of this object and deals it 0.25
 * damage through lifeEnemy.
 */
using UnityEngine;

public class areaDamage : MonoBehaviour
{
    [SerializeField] float radius;
    [SerializeField] LayerMask enemyLayer;

    private void FixedUpdate()
    {
        Collider2D check = Physics2D.OverlapCircle(transform.position, radius, enemyLayer);
        if (check)
        {
            check.GetComponent<lifeEnemy>().setHit(0.25f);
        }
    }
}
