/*
 * Manages the AI enemies among this object's children and keeps their AI on only while the group's
 * sensor detects a Rhino character. Awake collects children that have an AIDecisionCtrl and
 * positive life. OnEnable subscribes to each enemy's Death and to the sensor's found and lost
 * events, then sets the AI to match the current detection. Each sensor event re-checks for a
 * Rhino, and a dying enemy is removed from the list and unsubscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using ZalveLor.Sensors;
using UnityEngine;

public class EnemyGroup : MonoBehaviour
{
    public PlayerSensor playerSensor;

    private List<PlayerController> _enemies;
    private bool _aiEnabled;

    public List<PlayerController> Enemies
    {
        get { return _enemies; }
    }

    public Int32 AliveEnemies
    {
        get { return _enemies.Count(p => p.life > 0); }
    }

    private void Awake()
    {
        RefreshEnemies();
    }

    private void OnEnable()
    {
        foreach (PlayerController p in _enemies)
        {
            p.Death += OnEnemyDeath;
        }

        playerSensor.PlayerFound += OnPlayerFound;
        playerSensor.PlayerLost += OnPlayerLost;

        // SetAi is called directly rather than through CheckIfRhinos. This forces the enemies' AI
        // and sensor objects to match the sensor, whatever state they were left in.
        SetAi(Rhinos.Any());
    }

    private void OnDisable()
    {
        foreach (PlayerController p in _enemies)
        {
            p.Death -= OnEnemyDeath;
        }

        playerSensor.PlayerFound -= OnPlayerFound;
        playerSensor.PlayerLost -= OnPlayerLost;
    }

    /// <summary>
    /// Death handlers are attached only in OnEnable, to whatever list exists at that moment.
    /// </summary>
    public void RefreshEnemies()
    {
        _enemies = GetComponentsInChildren<PlayerController>().Where(IsValidEnemy).ToList();
    }

    private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
    {
        CheckIfRhinos();
    }

    private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
    {
        CheckIfRhinos();
    }

    /// <summary>
    /// This acts only on a change. AI turns off when the last Rhino leaves detection and turns on
    /// when one appears, and repeated events with no change do nothing.
    /// </summary>
    private void CheckIfRhinos()
    {
        bool hasRhino = Rhinos.Any();

        if (_aiEnabled && !hasRhino)
        {
            SetAi(false);
        }
        else if (!_aiEnabled && hasRhino)
        {
            SetAi(true);
        }
    }

    /// <summary>
    /// Each enemy's AIDecisionCtrl GameObject and every PlayerSensor GameObject under it are
    /// toggled, including inactive ones because of the true flag. The new state is recorded
    /// afterwards.
    /// </summary>
    private void SetAi(bool setEnabled)
    {
        if (!setEnabled)
        {
            foreach (PlayerController enemy in _enemies)
            {
                AIDecisionCtrl ai = enemy.GetComponentInChildren<AIDecisionCtrl>(true);
                ai.gameObject.SetActive(false);
                PlayerSensor[] sensors = enemy.GetComponentsInChildren<PlayerSensor>(true);

                foreach (PlayerSensor sensor in sensors)
                {
                    sensor.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            foreach (PlayerController enemy in _enemies)
            {
                AIDecisionCtrl ai = enemy.GetComponentInChildren<AIDecisionCtrl>(true);
                ai.gameObject.SetActive(true);
                PlayerSensor[] sensors = enemy.GetComponentsInChildren<PlayerSensor>(true);

                foreach (PlayerSensor sensor in sensors)
                {
                    sensor.gameObject.SetActive(true);
                }
            }
        }

        _aiEnabled = setEnabled;
    }

    /// <summary>
    /// Because the dead enemy leaves the list here, OnDisable's unsubscribe loop no longer visits
    /// it.
    /// </summary>
    private void OnEnemyDeath(PlayerController e)
    {
        _enemies.Remove(e);
        e.Death -= OnEnemyDeath;
    }

    private IEnumerable<PlayerController> Rhinos
    {
        // The query is built fresh on each access, so every use reads the sensor's current
        // detectedPlayers.
        get { return playerSensor.detectedPlayers.Where(player => player.character == PlayerController.Character.Rhino); }
    }

    private Boolean IsValidEnemy(PlayerController player)
    {
        Boolean hasAi = player.GetComponentInChildren<AIDecisionCtrl>(true) != null;
        Boolean isAlive = player.life > 0;

        return hasAi && isAlive;
    }
}
