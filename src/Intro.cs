/*
 * Plays a splash: the logo stays hidden for one second, then appears with its sound, and two
 * seconds later the main menu loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class intro : MonoBehaviour
{
    public Image logo;
    public AudioSource m_audio;

    private void Start()
    {
        StartCoroutine(loadScene());
    }

    IEnumerator loadScene()
    {
        logo.enabled = false;
        yield return new WaitForSeconds(1);
        logo.enabled = true;
        m_audio.Play();
        yield return new WaitForSeconds(2);

        SceneManager.LoadScene("MainMenu");
    }
}
