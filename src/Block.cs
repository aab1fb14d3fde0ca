/*
 * Shows or hides two side objects on a block depending on its neighbours. Each physics step probes
 * three tiny circles on the block layer: one over the block and one at each side. The block's own
 * collider is ignored in every probe. A side flag is set only when another block touches that side
 * and nothing sits on top. Update then copies the flags onto the active state of m_Left and
 * m_Right.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public GameObject m_LeftDetection;
    public GameObject m_RightDetection;
    public GameObject m_Top;
    public GameObject m_Left;
    public GameObject m_Right;

    /// <summary>
    /// Probe radius in world units, so a probe finds only colliders within .02 of its point.
    /// </summary>
    private float m_Radius = .02f;
    
    [SerializeField] private bool isLeft;
    [SerializeField] private bool isRight;
    [SerializeField] private bool isTop;

    [SerializeField] private LayerMask m_BlockLayer;

    /// <summary>
    /// Hides both side objects until the physics step and Update have set them from real
    /// neighbours.
    /// </summary>
    private void Awake()
    {
        m_Left.SetActive(false);
        m_Right.SetActive(false);
        isLeft = false;
        isRight = false;
    }

    private void FixedUpdate()
    {
        Collider2D[] collides = Physics2D.OverlapCircleAll(m_Top.transform.position, m_Radius, m_BlockLayer);
        // Assumes a clear top and clears it on any other block found.
        isTop = true;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject)
            {
                isTop = false;
            }
        }

        // The top probe must run before the side probes, because both side loops read isTop.
        collides = Physics2D.OverlapCircleAll(m_LeftDetection.transform.position, m_Radius, m_BlockLayer);
        // Any other block at the side sets the flag while the top is clear; the block's own collider
        // is passed over.
        isLeft = false;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject && isTop)
            {
                isLeft = true;
            }
        }

        collides = Physics2D.OverlapCircleAll(m_RightDetection.transform.position, m_Radius, m_BlockLayer);
        isRight = false;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject && isTop)
            {
                isRight = true;
            }
        }
    }

    private void Update()
    {
        // Sets the active state every frame rather than only on change, so each object always
        // matches its flag.
        if (isLeft)
        {
            m_Left.SetActive(true);
        }
        else
        {
            m_Left.SetActive(false);
        }
        
        if (isRight)
        {
            m_Right.SetActive(true);
        }
        else
        {
            m_Right.SetActive(false);
        }
    }
}
