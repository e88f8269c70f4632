using UnityEngine;

/// <summary>
/// An enemy's shield. pBullet turns solid near it, bounces off and wears it down.
/// </summary>
public class enemyShield : MonoBehaviour
{
    [SerializeField] float life;

    public void setHit(float value)
    {
        life -= value;
        if (life <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
