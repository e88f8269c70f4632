/*
 * A laser beam that widens toward an x scale of 1 while on, and each frame damages the first
 * enemy-layer collider within 30 units ahead. After setLaserOff, it narrows back down and destroys
 * itself. The particle transform copies the beam's scale every frame.
 */
using UnityEngine;

public class pLaser : MonoBehaviour
{
    public LayerMask enemyLayer;
    public Transform particle;
    float sizeX;
    bool laserOn = true;

    void Start()
    {
        transform.localScale = new Vector3(0, 30, 1);
        laserOn = true;
    }

    void Update()
    {
        RaycastHit2D check = Physics2D.Raycast(transform.position, transform.up, 30, enemyLayer);

        if (check && laserOn)
        {
            lifeEnemy life = check.collider.gameObject.GetComponent<lifeEnemy>();
            // Deals 1 damage every frame the target stays in the beam, so damage per second rises
            // with frame rate.
            life.setHit(1);
        }


        if (laserOn)
        {
            // At 2 units per second, the beam reaches full width in half a second.
            sizeX = Mathf.MoveTowards(sizeX, 1, 2 * Time.deltaTime);
        }
        else
        {
            sizeX = Mathf.MoveTowards(sizeX, 0, 2 * Time.deltaTime);
        }

        // Removal waits until the beam has closed, about half a second after it is switched off
        // from full width.
        if(!laserOn && sizeX <= .01f)
        {
            Destroy(this.gameObject);
        }

        transform.localScale = new Vector3(sizeX, 30, 1);
        particle.localScale = new Vector3(sizeX, 30, 1);
    }

    public void setLaserOff()
    {
        laserOn = false;
    }
}
