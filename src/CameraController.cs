using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : MonoBehaviour {

    [SerializeField]
    Transform m_character;

    [SerializeField]
    Vector3 m_offset;



	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // The offset is fixed in world space. The camera follows position only, never rotation.
        transform.position = m_character.position + m_offset;
	}
}
