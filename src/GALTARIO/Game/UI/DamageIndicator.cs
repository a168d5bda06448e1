/*
 * Shows a pooled arrow on a circle for each enemy that hits the local player, pointing to where
 * that enemy stood when it hit. It finds the local player through the BaseActor type connector and
 * subscribes to its hit and spawn events. It also registers a death action that stops all arrows
 * and hides the indicator until the next spawn. Each enemy has at most one arrow, and a repeated
 * hit restarts that arrow's coroutine. The coroutine aims and fades the arrow, then drops the
 * entry and returns the image to the pool.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GALTARIO.Game.Actor;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Core;
using GALTARIO.Game.Pool;

namespace GALTARIO.Game.UI {
    public class DamageIndicator : MonoBehaviour {
        [SerializeField] private Image IndicatorPrefab;
        [SerializeField] private float FadeAfter = 0.5f;
        [SerializeField] private float FadeTime = 0.4f;
        public float Move = 1.0f;

        private BaseActor _player;
        /// <summary>
        /// First holds the arrow image and Second the coroutine currently animating it.
        /// </summary>
        private readonly Dictionary<BaseActor, Pair<Image, Coroutine>> _indicators = 
                                             new Dictionary<BaseActor, Pair<Image, Coroutine>>();
        private WaitForEndOfFrame _endOfFrame;
        private RectTransform _circle;

        void Awake() {
            // The first child is the circle the arrows are parented to, and its height sets how
            // far out they sit.
            _circle = transform.GetChild(0).rectTransform();
            _endOfFrame = new WaitForEndOfFrame();

            TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor, null);
        }

        void Start() {
            // The pool is warmed with one arrow only if the prefab is not pooled yet.
            if (!GameObjectPool.IsPooled(IndicatorPrefab.gameObject)) {
                GameObjectPool.WarmPool(IndicatorPrefab.gameObject, 1);
            }
        }

        void OnDestroy() {
            StopAllCoroutines();

            TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor, null);
            if (_player != null) {
                _player.OnHit -= ShowIndicator;
                _player.OnSpawn -= Show;
            }
        }

        private void OnBaseActor(BaseActor actor, bool activated) {
            if (activated && actor.IsLocalPlayer) {
                _player = actor;
                _player.OnHit += ShowIndicator;
                _player.GetComponent<ActorDeathHandler>().setSpecialAction(HideAndReset);
                _player.OnSpawn += Show;
            }
        }

        private void Show(BaseActor actor) {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Coroutines are stopped first, so no running loop releases an arrow that this loop also
        /// releases. The dictionary is cleared afterwards because every arrow is back in the pool.
        /// </summary>
        private void HideAndReset(BaseActor actor) {
           StopAllCoroutines();
           gameObject.SetActive(false);

           foreach (var arrowPair in _indicators) {
               GameObjectPool.ReleaseObject(arrowPair.Value.First.gameObject);
           }

           _indicators.Clear();
        }

        /// <summary>
        /// Hits are ignored while the indicator is hidden, for example after death, because
        /// coroutines cannot start on an inactive object.
        /// </summary>
        private void ShowIndicator(BaseActor enemy, float damage) {
            if (!gameObject.activeInHierarchy) {
                return;
            }

            Pair<Image, Coroutine> damageIndicator;
            if (_indicators.TryGetValue(enemy, out damageIndicator)) {
                // A repeated hit keeps the same arrow but restarts the loop. That restores full
                // opacity and aims at the enemy's new position.
                StopCoroutine(damageIndicator.Second);
                damageIndicator.Second = StartCoroutine(IndicatorUpdateLoop(damageIndicator.First, enemy));
            }
            else {
                // New arrows come from the pool, are parented without keeping their world
                // position, and start at the circle's centre.
                Image arrow = GameObjectPool.Instantiate(IndicatorPrefab.gameObject).GetComponent<Image>();
                arrow.transform.SetParent(_circle, false);
                arrow.rectTransform.anchoredPosition = Vector2.zero;

                Coroutine coroutine = StartCoroutine(IndicatorUpdateLoop(arrow, enemy));
                _indicators.Add(enemy, new Pair<Image, Coroutine>(arrow, coroutine));
            }
        }

        private IEnumerator IndicatorUpdateLoop(Image arrow, BaseActor enemy) {
            // The arrow stays fully opaque until the timer drops below FadeAfter. With the
            // defaults the timer starts at 0.9, and the alpha, timer / FadeTime clamped to 1,
            // fades out over the last 0.4 seconds.
            float timer = FadeTime + FadeAfter;
            Color color = arrow.color;
            color.a = 1f;
            arrow.color = color;

            // The position is captured once, so the arrow keeps pointing where the hit came from
            // even if the enemy moves.
            Vector3 originalPos = enemy.transform.position;

            while (timer > 0f) {
                arrow.transform.rotation = GetArrowRotation(originalPos);

				// transform.up follows the rotation set just above, so the arrow sits Move times
				// the circle's height out, along the direction it points.
				Vector2 pos = arrow.transform.up * _circle.rect.height * Move; 
                arrow.rectTransform.anchoredPosition = pos;

                if (timer < FadeAfter) {
                    color.a = Mathf.Lerp(0f, 1f, timer / FadeTime);
                    arrow.color = color;
                }

                timer -= Time.deltaTime;
                yield return _endOfFrame;
            }

            // Only a loop that runs to the end reaches this line. Code that stops the loop early
            // must release or reuse the arrow itself.
            _indicators.Remove(enemy);
            GameObjectPool.ReleaseObject(arrow.gameObject);
        }

        /// <summary>
        /// The direction to the enemy is taken in the player's local space, and its z component is
        /// moved into y. An enemy ahead points the arrow up, and one behind points it down. Keeping
        /// forward fixed means the rotation turns only around the screen axis.
        /// </summary>
        private Quaternion GetArrowRotation(Vector3 originalPos) {
            Vector3 relativePos = _player.transform
                                    .InverseTransformDirection(originalPos - _player.transform.position)
                                    .normalized;
            relativePos.y = relativePos.z;
            relativePos.z = 0;

            return Quaternion.LookRotation(Vector3.forward, relativePos);
        }
    }
}
