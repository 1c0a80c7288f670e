/*
 * Selects the set button once, in Awake, when the object first wakes; unlike Menu, later
 * re-enables don't reselect it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnDisablePanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_currentButton = null;

    private void Awake()
    {
        EventSystem.current.SetSelectedGameObject(m_currentButton);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
