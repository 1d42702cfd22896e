/*
 * Spawns a pooled popup under the scene's UIComboIndicatorsManager each time the sibling
 * ComboController raises ComboStep. The popup gets the sentence collection, a random offset inside
 * spawnArea and the offending player. The subscription is added in OnEnable and removed in
 * OnDisable. The gizmo draws the spawn area around the parent player.
 */
using System;
using ZalveLor;
using UnityEngine;

[RequireComponent(typeof(ComboController))]
public class ComboControllerUI : MonoBehaviour
{
    public GameObject screenPopupPrefab;
    public Rect spawnArea;
    public ComboSentencesCollection sentences;

    private ComboController _cm;
    private UIComboIndicatorsManager _comboIndicatorsManager;
    public PlayerController PlayerCtrl { get; private set; }

    void Awake()
    {
        PlayerCtrl = GetComponentInParent<PlayerController>();
    }

    void OnEnable()
    {
        _cm = GetComponent<ComboController>();
        _comboIndicatorsManager = FindObjectOfType<UIComboIndicatorsManager>();

        // ComboStep fires only on hit counts that are multiples of the controller's
        // registrationFrequency, not on every hit.
        _cm.ComboStep += OnComboStep;
    }

    void OnDisable()
    {
        _cm.ComboStep -= OnComboStep;
    }

    void OnComboStep(ComboStepEventArgs e)
    {
        // With no prefab or no indicators manager in the scene, the step is skipped silently.
        if (screenPopupPrefab == null || _comboIndicatorsManager == null)
            return;

        GameObject popup = PoolManager.instantiate(screenPopupPrefab);
        // Passing false keeps the popup's local layout instead of its world position when it is
        // re-parented.
        popup.transform.SetParent(_comboIndicatorsManager.transform, false);

        UIComboMoveIndicatorCtrl ctrlPopup = popup.GetComponentInChildren<UIComboMoveIndicatorCtrl>();
        // Init runs before the collection, offset and target are assigned, and the animation plays
        // last.
        ctrlPopup.Init();

        ctrlPopup.ComboSentencesCollection = sentences;
        ctrlPopup.Offset = GetRandomSpawnPoint();
        ctrlPopup.target = e.offender;
        ctrlPopup.PlayAnimation();
    }

    Vector2 GetRandomSpawnPoint()
    {
        // Each axis is drawn independently. With x from -1 to 1 and y from 0 to 2, a result could
        // be (0.3, 1.7).
        return new Vector2()
        {
            x = UnityEngine.Random.Range(spawnArea.min.x, spawnArea.max.x),
            y = UnityEngine.Random.Range(spawnArea.min.y, spawnArea.max.y)
        };
    }

    void OnDrawGizmosSelected()
    {
        PlayerController pc = GetComponentInParent<PlayerController>();

        // The rectangle's bottom edge sits at world height zero and its top edge at the player's
        // height plus spawnArea.max.y, both at the player's z.
        Vector3 a = new Vector3()
        {
            x = pc.transform.position.x + spawnArea.min.x,
            y = 0,
            z = pc.transform.position.z
        };

        Vector3 b = new Vector3()
        {
            x = pc.transform.position.x + spawnArea.max.x,
            y = 0,
            z = pc.transform.position.z
        };

        Vector3 c = new Vector3()
        {
            x = pc.transform.position.x + spawnArea.min.x,
            y = pc.transform.position.y + spawnArea.max.y,
            z = pc.transform.position.z
        };

        Vector3 d = new Vector3()
        {
            x = pc.transform.position.x + spawnArea.max.x,
            y = pc.transform.position.y + spawnArea.max.y,
            z = pc.transform.position.z
        };

        Gizmos.color = Color.green;
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(a, c);
        Gizmos.DrawLine(c, d);
        Gizmos.DrawLine(d, b);
        Gizmos.color = Color.white;
    }
}
