/*
 * Extends the rewards popup for level-ups. After the base reward display it shows the before and
 * after levels one-based, then rebuilds two slot lists, one for plane foldings and one for plane
 * textures. An item gets a slot when its unlock condition belongs to the current planet and the
 * unlock check fails at an offset of 0 but passes at the level delta. Each list holds at most
 * maxSlots new slots. Its header and container are shown only when something was added.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.Pooling;
using System;

public class UILevelUpPopup : UIRewardsPopup
{
	[SerializeField]
	TextWrapper levelBeforeTxt;
	[SerializeField]
	TextWrapper levelAfterTxt;
	[SerializeField]
	GameObject newPlane;
	[SerializeField]
	Transform unlockedPlaneList;
	[SerializeField]
	GameObject newtexture;
	[SerializeField]
	Transform unlockedTextureList;
	[SerializeField]
	UIFoldingSlot foldSlotPrefab;
	[SerializeField]
	UITextureSlot textureSlotPrefab;
	[SerializeField]
	int maxSlots = 3;

	public override void ShowWithRewards(long currencyWon, string reasonMessage, Action collectCallback, Action<Action> doubleCallback)
	{
		base.ShowWithRewards(currencyWon, reasonMessage, collectCallback, doubleCallback);
	}

	public void ShowWithLevel(long currencyWon, string reasonMessage, long levelBefore, long levelAfter, Action collectCallback, Action<Action> doubleCallback)
	{
		ShowWithRewards(currencyWon, reasonMessage, collectCallback, doubleCallback);

		levelBeforeTxt.text = (levelBefore + 1).ToString();
		levelAfterTxt.text = (levelAfter + 1).ToString();

        // Clean
        foreach (Transform t in unlockedPlaneList)
		{
			// Destroy is deferred to the end of the frame, so the enumeration still visits every
			// old slot.
			Destroy(t.gameObject);
		}

		// For a level-up from 4 to 6 the delta is 2; items that pass IsUnlocked with 2 but not
		// with 0 count as new.
		long deltaLevel = levelAfter - levelBefore;

		bool hadNewPlane = false;
		int unlockedSlots = 0;
		foreach (PlaneFoldDef folding in appController.coreGame.def.planeFoldings)
		{
			if (
				folding.unlockCondition.planetId == appController.CurrentPlanetDef.name && 
				!appController.IsUnlocked(folding.unlockCondition, 0) &&
				appController.IsUnlocked(folding.unlockCondition, deltaLevel)
				)
			{
				hadNewPlane = true;
				unlockedPlaneList.gameObject.SetActive(true);
				UIFoldingSlot newSlot = PoolsManager.InstantiatePrefab(foldSlotPrefab, unlockedPlaneList);
				newSlot.Setup(appController, folding);
				newSlot.gameObject.SetActive(true);
				newSlot.SetAsUnlock();

				unlockedSlots++;

				// With the default maxSlots of 3, a fourth matching folding is never listed.
				if (unlockedSlots >= maxSlots)
					break;
			}
		}
		
		newPlane.SetActive(hadNewPlane);
        unlockedPlaneList.gameObject.SetActive(hadNewPlane);

		// Textures
		{
			foreach (Transform t in unlockedTextureList)
			{
				Destroy(t.gameObject);
			}

			bool hadNewTexture = false;
			// The slot counter is shared with the folding loop, so it must restart before the
			// texture cap applies.
			unlockedSlots = 0;
			foreach (PlaneTextureDef texture in appController.coreGame.def.planeTextures)
			{
				if (
					texture.unlockCondition.planetId == appController.CurrentPlanetDef.name &&
					!appController.IsUnlocked(texture.unlockCondition, 0) &&
					appController.IsUnlocked(texture.unlockCondition, deltaLevel)
					)
				{
					hadNewTexture = true;
					unlockedTextureList.gameObject.SetActive(true);
					UITextureSlot newSlot = PoolsManager.InstantiatePrefab(textureSlotPrefab, unlockedTextureList);
					newSlot.Setup(appController, texture);
					newSlot.gameObject.SetActive(true);
					newSlot.SetAsUnlock();

					unlockedSlots++;

					if (unlockedSlots >= maxSlots)
						break;
				}
			}

			newtexture.SetActive(hadNewTexture);
			unlockedTextureList.gameObject.SetActive(hadNewTexture);
		}
	}
}
