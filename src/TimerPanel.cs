using UnityEngine;

/// <summary>
/// Hides its own object after five seconds and turns on m_panel as it does.
/// </summary>
public class TimerPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_panel = null;

    private float m_timer = 5.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        m_timer -= Time.deltaTime;
        if(m_timer <= 0)
        {
            gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Any disable, including deactivating a parent or unloading the scene, shows m_panel too.
    /// </summary>
    private void OnDisable()
    {
        m_timer = 5.0f;
        m_panel.SetActive(true);
    }
}
