/*
 * Sets a list of GameObjects active or inactive from a bool expression, which can be negated.
 * Awake looks up the ExpressionSystem, subscribes onActiveStateChanged to changes of the
 * expression, and applies the state once. OnEnable adds the subscription and OnDisable and
 * OnDestroy remove it. The system reference is static, so every instance uses the same one.
 */
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Expressions
{
	public class GameObjectActiveExpression : MonoBehaviour,CBComponent<ExpressionSystem>
	{
		[SerializeField]
		CBBoolExpressionData isActiveExpression;
		[SerializeField]
		bool negateExpression;

		[SerializeField,ReorderableList(false)]
		ReorderableGameObjectList controlledObjects;

		/// <summary>
		/// Kept static and filled lazily through the expressionSystem property, so the first
		/// instance to look it up sets it for all.
		/// </summary>
		static ExpressionSystem _expressionSystem = null;

		public void RegisterSystem(ExpressionSystem expressionSystem)
		{
			_expressionSystem = expressionSystem;
		}

		ExpressionSystem expressionSystem
		{
			get
			{
				if (_expressionSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
				}
				return _expressionSystem;
			}
		}
		
		/// <summary>
		/// With no expression, the objects are active unless negateExpression is set. Otherwise the
		/// evaluated value is used, flipped when negating. For example, an expression of false with
		/// negate on gives true.
		/// </summary>
		bool isActive
		{
			get
			{
				if (isActiveExpression == null)
				{
					return !negateExpression;
				}
				if (negateExpression)
				{
					return !expressionSystem.Evaluate(isActiveExpression);
				}
				return expressionSystem.Evaluate(isActiveExpression);
			}
		}

		// Use this for initialization
		void Awake ()
		{
			if (_expressionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}
			if (isActiveExpression != null)
			{
				expressionSystem.RegisterExpressionChangedCallback(isActiveExpression,onActiveStateChanged);
			}
			// Applying the state here makes the objects match the expression right away, without
			// waiting for the first change event.
			onActiveStateChanged();
		}

		void OnEnable()
		{
			if (isActiveExpression != null)
			{
				expressionSystem.RegisterExpressionChangedCallback(isActiveExpression,onActiveStateChanged);
			}
		}


		void OnDisable()
		{
			if (isActiveExpression != null && expressionSystem != null)
			{
				expressionSystem.DeregisterExpressionChangedCallback(isActiveExpression, onActiveStateChanged);
			}
		}

		void OnDestroy()
		{
			if (isActiveExpression != null && expressionSystem != null)
			{
				expressionSystem.DeregisterExpressionChangedCallback(isActiveExpression, onActiveStateChanged);
			}
		}

		private void onActiveStateChanged()
		{
			// The expression is evaluated once, and the same state is applied to every controlled
			// object.
			bool active = isActive;
			foreach(GameObject controlledObject in controlledObjects)
			{
				controlledObject.SetActive(active);
			}
		}
	}
}
