/*
 * Plays an actor's death. OnDeath picks a hit point and starts the destroyActor coroutine, which
 * one frame later spawns the death effects and a ragdoll, pooled or not. It then fires the shared
 * explosion at the hit point, turns on the death camera for a local non-netbot actor, and runs an
 * optional callback another frame later. Start resolves the actor, creates the explosion and warms
 * one pool instance per prefab, and setSpecialAction installs or clears the callback. With no
 * effect, ragdoll or callback configured, the actor is only deactivated and an error is logged.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;
using LogManager = GALTARIO.Util.LogManager;

namespace GALTARIO.Game.Actor
{
    public class ActorDeathHandler : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every handler shares one ExplosionForce instance; InitExplosionObj creates it
        /// on first need, from Start or from destroyActor.
        /// </summary>
        private static ExplosionForce explosion;

        [SerializeField] private GameObject deathEffectsPrefab = null;
        [SerializeField] private GameObject ragdollPrefab      = null;
        [SerializeField] private bool isPooled                 = false;
        
        [SerializeField]
        private bool hasSpecialAction        = false;
        
        [SerializeField] 
        private BaseActor myActor = null;

        private Action<BaseActor> onDeathCallback = null;

        public void setSpecialAction(Action<BaseActor> onDeathCallback)
        {
            if (myActor == null)
            {
                myActor = GetComponent<BaseActor>();
                
                if (myActor == null)
                {
                    logger.LogError("setSpecialAction UNABLE to find BaseActor for gameobejct {0}",
                        gameObject.name);
                }
            }

            // Passing null turns the special action off again.
            hasSpecialAction = (onDeathCallback != null);
            
            this.onDeathCallback = onDeathCallback;
        }


        void Start()
        {
            if (myActor == null)
            {
                myActor = GetComponent<BaseActor>();
            }
            
            
            if (explosion == null)
            {
                InitExplosionObj();
            }

            if (isPooled)
            {
                if (deathEffectsPrefab != null)
                {
                    // Warms one instance per prefab, matching the single effect and single ragdoll
                    // that destroyActor spawns per death.
                    PoolManager.WarmPool(deathEffectsPrefab, 1);
                }

                if (ragdollPrefab != null)
                {
                    PoolManager.WarmPool(ragdollPrefab, 1);
                }
            }
        }

        public virtual void OnDeath(BaseActor actor, UnityEngine.Vector3 hitPoint)
        {
            // A zero vector stands for no hit point, and a WeaponActor's sensor position is used
            // instead when one is present; otherwise the origin is kept. A real hit at exactly the
            // origin takes the same path.
            if (hitPoint == UnityEngine.Vector3.zero) {
				WeaponActor weaponActor = GetComponent<WeaponActor>();
				if (weaponActor != null) {
					hitPoint = weaponActor.sensor.transform.position;
				}
            }
            
            logger.Log("OnDeath {0} position={1} hitPoint={2}"
                , actor, actor.gameObject.transform.position, hitPoint);
            
            StartCoroutine(destroyActor(actor, hitPoint));
        }

        
        protected IEnumerator destroyActor( BaseActor actor, UnityEngine.Vector3 hitPoint)
        {
            // Position and rotation are read before the yield, so the effects spawn where the
            // actor stood at the moment of death even if it moves or changes during the next
            // frame.
            Transform myTransform = actor.gameObject.transform;
            UnityEngine.Vector3 position = myTransform.position;
            UnityEngine.Quaternion rotation  =  myTransform.rotation;
            
            yield return null;

            logger.Log("destroyActor {0} position={1} hitPoint={2}", actor, position, hitPoint);
            
            if (deathEffectsPrefab != null || ragdollPrefab != null || hasSpecialAction)
            {
              
                if (deathEffectsPrefab != null)
                {
                    if (isPooled)
                    {
                        PoolManager.Instantiate(deathEffectsPrefab, position, rotation);
                    } 
                    else {
                        ObjectManager.Instantiate(deathEffectsPrefab, position, rotation);
                    }
                }

                if (ragdollPrefab != null)
                {
                    GameObject ragdoll;
                    if (isPooled) {
                        ragdoll = PoolManager.Instantiate(ragdollPrefab, position, rotation);
                    } else {
                        ragdoll = ObjectManager.Instantiate(ragdollPrefab, position, rotation);
                    }

                    if (explosion == null)
                    {
                        InitExplosionObj();
                    }
                   
                    // The explosion fires only when a ragdoll is spawned, and at hitPoint rather
                    // than at the actor's position.
                    explosion.Explode(hitPoint);
                   
                    if (myActor.isLocal && !myActor.isNetbot)
                    {
                        CameraManager.EnableDeathCam(ragdoll);
                    }
                }

                if (hasSpecialAction)
                {
                    // Waits one more frame after the spawns, then passes myActor, which is
                    // resolved in Start or setSpecialAction, rather than the actor argument.
                    yield return null;
                    onDeathCallback(myActor);
                }
            }
            else
            {
                actor.gameObject.SetActive(false);
				logger.LogError("destroyActor {0} position={1} hitPoint={2} NOT IMPLEMENTED", actor, position, hitPoint);
            }
        }

        
        private void InitExplosionObj()
        {
            if (explosion == null)
            {
                var expl = ResourceLoader.Load<ExplosionForce>("General/ExplosionForce");
                GameObject obj = ObjectManager.Instantiate(ObjectManager.GetRootObject("ObjectManager"), expl.gameObject);
                explosion = obj.gameObject.GetComponent<ExplosionForce>(); 
            }
        }
    }

}
