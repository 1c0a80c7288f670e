using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Variant detector that also tracks every figure currently inside the trigger.
/// </summary>
public class GhostDetector2 : MonoBehaviour
{
    [SerializeField]
    private bool m_isPlayer1 = false; //If the player is the P1
    [SerializeField]
    private bool m_isPlayer2 = false; //If the player is the P2

    private Ghost m_actualGhost = null;

    private List<Ghost> ListOfGhosts = new List<Ghost>();

    Controller m_controller;

    Color m_colorPlayer;

    private void Start()
    {
        m_controller = GetComponent<Controller>(); //Get the current controller (depending if this script is in the player 1 or player 2 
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
            m_actualGhost = other.GetComponent<Ghost>(); 
            // A figure entering twice is added twice, and Remove drops only one entry per exit.
            ListOfGhosts.Add(other.gameObject.GetComponent<Ghost>()); //Adding the ghost to the list of ghosts while it is inside the Player sphere

            other.GetComponent<Ghost>().UpdateTargetColor(m_colorPlayer); //Changing the color of the ghosts according to their detection by the players
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Ghost")
        {
            // Reverting happens only for figures found in the list, so an exit without a matching
            // entry leaves the colour alone.
            other.GetComponent<Ghost>().SetChange(false); //The ghost is no available to change it's color because it's not in a Player detection
            if(ListOfGhosts.Contains(other.gameObject.GetComponent<Ghost>()))
            {
                other.GetComponent<Ghost>().UpdateTargetColor(m_colorPlayer, true); //The ghost doesn't have the info about the Players and get back to it's neutral color
                ListOfGhosts.Remove(other.gameObject.GetComponent<Ghost>()); //Remove the ghost from the list of ghosts while it leaves the detection of the player
                if(ListOfGhosts.Count == 0) //If the list of ghosts is empty
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the last figure entered is reverted here, not everything still in the list.
    /// </summary>
    private void OnDisable() //In case that the player is deactivated while detecting a ghost
    {
        if(m_actualGhost != null)
        {
            m_actualGhost.UpdateTargetColor(m_colorPlayer, true);
            m_actualGhost.SetChange(false);
        }
    }
}
