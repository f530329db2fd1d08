/*
 * Keeps the Pi enabled flag in the savegame. The runtime data is created on first access and
 * filled from the savegame system if an entry with savegameID exists. It is written back on save
 * and dropped on load or unload, so the next read fetches it again.
 */
using ZalveTec.Savegame;
using ZalveTec.Utils;
using System;
using UnityEngine;

namespace ZalveTec.Larry
{
	[Serializable]
	public class PiSystemRuntimeData
	{
		public bool piEnabled;
	}
	
	[CreateAssetMenu(fileName = "PiSystemSavegameEntry", menuName = "Larry/Savegames/PiSystemSavegameEntry")]
	public class PiSystemSavegameEntry : ASavegameEntry
	{
		[SerializeField][UniqueIdentifier] private string savegameID;

		private PiSystemRuntimeData entry;

		private PiSystemRuntimeData getEntry()
		{
			if(entry == null)
			{
				// A fresh object has piEnabled false, so a missing savegame entry reads as
				// Disable.
				entry = new PiSystemRuntimeData();

				//load already existing entry or create new one
				if(savegameSystem.SavegameEntryExists(savegameID))
				{
					savegameSystem.GetSavegameData(savegameID, entry);
				}
			}

			return entry;
		}

		public EnableStateEnum GetPiEnabledState()
		{
			PiSystemRuntimeData entry = getEntry();

			if(entry.piEnabled)
			{
				return EnableStateEnum.Enable;
			}

			return EnableStateEnum.Disable;
		}

		public void SetPiEnabledState(EnableStateEnum state)
		{
			PiSystemRuntimeData entry = getEntry();

			entry.piEnabled = (state == EnableStateEnum.Enable);
		}

		protected override void onSaveSavegame()
		{
			savegameSystem.UpdateSavegameData(savegameID, getEntry());
		}

		protected override void onLoadSavegame()
		{
			// Clearing the cache makes the next getEntry read the newly loaded data instead of the
			// old values.
			entry = null;
		}

		protected override void onUnloadSavegameData()
		{
			entry = null;
		}
	}
}
