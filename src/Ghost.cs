/*
 * Moves the ghost between checkpoints with a NavMeshAgent and fades its material colour toward a
 * target set by UpdateTargetColor. Each time the fade settles on the target, the settled colour
 * goes once to GameManager.ScoreUpdate, and the flag that stops repeat calls resets as soon as a
 * new fade starts.
 */
using UnityEngine;
using UnityEngine.AI;

public class Ghost : MonoBehaviour
{
    [SerializeField]
    private Renderer rend = null;

    [SerializeField]
    private float m_colorChangeSpeed = 0;

    [SerializeField]
    private Color m_baseColor; //Base color for the material

    /// <summary>
    /// Last colour the fade fully reached; UpdateTargetColor falls back to it when a change is cut
    /// short.
    /// </summary>
    [SerializeField]
    private Color m_defaultColor;

    private Color m_targetColor; //Final color we want after changing

    private Color m_lerpColor;//Lerp result between the actual and the target color

    private Material mat;

    private bool m_isChanging = false; //If the ghosts are in the detection of a Player

    private bool m_isPlayer1 = false;
    private bool m_isPlayer2 = false;

    float colorTimer;

    NavMeshAgent agent;

    GameManager m_gameManager;

    bool ScoreAdded = false;

    private void Start()
    {
        mat = rend.material;
        m_gameManager = FindObjectOfType<GameManager>();

        m_baseColor = mat.color; //At the start, the base color is the neutral color
        m_defaultColor = mat.color;
        m_targetColor = mat.color;

        agent = GetComponent<NavMeshAgent>();

        agent.destination = FindObjectOfType<CheckpointsManager>().GetNewCheckpoint().transform.position;
    }

    private void Update()
    {
        Movement();
        if (mat.color != m_targetColor)
        {
            ScoreAdded = false;

            // Lerping from the current colour with a rising timer; since Lerp clamps the timer at
            // 1, the colour matches exactly after at most m_colorChangeSpeed seconds, so a speed
            // of 2 settles within 2 seconds.
            m_lerpColor = Color.Lerp(mat.color, m_targetColor, colorTimer);

            colorTimer += Time.deltaTime / m_colorChangeSpeed;

            mat.color = m_lerpColor;
        }
        else
        {
            m_defaultColor = mat.color;

            if(!ScoreAdded)
            {
                ScoreAdded = true;

                m_gameManager.ScoreUpdate(mat.color);
            }

            colorTimer = 0;
        }
    }

    private void Movement()
    {
        agent.isStopped = false;
        // Waiting for pathPending keeps a freshly set destination from being replaced before its
        // path is computed.
        if (agent.remainingDistance <= agent.stoppingDistance && !agent.pathPending)
        {
            agent.destination = FindObjectOfType<CheckpointsManager>().GetNewCheckpoint().transform.position;
        }
    }

    public void UpdateTargetColor(Color newColor, bool changeOnGoing = false)
    {
        // A cut-short change reverts to the last settled colour, while a finished one keeps its
        // new colour.
        if (changeOnGoing)
        {
            if (mat.color == m_targetColor) { return; }
            else { m_targetColor = m_defaultColor; }
        }
        else
        {
            m_targetColor = newColor;
        }
    }

    public void SetChange(bool isChanging)
    {
        m_isChanging = isChanging;
    }

    public void SetPlayer(bool player1, bool player2)
    {
        m_isPlayer1 = player1;
        m_isPlayer2 = player2;
    }
}
