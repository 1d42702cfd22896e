/*
 * While the state is active, deactivates the GameObject of every ItemSensor under the player and
 * reactivates them on exit.
 */
using ZalveLor;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System.Collections.Generic;

[ActionCategory("ZalveLor/Player")]
public class DisableItemSensors : PlayerStateAction
{
    private IEnumerable<ItemSensor> itemSensors;

    public override void OnEnter()
    {
        // Stored so OnExit reaches the same sensors; once deactivated, a new search without
        // includeInactive would not find them.
        itemSensors = playerCtrl.GetComponentsInChildren<ItemSensor>();
        foreach (var itemSensor in itemSensors)
        {
            itemSensor.gameObject.SetActive(false);
        }
    }

    public override void OnExit()
    {
        foreach (var itemSensor in itemSensors)
        {
            itemSensor.gameObject.SetActive(true);
        }
    }
}
