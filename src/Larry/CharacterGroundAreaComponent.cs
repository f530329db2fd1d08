/*
 * An area that passes itself to the character system when a character enters it and asks for its
 * removal when the character leaves. It exposes its configured ground type reference through
 * GroundType.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
	using ZalveTec.Databases;
	using ZalveTec.Systems;

	public class CharacterGroundAreaComponent : ACharacterAreaComponent, CBComponent<CharacterSystem>
	{
		[Header("Config")]

		[SerializeField]
		[CBDatabaseRefType(typeof(GroundTypesDatabase))]
		private CBDatabaseRef groundTypeRef;

		public CBDatabaseRef GroundType
		{
			get
			{
				return groundTypeRef;
			}
		}

		/// <summary>
		/// Static, so one registration serves every instance. Awake fetches the system from
		/// SystemManager only when nothing has registered it yet.
		/// </summary>
		private static CharacterSystem characterSystem;

		public void RegisterSystem(CharacterSystem System)
		{
			characterSystem = System;
		}

		private void Awake()
		{
			if (characterSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
			}
		}

		public override void Enter(CBDatabaseRef characterRef)
		{
			characterSystem.PushCharacterGroundType(characterRef, this);
        }

        public override void Exit(CBDatabaseRef characterRef)
		{
			characterSystem.RemoveCharacterGroundType(characterRef, this);
        }
	}
}
