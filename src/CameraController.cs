/*
 * Moves this object toward a target, shakes the camera and fades a full-screen image in and out.
 * Other scripts reach it through the static instance set in Awake. shake and flash only set state
 * or start a coroutine. Update then applies a random shake offset each frame until the shake
 * duration has passed, and resets the offset to zero once it stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public static CameraController instance;
    [SerializeField] private Camera mCamera;

    private bool shaking;
    private float shakeAmplitude, shakeDuration, time;

    [SerializeField] private Image flash_img;
    private bool waitFlash;
    private Color flashColor = Color.white;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (shaking)
        {
            // The offset goes on the camera's localPosition, while fallow moves this object's
            // transform, so shake and follow act on separate transforms.
            mCamera.transform.localPosition = Random.insideUnitSphere * shakeAmplitude;
            ShakeTime();
        }
        else
        {
            mCamera.transform.localPosition = Vector2.zero;
        }
    }

    public void fallow(Vector2 target, float minDistance)
    {
        float distance = Vector2.Distance(target,this.transform.position);
        Vector3 tg = new Vector3(target.x, target.y, this.transform.localPosition.z);
        // Moves at 9 units per second, and only while farther than minDistance, which leaves a
        // dead zone around the target; z is kept from the current position.
        if(distance > minDistance) this.transform.position = Vector3.MoveTowards(this.transform.position, tg, 9 * Time.deltaTime);
    }

    public void flash()
    {
        if (!waitFlash)
        {
            StartCoroutine(FlashTime());
        }
    }

    IEnumerator FlashTime()
    {
        waitFlash = true;
        // Alpha rises by 10 per second, so the fade-in takes about 0.1 s, holds for 0.1 s and
        // fades out the same way; waitFlash blocks new flashes until the fade-out ends.
        while(flashColor.a < 1)
        {
            flashColor.a += 10f * Time.deltaTime;
            flash_img.color = flashColor;
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);

        while (flashColor.a > 0)
        {
            flashColor.a -= 10f * Time.deltaTime;
            flash_img.color = flashColor;
            yield return null;
        }
        waitFlash = false;
    }

    public void shake(float amplitude, float duration)
    {
        // A running shake is replaced only by a stronger one, and the amplitudes add up: 0.5
        // followed by 0.8 shakes at 1.3, with the new duration and a reset timer.
        if (!shaking || amplitude > shakeAmplitude)
        {
            shaking = true;
            shakeAmplitude += amplitude;
            shakeDuration = duration;
            time = 0f;
        }
    }

    private void ShakeTime()
    {
        time += Time.deltaTime;
        if (time >= shakeDuration)
        {
            time = 0f;
            shakeAmplitude = 0f;
            shaking = false;
        }
    }
}
