/*
 * PlayMaker action that sends sendEvent and stores the other GameObject when a trigger enter, stay
 * or exit involves a character's capsule collider that passes the player, ally and enemy filters.
 * When it watches the FSM owner, OnPreprocess switches on the FSM's own trigger handling and the
 * Do* overrides pass hits in. When it watches another object, it uses that object's PlayMaker
 * proxy component instead. It registers a callback in OnEnter, removes it in OnExit, and
 * re-registers whenever the target variable changes.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Detect trigger collisions between GameObjects that have RigidBody/Collider components.")]
	public class CharacterTriggerEvent : FsmStateAction
	{
		[Tooltip("The GameObject to detect trigger events on.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("Trigger Characters with Player brain")]
		public bool player = true;
		
		[Tooltip("Trigger Characters with Ally faction")]
		public bool ally = true;
		
		[Tooltip("Trigger Characters with Enemy faction")]
		public bool enemy = true;
		
		[Tooltip("The type of trigger event to detect.")]
		public TriggerType trigger;

		[Tooltip("Event to send if the trigger event is detected.")]
		public FsmEvent sendEvent;

		[UIHint(UIHint.Variable)][Tooltip("Store the GameObject that collided with the Owner of this FSM.")]
		public FsmGameObject storeCollider;

		/// <summary>
		/// Proxy of the watched non-owner object. It is null when the target is null or the owner
		/// is used.
		/// </summary>
		private PlayMakerProxyBase cachedProxy;

		public override void Reset()
		{
			gameObject = null;
			trigger = TriggerType.OnTriggerEnter;
			storeCollider = null;
			sendEvent = null;
		}

		public override void OnPreprocess()
		{
			// Only the FSM flag matching the chosen trigger type is set, so the owner receives
			// just that kind of trigger call.
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				switch (trigger)
				{
					case TriggerType.OnTriggerEnter:
					{
						Fsm.HandleTriggerEnter = true;
						break;
					}		
					case TriggerType.OnTriggerStay:
					{
						Fsm.HandleTriggerStay = true;
						break;
					}		
					case TriggerType.OnTriggerExit:
					{
						Fsm.HandleTriggerExit = true;
						break;
					}		
				}
			}
			else
			{
				GetProxyComponent();
			}
		}

		public override void OnEnter()
        {
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				return;
			}

			// The proxy may already be cached from OnPreprocess. It is fetched again only when
			// missing.
			if(cachedProxy == null)
			{
				GetProxyComponent();
			}

			AddCallback();

			// subscrive to any change in target object
			gameObject.GameObject.OnChange += UpdateCallback;
		}

		public override void OnExit()
		{
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				return;
			}

			RemoveCallback();

			// unsubscrive to any change in target object
			gameObject.GameObject.OnChange -= UpdateCallback;
		}

		/// <summary>
		/// The callback is removed from the old proxy before the new one is looked up. Reversing
		/// the order would leave the old object still firing into this action.
		/// </summary>
		private void UpdateCallback()
		{
			RemoveCallback();

			GetProxyComponent();

			AddCallback();
		}

		private void GetProxyComponent()
		{
			// The cache is cleared first, so a null target leaves no stale proxy and AddCallback
			// then does nothing.
			cachedProxy = null;

			GameObject gameObj = gameObject.GameObject.Value;

			if(gameObj == null)
			{
				return;
			}

			switch (trigger)
			{
				case TriggerType.OnTriggerEnter:
				{
					cachedProxy = PlayMakerFSM.GetEventHandlerComponent<PlayMakerTriggerEnter>(gameObj);
					break;
				}		
				case TriggerType.OnTriggerStay:
				{
					cachedProxy = PlayMakerFSM.GetEventHandlerComponent<PlayMakerTriggerStay>(gameObj);
					break;
				}		
				case TriggerType.OnTriggerExit:
				{
					cachedProxy = PlayMakerFSM.GetEventHandlerComponent<PlayMakerTriggerExit>(gameObj);
					break;
				}		
			}
		}

		/// <summary>
		/// Registers the same handler that RemoveCallback removes for each trigger type, so the two
		/// must stay matched.
		/// </summary>
		private void AddCallback()
		{
			if(cachedProxy == null)
			{
				return;
			}

			switch (trigger)
			{
				case TriggerType.OnTriggerEnter:
				{
					cachedProxy.AddTriggerEventCallback(TriggerEnter);
					break;
				}		
				case TriggerType.OnTriggerStay:
				{
					cachedProxy.AddTriggerEventCallback(TriggerStay);
					break;
				}		
				case TriggerType.OnTriggerExit:
				{
					cachedProxy.AddTriggerEventCallback(TriggerExit);
					break;
				}		
			}
		}


		private void RemoveCallback()
		{
			if(cachedProxy == null)
			{
				return;
			}

			switch (trigger)
			{
				case TriggerType.OnTriggerEnter:
				{
					cachedProxy.RemoveTriggerEventCallback(TriggerEnter);
					break;
				}		
				case TriggerType.OnTriggerStay:
				{
					cachedProxy.RemoveTriggerEventCallback(TriggerStay);
					break;
				}		
				case TriggerType.OnTriggerExit:
				{
					cachedProxy.RemoveTriggerEventCallback(TriggerExit);
					break;
				}		
			}
		}



		private void StoreCollisionInfo(Collider collisionInfo)
		{
			storeCollider.Value = collisionInfo.gameObject;
		}

		/// <summary>
		/// The owner path goes through these overrides. The proxy path calls TriggerEnter and the
		/// others directly, so those methods are reached either way.
		/// </summary>
		public override void DoTriggerEnter(Collider other)
		{
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				TriggerEnter(other);
			}
		}

		public override void DoTriggerStay(Collider other)
		{
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				TriggerStay(other);
			}
		}

		public override void DoTriggerExit(Collider other)
		{
			if(gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				TriggerExit(other);
			}
		}


		private void TriggerEnter(Collider other)
		{
			// All three checks must pass: the trigger type matches, the character passes the
			// filter, and the collider is a CapsuleCollider. Other collider shapes on the same
			// character are ignored.
			if(trigger == TriggerType.OnTriggerEnter)
				if (CheckCharacter(other.GetComponent<Character>()))
					if(other is CapsuleCollider)
					{
						StoreCollisionInfo(other);
						Fsm.Event(sendEvent);
					}
		}

		private void TriggerStay(Collider other)
		{
			if(trigger == TriggerType.OnTriggerStay)
				if (CheckCharacter(other.GetComponent<Character>()))
					if(other is CapsuleCollider)
					{
                		StoreCollisionInfo(other);
						Fsm.Event(sendEvent);
					}
		}

		private void TriggerExit(Collider other)
		{
			if(trigger == TriggerType.OnTriggerExit)
				if (CheckCharacter(other.GetComponent<Character>()))
					if(other is CapsuleCollider)
					{
						StoreCollisionInfo(other);
						Fsm.Event(sendEvent);
					}
		}

		/// <summary>
		/// A collider without a Character is rejected. A Player brain passes whenever `player` is
		/// set, whatever its faction. Ally needs the ally faction and a non-Player brain, and enemy
		/// needs only the enemy faction. With player false and ally true, a player-controlled ally
		/// is rejected.
		/// </summary>
		private bool CheckCharacter(Character character)
		{
			if (character == null)
				return false;

			if (player && character.brain is Player ||
			    ally && character.faction == Settings.Instance.ally && !(character.brain is Player) ||
			    enemy && character.faction == Settings.Instance.enemy)
				return true;

			return false;
		}

		/// <summary>
		/// Editor check of the physics setup on the resolved target object.
		/// </summary>
		public override string ErrorCheck()
		{
			return ActionHelpers.CheckPhysicsSetup(Fsm.GetOwnerDefaultTarget(gameObject));
		}
	}

}
