using System.Collections;
using UnityEngine;

/// <summary>
/// A gun under the ship's shooter point. The ship calls shoot() on every gun each frame while the
/// right stick is pushed, and only the gun whose myID is the ship's weaponsID fires.
/// </summary>
public class pWeapon : MonoBehaviour
{
    public string myID;
    [SerializeField] GameObject projectile;
    [SerializeField] float fireRate;
    // A shot fans its projectiles evenly across spreadAngle, e.g. 5 across 40 degrees are 10 apart.
    [SerializeField] int projectileCount = 1;
    [SerializeField] float spreadAngle;
    [SerializeField] int maxAmmo;
    [SerializeField] Sprite icon;
    [SerializeField] Color iconColor = Color.white;
    int ammo;
    bool loaded = true, fired;
    pLaser laser;

    void Update()
    {
        // The beam is switched off in the first frame the laser gun is not fired, or not selected.
        if (laser && !fired)
        {
            laser.setLaserOff();
            laser = null;
        }
        fired = false;
    }

    public void shoot()
    {
        if (playerController.instance.weaponsID != myID) return;
        fired = true;
        if (!loaded) return;

        if (projectile.GetComponent<pLaser>())
        {
            // The laser gun keeps one beam as its child while it is fired.
            if (!laser)
            {
                GameObject beam = Instantiate(projectile, transform.position, transform.rotation);
                beam.transform.parent = transform;
                laser = beam.GetComponent<pLaser>();
            }
        }
        else
        {
            for (int i = 0; i < projectileCount; i++)
            {
                GameObject spawn = Instantiate(projectile, transform.position, transform.rotation);
                if (projectileCount > 1) spawn.transform.Rotate(0, 0, spreadAngle * i / (projectileCount - 1) - spreadAngle / 2);
            }
        }

        // The base gun "B" never runs out; the others fall back to it at 0.
        if (myID != "B")
        {
            ammo--;
            if (ammo <= 0) playerController.instance.weaponsID = "B";
        }
        GameManager.instance.setWeapon_slot(icon, iconColor, ammo, maxAmmo);
        StartCoroutine(reload());
    }

    public void setAmmo()
    {
        ammo = maxAmmo;
        GameManager.instance.setWeapon_slot(icon, iconColor, ammo, maxAmmo);
    }

    IEnumerator reload()
    {
        loaded = false;
        yield return new WaitForSeconds(fireRate);
        loaded = true;
    }
}
