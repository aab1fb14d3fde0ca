/*
 * Drives the car along its local x axis and ends the game when it has been stuck too long. Each
 * physics step, four small circle probes on the block layer record whether a block is at each wall
 * point and whether ground is missing at each edge point. They also keep the position of the block
 * seen by the first wall probe and by the second edge probe. Each frame Update uses these flags to
 * drive on, snap up one step onto the recorded block and drive on, or stop. Stop adds to StopTime,
 * and any call to Move resets it to zero.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
    public GameObject EdgeDetection;
    public GameObject EdgeDetection2;
    public GameObject WallDetection;
    public GameObject WallDetection2;

    private float m_Radius = .02f;

    private Rigidbody2D m_Rigidbody;
    public bool isWall;
    public bool isWall2;
    public bool isEdge;
    public bool isEdge2;
    public float StopTime;

    [SerializeField] private LayerMask m_BlockLayer;
    private Vector3 wallPosition;
    private Vector3 edgePosition;

    public UnityEngine.UI.Text stopTimer;

    public GameObject gameManager;
    public GameObject gameOverMenu;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        // Stops collisions from rotating the body.
        m_Rigidbody.freezeRotation = true;
    }

    private void FixedUpdate()
    {
        Collider2D[] collides = Physics2D.OverlapCircleAll(WallDetection.transform.position, m_Radius, m_BlockLayer);
        isWall = false;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject)
            {
                isWall = true;
                // If several blocks overlap the probe, the last one in the returned array is kept.
                wallPosition = collides[i].transform.position;
            }
        }
        
        collides = Physics2D.OverlapCircleAll(WallDetection2.transform.position, m_Radius, m_BlockLayer);
        isWall2 = false;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject)
            {
                isWall2 = true;
            }
        }

        collides = Physics2D.OverlapCircleAll(EdgeDetection.transform.position, m_Radius, m_BlockLayer);
        // Edge flags are inverted: true means no other block lies under that probe.
        isEdge = true;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject)
            {
                isEdge = false;
            }
        }

        collides = Physics2D.OverlapCircleAll(EdgeDetection2.transform.position, m_Radius, m_BlockLayer);
        isEdge2 = true;
        for (int i = 0; i < collides.Length; i++)
        {
            if (collides[i].gameObject != gameObject)
            {
                isEdge2 = false;
                edgePosition = collides[i].transform.position;
            }
        }
    }

    private void Update()
    {
        // Drives straight on only when no wall is seen and both edge probes find a block.
        if (!isWall && !isWall2 && !isEdge && !isEdge2)
        {
            Move();
        }
        else if (isWall && !isWall2)
        {
            Vector3 temp = transform.position;
            // Snaps half a unit left of and one unit above the detected block. A block at (10, 2)
            // puts the car at (9.5, 3) before this frame's move.
            temp.x = wallPosition.x - .5f;
            temp.y = wallPosition.y + 1f;
            transform.position = temp;
            Move();
        }
        else if (!isWall && !isEdge2 && isEdge)
        {
            // Reached when there is no first wall, the first edge probe finds nothing and the
            // second finds a block. The car snaps relative to that second block in the same way.
            Vector3 temp = transform.position;
            temp.x = edgePosition.x - .5f;
            temp.y = edgePosition.y + 1f;
            transform.position = temp;
            Move();
        }
        else
        {
            // Every other flag combination counts as blocked.
            Stop();
        }
    }

    private void Move()
    {
        // Moves 0.75 units per second, scaled by deltaTime so speed does not depend on frame rate.
        transform.Translate(new Vector3(.75f, 0, 0) * Time.deltaTime);
        StopTime = 0;
        // Rounds to two decimals: 1.2345 s becomes 123.45, rounds to 123 and shows as 1.23.
        stopTimer.text = "Stop Time: " + (Mathf.Round(StopTime * 100) / 100) + "s";
    }

    private void Stop()
    {
        // Once StopTime passes 5 seconds, the game-over menu opens and gameManager is switched
        // off. The label is pinned to 5s instead of the overshoot.
        if (StopTime > 5)
        {
            gameOverMenu.SetActive(true);
            gameManager.SetActive(false);
            stopTimer.text = "Stop Time: 5s";
        }
        else
        {
            StopTime += Time.deltaTime;
            stopTimer.text = "Stop Time: " + (Mathf.Round(StopTime * 100) / 100) + "s";
        }
    }
}
