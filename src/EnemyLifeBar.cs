/*
 * Shows an enemy life bar with its face icon. InstantiateBar sizes the bar from the player's
 * current life and shows theNothing for five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyLifeBar : MonoBehaviour {
    public float Multiplyer;
    public float horizontal;
    
    public Image lifeBar;
    public Image icon;

    public GameObject theNothing;

    public void InstantiateBar(Sprite charFace, PlayerController player) {

        StartCoroutine(TimeOn());

        // Width scales with current life: with Multiplyer 2 and life 50 the width is 100, and the
        // height is taken from horizontal.
        lifeBar.rectTransform.sizeDelta = new Vector2(Multiplyer * player.life, horizontal);

        icon.sprite = charFace;
    }
	
    IEnumerator TimeOn() {

        theNothing.SetActive(true);

        yield return new WaitForSeconds(5.0f);

        theNothing.SetActive(false);
    }
}
