using UnityEngine;

using UnityEngine.SceneManagement;

public class Character : MonoBehaviour
{
    [SerializeField]
    int m_playerNumber;


    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        

    }

    /// <summary>
    /// Player number set in the inspector. This class never changes it.
    /// </summary>
    public int GetPlayer()
    {
        return m_playerNumber;
    }
}
