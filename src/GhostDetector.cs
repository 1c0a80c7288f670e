using UnityEngine;

/// <summary>
/// Player trigger that tints figures in the player's colour on entry and reverts unfinished tints
/// on exit.
/// </summary>
public class GhostDetector : MonoBehaviour
{
    [SerializeField]
    private float m_contactTime = 0;

    [SerializeField]
    private bool m_isPlayer1 = false; //If the player is the P1
    [SerializeField]
    private bool m_isPlayer2 = false; //If the player is the P2

    private Ghost m_actualGhost = null;

    Controller m_controller;

    Color m_colorPlayer;

    private void Start()
    {
        m_controller = GetComponent<Controller>(); //Get the current controller (depending if this script is in the player 1 or player 2 
        // Player 1 paints red and player 2 blue; with neither flag set the colour stays at its
        // default of all zeros.
        if(m_isPlayer1)
        {
            m_colorPlayer = Color.red;
        }
        else if (m_isPlayer2)
        {
            m_colorPlayer = Color.blue;
        }
    }

    private void Update()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Ghost")
        {
            // Only the latest figure entered is remembered, so OnDisable reverts that one alone.
            m_actualGhost = other.GetComponent<Ghost>();
            other.GetComponent<Ghost>().SetChange(true);
            other.GetComponent<Ghost>().UpdateTargetColor(m_colorPlayer);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Ghost")
        {
            // The revert must come before SetChange so the figure still sees the blend in
            // progress.
            other.GetComponent<Ghost>().UpdateTargetColor(m_colorPlayer, true);
            other.GetComponent<Ghost>().SetChange(false);
        }
    }

    private void OnDisable() //In case that the player is deactivated while detecting a ghost
    {
        if(m_actualGhost != null)
        {
            m_actualGhost.UpdateTargetColor(m_colorPlayer, true);
            m_actualGhost.SetChange(false);
        }
    }
}
