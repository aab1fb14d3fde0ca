/*
 * Lets the player add or remove gray blocks under the mouse, with Tab switching between inject and
 * disintegrate modes. Each frame the mouse's world x is joined with the injector's starting y and
 * z. Four downward raycasts start from there: one against layer 8 finds the target block. Three
 * against layer 9, at the mouse x and half a unit to each side, check that nothing on that layer
 * lies below. The active tool follows the mouse while its SidewaysMovement is off. A left click
 * spawns or destroys a block only when all three layer-9 rays hit nothing.
 */
using UnityEngine;

public class IDController : MonoBehaviour
{
    [SerializeField] private GameObject grayBlock;
    [SerializeField] private GameObject injector;
    [SerializeField] private GameObject disintegrator;
    [SerializeField] private GameObject injectIndicator;
    [SerializeField] private GameObject disintIndecator;

    /// <summary>
    /// Fixed height and depth captured from the injector at Start. Update writes them over the
    /// mouse's y and z so the tools slide only horizontally.
    /// </summary>
    private float posY;
    private float posZ;

    private bool injecting;

    int blockLayerMask;
    int playerLayerMask;
    void Start()
    {
        // Starts in inject mode with only the inject indicator shown.
        injecting = true;
        injectIndicator.SetActive(injecting);
        disintIndecator.SetActive(!injecting);
        
        posY = injector.transform.position.y;
        posZ = injector.transform.position.z;

        // Bit masks for layers 8 and 9, so each raycast only sees colliders on its layer.
        blockLayerMask = 1 << 8;
        playerLayerMask = 1 << 9;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            injecting = !injecting;
            injectIndicator.SetActive(injecting);
            disintIndecator.SetActive(!injecting);
        }

        // Camera.main must exist or this line throws every frame.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.y = posY;
        mousePos.z = posZ;

        Vector3 mouseLeft = mousePos;
        mouseLeft.x -= .5f;
        Vector3 mouseRight = mousePos;
        mouseRight.x += .5f;

        // Rays point straight down with no length limit, so each returns the first collider of its
        // layer beneath that x.
        RaycastHit2D hit = Physics2D.Raycast(mousePos, -Vector2.up, Mathf.Infinity, blockLayerMask);
        RaycastHit2D hitLeft = Physics2D.Raycast(mouseLeft, -Vector2.up, Mathf.Infinity, playerLayerMask);
        RaycastHit2D hitMid = Physics2D.Raycast(mousePos, -Vector2.up, Mathf.Infinity, playerLayerMask);
        RaycastHit2D hitRight = Physics2D.Raycast(mouseRight, -Vector2.up, Mathf.Infinity, playerLayerMask);

        if (injecting)
        {
            // Disabling SidewaysMovement stops it from pulling the injector back to its follow
            // offset, so the mouse position set below sticks. Meanwhile the idle tool resumes
            // following.
            injector.GetComponent<SidewaysMovement>().enabled = false;
            disintegrator.GetComponent<SidewaysMovement>().enabled = true;
            injector.transform.position = mousePos;

            if (hit.collider != null)
            {
                Vector3 injectIndicatorPos = hit.collider.transform.position;
                // The indicator sits one unit above the hit block's transform, which is also where
                // a new block is spawned.
                injectIndicatorPos.y++;
                injectIndicator.transform.position = injectIndicatorPos;

                // GetMouseButtonDown is true only on the frame the button goes down, so one click
                // spawns at most one block.
                if ((hit.collider.tag == "Gray Block" || hit.collider.tag == "Red Block") && hitLeft.collider == null && hitMid.collider == null && hitRight.collider == null && Input.GetMouseButtonDown(0))
                {
                    // The new block gets the same parent as the block it rests on.
                    Instantiate(grayBlock, injectIndicatorPos, Quaternion.identity, hit.transform.parent);
                }
            }
        }

        else
        {
            disintegrator.GetComponent<SidewaysMovement>().enabled = false;
            injector.GetComponent<SidewaysMovement>().enabled = true;
            disintegrator.transform.position = mousePos;

            if (hit.collider != null)
            {
                Vector3 disintIndecatorPos = hit.collider.transform.position;
                // The indicator moves one unit lower in z, over the block itself rather than above
                // it.
                disintIndecatorPos.z--;
                disintIndecator.transform.position = disintIndecatorPos;

                // Only gray blocks can be destroyed; red blocks can be built on but not removed.
                if (hit.collider.tag == "Gray Block" && hitLeft.collider == null && hitMid.collider == null && hitRight.collider == null && Input.GetMouseButtonDown(0))
                {
                    Destroy(hit.collider.gameObject);
                }
            }
        }
    }
}
