using UnityEngine;

public class FallOff : MonoBehaviour
{
  public GameObject tpPos;
  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  /// <summary>
  /// Any Player entering is moved to tpPos. Its velocity is left unchanged.
  /// </summary>
  private void OnTriggerEnter(Collider other)
  {//if players go off the map they fall down and when they enter the trigger they get teleported to the specific location
    if (other.gameObject.tag == "Player")
    {
      other.transform.position = tpPos.transform.position;
    }
  }
}
