/*
 * Editor asset pairing a barrel's name, model prefab and FSM template.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BarrelArchetype", menuName = "ZalveLor/Archetypes/Barrel Archetype", order = 0)]
public class BarrelArchetype : ScriptableObject
{
    public string name;

    public GameObject model;

    public FsmTemplate fsm;
}
