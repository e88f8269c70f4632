using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score text an enemy leaves where it dies. It removes itself after one second.
/// </summary>
public class DropText : MonoBehaviour
{
    [SerializeField] Text m_text;

    void Start()
    {
        Destroy(this.gameObject, 1f);
    }

    public void setText(string value)
    {
        if (!m_text) m_text = GetComponentInChildren<Text>();
        m_text.text = value;
    }
}
