using System.Collections;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Collectable items manager class script. Used to manage all collectable items for the player.
	/// </summary>
	public class CollectableItemsManager : BaseBehaviour
	{
		/// <summary>
		/// Reference to currently running coin saver.
		/// </summary>
		private Coroutine _coinSaver;
		
		/// <summary>
		/// Reference to currently running bullets saver.
		/// </summary>
		private Coroutine _bulletsSaver;
		
		/// <summary>
		/// Reference to currently running bottles saver.
		/// </summary>
		private Coroutine _bottlesSaver;

		/// <summary>
		/// Reference to currently running life saver.
		/// </summary>
		private Coroutine _lifeSaver;

		/// <summary>
		/// Saves the coins.
		/// </summary>
		/// <param name="coins">Coins.</param>
		public void SaveCoins(int coins)
		{
			// Stop already running coin saver
			if (this._coinSaver != null)
			{
				// Each new request cancels the pending save, so only the last value within 0.5 s
				// is written.
				StopCoroutine(this._coinSaver);
				this._coinSaver = null;
			}

			// Run new coin saver
			this._coinSaver = StartCoroutine(DoSaveCoins(coins));
		}
		
		/// <summary>
		/// Saves the coins after a short delay.
		/// </summary>
		/// <param name="coins">Coins.</param>
		IEnumerator DoSaveCoins(int coins)
		{
			// The delay batches rapid changes. If this component is disabled first, the pending
			// value is never saved.
			yield return new WaitForSeconds(0.5f);
			SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Rhino_Coins, coins);
		}
		
		/// <summary>
		/// Saves the bullets.
		/// </summary>
		/// <param name="bullets">BBullets.</param>
		public void SaveBullets(int bullets)
		{
			// Stop already running bullets saver
			if (this._bulletsSaver != null)
			{
				StopCoroutine(this._bulletsSaver);
				this._bulletsSaver = null;
			}

			// Run new bullets saver
			this._bulletsSaver = StartCoroutine(DoSaveBullets(bullets));
		}
		
		/// <summary>
		/// Saves the bullets.
		/// </summary>
		/// <param name="bullets">Bullets.</param>
		IEnumerator DoSaveBullets(int bullets)
		{
			yield return new WaitForSeconds(0.5f);
			// Bullets are stored under the shotgun shells identifier.
			SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Rhino_ShotgunShells, bullets);
		}

		/// <summary>
		/// Saves the bottles.
		/// </summary>
		/// <param name="full">Full.</param>
		/// <param name="empty">Empty.</param>
		public void SaveBottles(int full, int empty)
		{
			// Stop already running bottles saver
			if (this._bottlesSaver != null)
			{
				StopCoroutine(this._bottlesSaver);
				this._bottlesSaver = null;
			}
			
			// Run new bottles saver
			this._bottlesSaver = StartCoroutine(DoSaveBottles(full, empty));
		}
		
		/// <summary>
		/// Saves the bottles.
		/// </summary>
		/// <param name="full">Full.</param>
		/// <param name="empty">Empty.</param>
		IEnumerator DoSaveBottles(int full, int empty)
		{
			yield return new WaitForSeconds(0.5f);
			// Both counts are saved together after one delay, so they stay consistent with each
			// other.
			SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Rhino_Bottles_Full, full);
			SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Rhino_Bottles_Empty, empty);
		}

		/// <summary>
		/// Saves the player's life.
		/// </summary>
		/// <param name="life">Life.</param>
		public void SavePlayerLife(float life)
		{
			// Stop already running life saver
			if (this._lifeSaver != null)
			{
				StopCoroutine(this._lifeSaver);
				this._lifeSaver = null;
			}
			
			// Run new life saver
			this._lifeSaver = StartCoroutine(DoSaveLife(life));
		}
		
		/// <summary>
		/// Saves the  player's life.
		/// </summary>
		/// <param name="life">Life.</param>
		IEnumerator DoSaveLife(float life)
		{
			yield return new WaitForSeconds(0.5f);
			// Health is stored as a float, unlike the integer counters.
			SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Rhino_Hp, life);
		}
	}
}
