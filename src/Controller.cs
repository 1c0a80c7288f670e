/*
 * Drives one player's character each frame from input axes and buttons whose names end in
 * MyPlayer, so several players can share one scene. Start looks up the two torch objects and hides
 * them, and Update then moves and turns the character and shows at most one torch while a fire
 * button is held.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{
    [SerializeField]
    float m_speed;

    [SerializeField]
    float m_rotation;

    [SerializeField]
    Transform m_mainCamera;

    GameObject m_shortTorch;

    GameObject m_longTorch;

    [SerializeField]
    GhostDetector m_ghostDetector;

    [SerializeField]
    GhostDetector2 m_ghostDetector2;
        
    public Animator anim;

    public int MyPlayer = 1;

    // Use this for initialization
    void Start ()
    {
        m_ghostDetector = GetComponent<GhostDetector>();

        m_ghostDetector2 = GetComponent<GhostDetector2>();

        // Requires a child named Cylinder holding a LongTorch child; if either is missing this
        // throws and the torches are never set up.
        m_longTorch = transform.Find("Cylinder").transform.Find("LongTorch").gameObject;

        m_shortTorch = transform.Find("Cylinder").transform.Find("ShortTorch").gameObject;

        m_longTorch.SetActive(false);

        m_shortTorch.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
        Movement(m_speed, m_rotation);

        Torch(MyPlayer);
    }

    void Movement(float speed, float rotation)
    {
        //movement
        float h = Input.GetAxis("Horizontal" + MyPlayer);

        float v = Input.GetAxis("Vertical" + MyPlayer);

        if(h == 0 && v == 0)
        {
            anim.SetBool("IsWalking", false);
        }
        else
        {
            anim.SetBool("IsWalking", true);
        }

        // Moves along the character's own axes, so forward follows its current yaw; speed is in
        // units per second.
        transform.Translate(h * speed * Time.deltaTime, 0, v * speed * Time.deltaTime);

        float tV = Input.GetAxis("VerticalR" + MyPlayer);

        float tH = Input.GetAxis("HorizontalR" + MyPlayer);

        var camforw = m_mainCamera.InverseTransformDirection(new Vector3(tH, 0, tV));

        Vector3 forward = m_mainCamera.transform.rotation * new Vector3(tH, 0, tV);

        var lookPoint = transform.position + Vector3.ProjectOnPlane(forward, Vector3.up).normalized;

        var localLookPoint = transform.InverseTransformDirection(lookPoint);
   

        transform.rotation = Quaternion.LookRotation(camforw, Vector3.up);

        float rad = Mathf.Atan2(tH, tV);

        // This yaw is the one that stays. Stick right gives 90 degrees and stick up gives 0. A
        // released stick gives Atan2(0,0)=0.
        this.transform.rotation = Quaternion.Euler(0, rad*Mathf.Rad2Deg, 0);
    }

    void Torch(int MyPlayer)
    {
        // Fire1 is checked first, so holding both buttons shows the long torch.
        if (Input.GetButton("Fire1Player" + MyPlayer))
        {
            m_longTorch.SetActive(true);
            m_shortTorch.SetActive(false);

        }
        else if (Input.GetButton("Fire2Player" + MyPlayer))
        {
            m_longTorch.SetActive(false);
            m_shortTorch.SetActive(true);
        }

       

        // On the frame either button is released both torches go off, even if the other is still
        // held; on the next frame the held button turns its torch back on.
        if (Input.GetButtonUp("Fire1Player" + MyPlayer) || Input.GetButtonUp("Fire2Player" + MyPlayer))
        {

            m_longTorch.SetActive(false);
            m_shortTorch.SetActive(false);
        }

        
    }
}
