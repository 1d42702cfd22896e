/*
 * Reacts to hits reported by a child ComboController. It raises combo-length achievement events,
 * then applies two thresholds: reaching maintenanceModeHits adds rage points once, and reaching
 * lockModeHits turns on lock mode for a counted number of seconds. The handlers are attached in
 * OnEnable and removed in OnDisable. Both passed flags reset when a combo ends, and the lock flag
 * also resets when lock mode is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{
    public class AdrenalineCtrl : BaseBehaviour {
  public int maintenanceModeHits;
  public float maintenanceAdrenalineIncrease;

  public int lockModeHits;
  public float lockModeDuration;

  public int currentLockModeCounter;

  private ComboController _comboCtrl;

  private bool _maintenanceModePassed;
  private bool _lockModePassed;

  private Coroutine _lockModeDisabler;

  void Awake() {
    _comboCtrl = GetComponentInChildren<ComboController>();
  }

  void OnEnable() {
    _comboCtrl.ComboHit += OnComboHit;
    _comboCtrl.ComboEnded += OnComboEnded;
  }

  void OnDisable() {
    _comboCtrl.ComboHit -= OnComboHit;
    _comboCtrl.ComboEnded -= OnComboEnded;
  }

  void OnComboHit(object sender, ComboStepEventArgs e) {
    // The three ranges don't overlap, so each hit raises at most one tier. That tier fires again
    // on every hit inside its range.
    if (e.hitCounter >= 30 && e.hitCounter < 70) {
      EventsManager.TriggerEvent(SteamAchievementsManager.SteamUserStatsNames.COMBO_30_HITS_DONE, null);
      GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_30_HITS_COMBO);
    } else if (e.hitCounter >= 70 && e.hitCounter < 100) {
      EventsManager.TriggerEvent(SteamAchievementsManager.SteamUserStatsNames.COMBO_70_HITS_DONE, null);
      GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_70_HITS_COMBO);
    } else if (e.hitCounter >= 100) {
      EventsManager.TriggerEvent(SteamAchievementsManager.SteamUserStatsNames.COMBO_100_HITS_DONE, null);
      GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_100_HITS_COMBO);
    }

    // Because of the else-if, the lock threshold is checked only on hits where the maintenance
    // branch is skipped. If one hit crosses both thresholds, lock mode waits for the next hit.
    if (e.hitCounter >= maintenanceModeHits && !_maintenanceModePassed) {
      _maintenanceModePassed = true;
      _comboCtrl.AddRagePoints(maintenanceAdrenalineIncrease);
    } else if (e.hitCounter >= lockModeHits && !_lockModePassed) {
      _lockModePassed = true;
      // Truncates the float duration. For example, 5.8 becomes 5 one-second ticks.
      currentLockModeCounter = (int)lockModeDuration;
      _comboCtrl.EnableLockMode();

      // Stops any countdown still running from an earlier lock, so only the new one will end it.
      if (_lockModeDisabler != null) {
        StopCoroutine(_lockModeDisabler);
        _lockModeDisabler = null;
      }
      _lockModeDisabler = StartCoroutine(LateDisableLockmode());
    }
  }

  void OnComboEnded(object sender, ComboStepEventArgs e) {
    _maintenanceModePassed = false;
    _lockModePassed = false;
  }

  /// <summary>
  /// Decrements the public counter once per scaled second. Changing the counter from outside
  /// lengthens or shortens the lock.
  /// </summary>
  IEnumerator LateDisableLockmode() {
    while (currentLockModeCounter > 0) {
      yield return new WaitForSeconds(1);
      currentLockModeCounter--;
    }

    DisableLockMode();
  }

  /// <summary>
  /// Also called when the countdown reaches zero. Besides leaving lock mode, it resets the hit
  /// counter, ends the combo and clears the rage level.
  /// </summary>
  public void DisableLockMode() {
    _comboCtrl.DisableLockMode();
    _lockModePassed = false;
    _lockModeDisabler = null;
    currentLockModeCounter = 0;
    _comboCtrl.ResetCounter();
    _comboCtrl.EndCombo();
    _comboCtrl.ResetRageLevel();
  }
}

}
