using UnityEngine;

public class Button : MonoBehaviour
{
    public GameObject door;
    public Animator anim;
    private Vector3 doorPlacement;
    private bool open;
    
    /// <summary>
    /// The door's closed position is read once at Start. All later movement is relative to it.
    /// </summary>
    private void Start() {doorPlacement = door.transform.position;}
    void Update()
    {//door gets up and button animation on start and down on exit
        if (open)
        {
            anim.SetBool("Pressed", true);
            // Only y is animated, while x and z stay pinned to the start position. At 10 units per
            // second the 3-unit rise takes 0.3 s.
            door.transform.position = new Vector3(doorPlacement.x, Mathf.MoveTowards(door.transform.position.y, doorPlacement.y + 3, Time.deltaTime * 10), doorPlacement.z);
        }
        else
        {
            anim.SetBool("Pressed", false);
            door.transform.position = new Vector3(doorPlacement.x, Mathf.MoveTowards(door.transform.position.y, doorPlacement.y, Time.deltaTime * 10), doorPlacement.z);
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Crate")
        {//if player or crate is on the button it jumps to open state
            open = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Crate")
        {//if player or crate goes off the button jumps to closed state
            open = false;
        }
    }
}
