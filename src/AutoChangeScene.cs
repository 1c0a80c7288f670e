using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoChangeScene : MonoBehaviour {

    [SerializeField]
    private int scene;


    /// <summary>
    /// Seconds of scaled time before the scene is loaded by build index.
    /// </summary>
    float m_timer = 5f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        m_timer -= Time.deltaTime;

        if(m_timer <= 0f)
        {
            SceneManager.LoadScene(scene);
        }
        

	}
}
