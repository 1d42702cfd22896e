/*
 * Hides an objective by deactivating its object and collapsing its bar. The bar's Image transform
 * gets x scale 0 while y and z stay 1, so the bar keeps its height but shows no width.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

[ActionCategory("ZalveLor/Story")]
public class HideObjective : FsmStateAction {
    public FsmGameObject objective;
    
    public FsmGameObject bar;
    
    public override void Reset() {
        objective = null;
        bar = null;
    }

    public override void OnEnter() {
        objective.Value.SetActive(false);
        
        Image barImage = bar.Value.GetComponent<Image>();
        barImage.transform.localScale = new Vector3(0f, 1f, 1f);
        
        Finish();
    }
}
