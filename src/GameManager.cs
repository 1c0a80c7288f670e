using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one timed round: counts m_gameTime down, then shows the result and reloads scene index 1
/// after m_restart seconds.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField]
    private Text timer_txt = null;
    [SerializeField]
    private Text message_txt = null;
    [SerializeField]
    private float m_gameTime=0;
    [SerializeField]
    private Text scorePlayer1_txt;
    [SerializeField]
    private Text scorePlayer2_txt;

    private float m_restart;

    private int ScoreP1;
    private int ScoreP2;

    private bool inGame = true;

    private void Start()
    {
        scorePlayer1_txt.text = ScoreP1.ToString();
        scorePlayer2_txt.text = ScoreP2.ToString();

        // Seconds the result message stays up before the reload.
        m_restart = 5.0f;
    }

    private void Update()
    {
        // Checked every frame, so once under 20 seconds the timer stays enlarged and red until the
        // scene reloads.
        if(m_gameTime < 20.0f)
        {
            timer_txt.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f); //Make the timer larger
            timer_txt.color = Color.red; //Make the timer red to notify the players that the game will end soon
        }
        // Once inGame is false it stays false, so the countdown never resumes even if m_gameTime
        // were raised again.
        if(m_gameTime > 0 && inGame)
        { 
            m_gameTime -= Time.deltaTime;
        }
        else
        {
            // Clamped to zero so the display never shows a negative time.
            m_gameTime = 0;
            inGame = false;
            if (ScoreP1 == ScoreP2) //If the score is the same
            {
                message_txt.text = "Draw!"; //Let the players know they are draw
                m_restart -= Time.deltaTime; //Start the restart count
                if (m_restart <= 0)
                {
                    SceneManager.LoadScene(1); //Restart the level
                }
            }
            else if (ScoreP1 > ScoreP2) //If the score of the player 1 is higher
            {
                message_txt.text = "Player1 Wins!"; //Let the players know the player 1 has won
                m_restart -= Time.deltaTime; //Start the restart count
                if (m_restart <= 0)
                {
                    SceneManager.LoadScene(1); //Restart the level
                }
            }
            else
            {
                message_txt.text = "Player2 Wins!";                
                m_restart -= Time.deltaTime; //Start the restart count
                if (m_restart <= 0)
                {
                    SceneManager.LoadScene(1); //Restart the level
                }
            }

        }
        // Example: 75.4 seconds gives minutes 1 and seconds 15, shown as "1:15".
        float minutes = Mathf.Floor(m_gameTime / 60);//Changing the timer in to minutes and seconds
        float seconds = Mathf.Floor(m_gameTime % 60);

        timer_txt.text = string.Format("{0:0}:{1:00}", minutes, seconds);//Update the timer in the UI
    }

    /// <summary>
    /// Red counts for player 1 and blue for player 2; any other colour changes no score but still
    /// rewrites both labels.
    /// </summary>
    public void ScoreUpdate(Color color)
    {
        if(color == Color.red)
        {
            ScoreP1++;
        }
        else if(color == Color.blue)
        {
            ScoreP2++;
        }
        // Start writes the bare number, so the "Score: " prefix only appears after the first call.
        scorePlayer1_txt.text = "Score: "+ScoreP1.ToString();
        scorePlayer2_txt.text = "Score: "+ScoreP2.ToString();
    }
}
