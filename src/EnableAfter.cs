/*
 * Start hides target, and a coroutine shows it again after time seconds. If target has a Rhino
 * PlayerController, its actions FSM then receives G_VERTICAL_HAMMER twice, 0.1 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnableAfter : MonoBehaviour
{
  public GameObject target;

  public float time;
  // Start is called before the first frame update
  public void Start()
  {
    // Hiding happens in Start, so target stays inactive from its first frame until the wait ends.
    target.SetActive(false);
    StartCoroutine(delayedEnable());
  }

  private IEnumerator delayedEnable()
  {
    yield return new WaitForSeconds(time);

    target.SetActive(true);

    PlayerController playerCtrl = target.GetComponent<PlayerController>();
    if(playerCtrl != null)
    {
	    if(playerCtrl.character == PlayerController.Character.Rhino)
	    {
		    playerCtrl.actionsFsm.SendEvent("G_VERTICAL_HAMMER");

		    yield return new WaitForSeconds(0.1f);

		    playerCtrl.actionsFsm.SendEvent("G_VERTICAL_HAMMER");
	    }
    }
  }
}
