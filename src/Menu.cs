/*
 * On each enable, moves the event system's selection to the set button, so navigation starts
 * there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_currentButton = null;

    private void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(m_currentButton);
    }

    // Use this for initialization
    void Start()
    {
    }
}
